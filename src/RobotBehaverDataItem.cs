using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// 机器人的一种行为：对局时间均分成 ListBehavior.Count 步，值为 1 的步里行动一次
/// </summary>
public class RobotBehaverDataItem : DataItemBase<RobotBehaver_Item>
{
    /// <summary>
    /// 每步是否行动（1 行动，0 不动）
    /// </summary>
    public List<int> ListBehavior;

    public RobotBehaverType BehaverType;

    public RobotBehaverDataItem(RobotBehaver_Item t) : base(t)
    {
        GameTool.SplitListInfo(t.Behavior ?? string.Empty, ',', out ListBehavior);
        BehaverType = (RobotBehaverType)t.BehaverType;
    }
}
