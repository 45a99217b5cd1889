/*
 * Builds the gift-pack module from every table row and indexes the rows by ID in dicData.
 */
using LocalModels.Bean;

/// <summary>
/// 礼包表
/// </summary>
public class PackageDataModule : DataModuleBase<PackageDataModule, Package_Item, PackageDataItem>
{
    public PackageDataModule() : base(DataModuleManger.localModelManager.GetPackage_ItemModelInstance().GetAllElements())
    {
        // Runs once the base constructor has taken the rows.
        foreach (PackageDataItem item in listData)
        {
            // 同一ID只取第一行
            dicData.TryAdd(item.DataTemp.ID, item);
        }
    }
}
