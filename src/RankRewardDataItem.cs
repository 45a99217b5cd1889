/*
 * Wraps one segment-reward row and parses its reward id and count columns into DicReward.
 */
using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// 段位奖励
/// </summary>
public class RankRewardDataItem : DataItemBase<RankReward_Item>
{
    /// <summary>
    /// 奖励：物品Id -> 数量
    /// </summary>
    public Dictionary<int, int> DicReward;

    public RankRewardDataItem(RankReward_Item t) : base(t)
    {
        // Null columns become empty strings before parsing.
        GameTool.SplitDicInfo(t.RewardID ?? string.Empty, t.RewardNum ?? string.Empty, ',', ',', out DicReward);
    }
}
