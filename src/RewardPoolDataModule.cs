/*
 * Builds the reward-pool module from every table row, with no indexing by ID here.
 */
using LocalModels.Bean;

/// <summary>
/// 奖励池表
/// </summary>
public class RewardPoolDataModule : DataModuleBase<RewardPoolDataModule, RewardPool_Item, RewardPoolDataItem>
{
    public RewardPoolDataModule() : base(DataModuleManger.localModelManager.GetRewardPool_ItemModelInstance().GetAllElements())
    {
    }
}
