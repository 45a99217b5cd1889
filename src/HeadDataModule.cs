/*
 * Builds the avatar table module from every Head table row, indexed by ID.
 */
using LocalModels.Bean;

/// <summary>
/// 头像表
/// </summary>
public class HeadDataModule : DataModuleBase<HeadDataModule, Head_Item, HeadDataItem>
{
    public HeadDataModule() : base(DataModuleManger.localModelManager.GetHead_ItemModelInstance().GetAllElements())
    {
        // listData comes from the base constructor, so dicData is filled only after it runs.
        foreach (HeadDataItem item in listData)
        {
            // 同一ID只取第一行
            dicData.TryAdd(item.DataTemp.ID, item);
        }
    }
}
