/// <summary>
/// 物品Id（Item 表的 ID）
/// </summary>
public enum GameItemType
{
    /// <summary>
    /// 体力
    /// </summary>
    Energy = 0,
    Power = Energy,

    /// <summary>
    /// 金币
    /// </summary>
    Coins = 1,
    Coin = Coins,

    /// <summary>
    /// 遮挡对手
    /// </summary>
    ItemMask = 2,

    /// <summary>
    /// 提示
    /// </summary>
    ItemTip = 3,

    /// <summary>
    /// 加时（时钟），ItemSP 为增加的秒数
    /// </summary>
    ItemAddTime = 4,
}
