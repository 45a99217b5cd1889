/*
 * Builds the spot-the-difference level module from every Level table row, indexed by ID.
 */
using LocalModels.Bean;

/// <summary>
/// 找不同关卡表
/// </summary>
public class LevelDataModule : DataModuleBase<LevelDataModule, Level_Item, LevelDataItem>
{
    public LevelDataModule() : base(DataModuleManger.localModelManager.GetLevel_ItemModelInstance().GetAllElements())
    {
        // listData comes from the base constructor, so dicData is filled only after it runs.
        foreach (LevelDataItem item in listData)
        {
            // 同一ID只取第一行
            dicData.TryAdd(item.DataTemp.ID, item);
        }
    }
}
