/*
 * Groups robot rows by their Level column once, at construction, and serves each group as a fresh
 * list.
 */
using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// 机器人表，按组（Level）取机器人
/// </summary>
public class RobotDataModule : DataModuleBase<RobotDataModule, Robot_Item, RobotDataItem>
{
    /// <summary>
    /// 组 -> 该组的机器人，保持表中顺序
    /// </summary>
    private Dictionary<int, List<RobotDataItem>> dicLevelRobot = new Dictionary<int, List<RobotDataItem>>();

    public RobotDataModule() : base(DataModuleManger.localModelManager.GetRobot_ItemModelInstance().GetAllElements())
    {
        foreach (RobotDataItem item in listData)
        {
            // A group's list is made on its first robot, so every stored list has at least one
            // entry.
            if (!dicLevelRobot.TryGetValue(item.DataTemp.Level, out List<RobotDataItem> list))
            {
                list = new List<RobotDataItem>();
                dicLevelRobot[item.DataTemp.Level] = list;
            }
            list.Add(item);
        }
    }

    /// <summary>
    /// 某组的所有机器人（新列表），没有该组时为空列表
    /// </summary>
    public List<RobotDataItem> GetListRobotByLevel(int level)
    {
        if (dicLevelRobot.TryGetValue(level, out List<RobotDataItem> list))
        {
            // Copied so callers can reorder or remove robots without changing the stored group.
            return new List<RobotDataItem>(list);
        }
        // An unknown level gives an empty list, never null.
        return new List<RobotDataItem>();
    }
}
