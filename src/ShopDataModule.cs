/*
 * Loads the shop rows and, from a second table, the image groups, indexing each by ID so that
 * GetShopImage can resolve a group id.
 */
using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// 商店表，连同商品图片组
/// </summary>
public class ShopDataModule : DataModuleBase<ShopDataModule, Shop_Item, ShopDataItem>
{
    /// <summary>
    /// 图片组Id -> 图片组
    /// </summary>
    private Dictionary<int, ShopImageItem> dicShopImage = new Dictionary<int, ShopImageItem>();

    public ShopDataModule() : base(DataModuleManger.localModelManager.GetShop_ItemModelInstance().GetAllElements())
    {
        foreach (ShopDataItem item in listData)
        {
            // 同一ID只取第一行
            dicData.TryAdd(item.DataTemp.ID, item);
        }
        foreach (Shop_ShopImage image in DataModuleManger.localModelManager.GetShop_ShopImageModelInstance().GetAllElements())
        {
            // A repeated image ID keeps its first group.
            dicShopImage.TryAdd(image.ID, new ShopImageItem(image));
        }
    }

    /// <summary>
    /// 商品的图片组（Shop 表的 ImageGroup），没有时为 null
    /// </summary>
    public ShopImageItem GetShopImage(int imageGroup)
    {
        // TryGetValue leaves item null on a miss, and that null is what gets returned.
        dicShopImage.TryGetValue(imageGroup, out ShopImageItem item);
        return item;
    }
}
