/// <summary>
/// 广告点位，成员名即广告位名
/// </summary>
public enum ADTrigger
{
    /// <summary>
    /// None of the members sets a value, so each one's integer is its position in this list,
    /// starting at 0.
    /// </summary>
    InsertVideo,
    ClickGamePause,
    ClickMainPlayerHead,
    ClickMatchResultBack,
    ClickMatchResultContinue,
    ClickSearchStartGame,
    ClickStartMatch,
    ClickStroyStartGame,
    EnterMatchResult,
    EnterRoundResult,
    GetClock,
    ShopGift,
}
