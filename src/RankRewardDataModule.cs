/*
 * Parses reward tiers, records the highest tier ID, and answers which tiers a segment has reached,
 * either for a given segment ID or for the segment of a ranking position. Both queries scan every
 * row of listData in order, duplicates included.
 */
using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// 段位奖励表：达到某段位（段位Id不小于奖励的 Segment）即可领取该奖励
/// </summary>
public class RankRewardDataModule : DataModuleBase<RankRewardDataModule, RankReward_Item, RankRewardDataItem>
{
    /// <summary>
    /// 最高一档奖励的Id
    /// </summary>
    public static int MaxRewardId { get; private set; }

    public RankRewardDataModule() : base(DataModuleManger.localModelManager.GetRankReward_ItemModelInstance().GetAllElements())
    {
        // Reset on each construction because the property is static; with no rows it stays 0.
        MaxRewardId = 0;
        foreach (RankRewardDataItem item in listData)
        {
            // 同一ID只取第一行
            dicData.TryAdd(item.DataTemp.ID, item);
            if (item.DataTemp.ID > MaxRewardId)
            {
                MaxRewardId = item.DataTemp.ID;
            }
        }
    }

    /// <summary>
    /// 段位 segmentId 已达到的奖励中Id最大的一档，一档都没达到时为 null
    /// </summary>
    public RankRewardDataItem GerBestRankReward(int segmentId)
    {
        RankRewardDataItem best = null;
        foreach (RankRewardDataItem item in listData)
        {
            // Example: tiers (ID 1, Segment 1), (2, 3), (3, 5) and segmentId 4 give ID 2; an equal
            // ID never replaces the first match.
            if (item.DataTemp.Segment <= segmentId && (best == null || item.DataTemp.ID > best.DataTemp.ID))
            {
                best = item;
            }
        }
        return best;
    }

    /// <summary>
    /// 排行榜第 rankIndex 名（从 1 开始）的分数所在段位已达到的所有奖励，按表中顺序；
    /// 榜上没有这个名次时为空
    /// </summary>
    public IList<RankRewardDataItem> GetRankRewardList(int rankIndex)
    {
        List<RankRewardDataItem> result = new List<RankRewardDataItem>();
        RankDataItem rankItem = DataModuleManger.GetDataModule<RankDataModule>().GetRankItem(rankIndex);
        SegmentDataItem segment = rankItem != null ? rankItem.SegmentData : null;
        // Null when the rank is out of range, including before the ranking is built, or when the
        // segment table is empty.
        if (segment == null)
        {
            return result;
        }
        foreach (RankRewardDataItem item in listData)
        {
            if (item.DataTemp.Segment <= segment.DataTemp.ID)
            {
                result.Add(item);
            }
        }
        return result;
    }
}
