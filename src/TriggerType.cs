/// <summary>
/// 新手引导的触发方式（NewUserGuide 表的 TriggerType 列）
/// </summary>
public enum TriggerType
{
    /// <summary>
    /// 进入游戏
    /// </summary>
    StartGame = 1,

    /// <summary>
    /// 回到主界面
    /// </summary>
    EnterHome = 2,

    /// <summary>
    /// 玩家等级达到 TriggerNum
    /// </summary>
    PlayerLevel = 3,

    /// <summary>
    /// 完成 Id 为 TriggerNum 的引导
    /// </summary>
    ComplateGuild = 4,
}
