/*
 * Builds the guide-step module from every table row and indexes the rows by ID in dicData.
 */
using LocalModels.Bean;

/// <summary>
/// 新手引导步骤表
/// </summary>
public class NewUserGuideListDataModule : DataModuleBase<NewUserGuideListDataModule, NewUserGuideList_Item, NewUserGuideListDataItem>
{
    public NewUserGuideListDataModule() : base(DataModuleManger.localModelManager.GetNewUserGuideList_ItemModelInstance().GetAllElements())
    {
        // Runs after the base constructor, which receives all the rows.
        foreach (NewUserGuideListDataItem item in listData)
        {
            // 同一ID只取第一行
            dicData.TryAdd(item.DataTemp.ID, item);
        }
    }
}
