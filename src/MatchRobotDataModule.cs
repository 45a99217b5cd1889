/*
 * Selects the robot pool row whose player-index range contains the given index.
 */
using LocalModels.Bean;

/// <summary>
/// 匹配机器人的随机池，按玩家下标选一行
/// </summary>
public class MatchRobotDataModule : DataModuleBase<MatchRobotDataModule, MatchRobot_Item, MatchRobotDataItem>
{
    /// <summary>
    /// Rows stay in table order, which decides which row wins when ranges overlap.
    /// </summary>
    public MatchRobotDataModule() : base(DataModuleManger.localModelManager.GetMatchRobot_ItemModelInstance().GetAllElements())
    {
    }

    /// <summary>
    /// 下标落在 [IndexMin, IndexMax] 的第一行；都不包含时用最后一行，空表为 null
    /// </summary>
    public MatchRobotDataItem GetDataByPlayerIndexRange(int playerIndex)
    {
        foreach (MatchRobotDataItem item in listData)
        {
            if (item.DataTemp.IndexMin <= playerIndex && playerIndex <= item.DataTemp.IndexMax)
            {
                return item;
            }
        }
        // An index outside every range, such as 120 when the last row covers 51-100, falls back to
        // that last row.
        return listData.Count > 0 ? listData[listData.Count - 1] : null;
    }
}
