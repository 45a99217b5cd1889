/*
 * Wraps one gift-pack row and parses its reward id and count columns into dicReward.
 */
using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// 礼包数据
/// </summary>
public class PackageDataItem : DataItemBase<Package_Item>
{
    /// <summary>
    /// 礼包内容：物品Id -> 数量
    /// </summary>
    public Dictionary<int, int> dicReward;

    public PackageDataItem(Package_Item t) : base(t)
    {
        // Null columns become empty strings before parsing.
        GameTool.SplitDicInfo(t.RewardID ?? string.Empty, t.RewardNum ?? string.Empty, ',', ',', out dicReward);
    }
}
