/*
 * Builds the range module from every table row and indexes the rows by ID in dicData.
 */
using LocalModels.Bean;

/// <summary>
/// 随机范围表
/// </summary>
public class RangeDataModule : DataModuleBase<RangeDataModule, Range_Item, RangeDataItem>
{
    public RangeDataModule() : base(DataModuleManger.localModelManager.GetRange_ItemModelInstance().GetAllElements())
    {
        // Runs once the base constructor has taken the rows.
        foreach (RangeDataItem item in listData)
        {
            // 同一ID只取第一行
            dicData.TryAdd(item.DataTemp.ID, item);
        }
    }
}
