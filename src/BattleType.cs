/// <summary>
/// 对战类型
/// </summary>
public enum BattleType
{
    /// <summary>
    /// 单人（剧情、寻物）
    /// </summary>
    PVE = 1,

    /// <summary>
    /// 排位匹配
    /// </summary>
    PVP = 2,
}
