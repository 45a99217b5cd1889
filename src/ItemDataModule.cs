/*
 * Builds the item table module from every Item table row, indexed by ID.
 */
using LocalModels.Bean;

/// <summary>
/// 物品表
/// </summary>
public class ItemDataModule : DataModuleBase<ItemDataModule, Item_Item, ItemDataItem>
{
    public ItemDataModule() : base(DataModuleManger.localModelManager.GetItem_ItemModelInstance().GetAllElements())
    {
        // listData comes from the base constructor, so dicData is filled only after it runs.
        foreach (ItemDataItem item in listData)
        {
            // 同一ID只取第一行
            dicData.TryAdd(item.DataTemp.ID, item);
        }
    }
}
