/*
 * Wraps one robot row and, during construction, turns its comma-separated Behaver ids into
 * behaviour items looked up in the behaviour module, keeping the ids' order.
 */
using System.Collections.Generic;
using LocalModels.Bean;
using UnityEngine;

/// <summary>
/// 机器人数据
/// </summary>
public class RobotDataItem : DataItemBase<Robot_Item>
{
    /// <summary>
    /// 机器人的行为，对战中各自独立运行
    /// </summary>
    public List<RobotBehaverDataItem> listRobotBehaver = new List<RobotBehaverDataItem>();

    public RobotDataItem(Robot_Item t) : base(t)
    {
        // RobotBehaverDataModule 在 RobotDataModule 之前注册
        RobotBehaverDataModule behaverDataModule = DataModuleManger.GetDataModule<RobotBehaverDataModule>();
        GameTool.SplitListInfo(t.Behaver ?? string.Empty, ',', out List<int> listBehaverId);
        foreach (int behaverId in listBehaverId)
        {
            RobotBehaverDataItem behaver = behaverDataModule.GetData(behaverId);
            // A missing behaviour is logged with the robot and behaviour ids and skipped, so the
            // robot simply has fewer behaviours.
            if (behaver == null)
            {
                Debug.LogError(string.Format("机器人 {0} 的行为 {1} 不在 RobotBehaver 表中", t.ID, behaverId));
                continue;
            }
            listRobotBehaver.Add(behaver);
        }
    }
}
