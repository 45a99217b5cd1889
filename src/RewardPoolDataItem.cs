/*
 * Wraps one reward-pool row with no fields of its own.
 */
using LocalModels.Bean;

/// <summary>
/// 奖励池的一项
/// </summary>
public class RewardPoolDataItem : DataItemBase<RewardPool_Item>
{
    public RewardPoolDataItem(RewardPool_Item t) : base(t)
    {
    }
}
