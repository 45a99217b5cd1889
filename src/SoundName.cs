/// <summary>
/// 音效，成员名即音频文件名（Sound/名字.mp3）
/// </summary>
public enum SoundName
{
    /// <summary>
    /// Values follow declaration order from 0, so inserting a member shifts all later values.
    /// </summary>
    BGM,
    Button,
    Failed,
    FindError,
    FindItem,
    GetItem,
    MainButton,
    MatchWin,
    NumberRoll,
    ShowBox,
    Success,
    Tiktok,
    UseItem,
}
