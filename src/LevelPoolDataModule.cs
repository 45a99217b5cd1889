/*
 * Holds every LevelPool table row in table order for filtering by pool.
 */
using LocalModels.Bean;

/// <summary>
/// 关卡池表（一个池多行），匹配关卡从这里取
/// </summary>
public class LevelPoolDataModule : DataModuleBase<LevelPoolDataModule, LevelPool_Item, LevelPoolDataItem>
{
    /// <summary>
    /// No ID index is built, since one pool spans many rows.
    /// </summary>
    public LevelPoolDataModule() : base(DataModuleManger.localModelManager.GetLevelPool_ItemModelInstance().GetAllElements())
    {
    }
}
