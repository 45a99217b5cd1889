/*
 * Builds the robot-behaviour module and indexes rows by ID; robot rows fetch their behaviours from
 * it while being constructed.
 */
using LocalModels.Bean;

/// <summary>
/// 机器人行为表（先于机器人表注册，机器人数据构造时从这里取行为）
/// </summary>
public class RobotBehaverDataModule : DataModuleBase<RobotBehaverDataModule, RobotBehaver_Item, RobotBehaverDataItem>
{
    public RobotBehaverDataModule() : base(DataModuleManger.localModelManager.GetRobotBehaver_ItemModelInstance().GetAllElements())
    {
        foreach (RobotBehaverDataItem item in listData)
        {
            // 同一ID只取第一行
            dicData.TryAdd(item.DataTemp.ID, item);
        }
    }
}
