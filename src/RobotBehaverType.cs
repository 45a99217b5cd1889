/// <summary>
/// 机器人行为类型
/// </summary>
public enum RobotBehaverType
{
    /// <summary>
    /// 找到一处不同
    /// </summary>
    FindDiffrece = 1,

    /// <summary>
    /// 使用道具
    /// </summary>
    UseItem = 2,
}
