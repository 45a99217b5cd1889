/*
 * Wraps one search-level difficulty row, parsing its grade and range columns into DicDistribution
 * and its reward columns into a private dictionary that is handed out only as copies.
 */
using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// 寻物关卡的一个难度
/// </summary>
public class SearchLevelDataItem : DataItemBase<SearchLevel_Item>
{
    /// <summary>
    /// 元素级别 -> 该级别数量的随机范围（Range 表Id），按表中顺序
    /// </summary>
    public Dictionary<SearchGrade, int> DicDistribution = new Dictionary<SearchGrade, int>();

    /// <summary>
    /// 胜利奖励：物品Id -> 数量
    /// </summary>
    private Dictionary<int, int> dicReward;

    public SearchLevelDataItem(SearchLevel_Item t) : base(t)
    {
        GameTool.SplitDicInfo(t.DistributionGrade ?? string.Empty, t.DistributionRange ?? string.Empty, ',', ',', out Dictionary<int, int> dicGrade);
        foreach (var item in dicGrade)
        {
            // The cast does not check the enum, so an unlisted grade number is kept as an unnamed
            // SearchGrade key.
            DicDistribution[(SearchGrade)item.Key] = item.Value;
        }
        GameTool.SplitDicInfo(t.RewardID ?? string.Empty, t.RewardNum ?? string.Empty, ',', ',', out dicReward);
    }

    /// <summary>
    /// 胜利奖励（新字典，改动不影响表数据）
    /// </summary>
    public Dictionary<int, int> GetReward()
    {
        return new Dictionary<int, int>(dicReward);
    }
}
