using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// 匹配机器人随机池的一行：机器人组和各自的权重
/// </summary>
public class MatchRobotDataItem : DataItemBase<MatchRobot_Item>
{
    /// <summary>
    /// 机器人组（Robot 表的 Level）
    /// </summary>
    public List<int> listRobotId;

    /// <summary>
    /// 各组权重，与 listRobotId 一一对应
    /// </summary>
    public List<int> listRobotWeight;

    public MatchRobotDataItem(MatchRobot_Item t) : base(t)
    {
        GameTool.SplitListInfo(t.RobotLevel ?? string.Empty, ',', out listRobotId);
        GameTool.SplitListInfo(t.RobotWeight ?? string.Empty, ',', out listRobotWeight);
    }
}
