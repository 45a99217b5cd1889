/*
 * Picks match levels for a player's rank. GetDataByRank finds the rank row, and that row's
 * LevelPool selects rows from LevelPoolDataModule. DrawLevel then draws random, unique level Ids,
 * first from levels not in current and then from current.
 */
using System.Collections.Generic;
using System.Linq;
using LocalModels.Bean;
using UnityEngine;

/// <summary>
/// 匹配期间的关卡配置：按玩家排名选关卡池，从池里抽关卡
/// </summary>
public class MatchLevelDataModule : DataModuleBase<MatchLevelDataModule, MatchLevel_Item, MatchLevelDataItem>
{
    /// <summary>
    /// No ID index is built, because rows are matched by rank range in list order.
    /// </summary>
    public MatchLevelDataModule() : base(DataModuleManger.localModelManager.GetMatchLevel_ItemModelInstance().GetAllElements())
    {
    }

    /// <summary>
    /// 为排名 rankIndex 抽 count 个不重复的关卡Id。优先抽 current（上一轮的关卡）之外的，
    /// 不够时再从 current 里补；池里关卡不足 count 个时返回池里全部。
    /// </summary>
    public int[] GetLevelID(int rankIndex, int count, int[] current)
    {
        List<int> result = new List<int>();
        MatchLevelDataItem row = GetDataByRank(rankIndex);
        if (row == null)
        {
            // An empty table gives an empty array.
            return result.ToArray();
        }
        // LevelPoolDataModule 在本模块之后注册，用到时再取
        List<int> pool = DataModuleManger.GetDataModule<LevelPoolDataModule>().GetDataAll()
            .Where(o => o.DataTemp.LevelPool == row.DataTemp.LevelPool)
            .Select(o => o.DataTemp.LevelID)
            .Distinct()
            .ToList();
        // Split the pool into new and old levels. With pool {1,2,3}, current {3} and count 2,
        // listNew is {1,2} and both are drawn. With count 3, level 3 is then added from listOld.
        List<int> listNew = pool.Where(o => current == null || !current.Contains(o)).ToList();
        List<int> listOld = pool.Where(o => current != null && current.Contains(o)).ToList();
        DrawLevel(listNew, count, result);
        // The second draw only tops up when listNew had fewer than count levels.
        DrawLevel(listOld, count, result);
        return result.ToArray();
    }

    /// <summary>
    /// 从 from 里随机取，直到 result 有 count 个或 from 取完
    /// </summary>
    private void DrawLevel(List<int> from, int count, List<int> result)
    {
        while (result.Count < count && from.Count > 0)
        {
            // Unity's integer Random.Range excludes the max, so index runs from 0 to Count-1.
            // Removing each pick keeps the draws unique.
            int index = Random.Range(0, from.Count);
            result.Add(from[index]);
            from.RemoveAt(index);
        }
    }

    /// <summary>
    /// 排名落在 [RankMin, RankMax] 的第一行；都不包含时（如还没有排名）用最后一行
    /// </summary>
    private MatchLevelDataItem GetDataByRank(int rankIndex)
    {
        foreach (MatchLevelDataItem item in listData)
        {
            if (item.DataTemp.RankMin <= rankIndex && rankIndex <= item.DataTemp.RankMax)
            {
                return item;
            }
        }
        // With rows 1-10 and 11-50, a rank of 0 or 99 both return the 11-50 row.
        return listData.Count > 0 ? listData[listData.Count - 1] : null;
    }
}
