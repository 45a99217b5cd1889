/*
 * Builds the search-element module from every row and indexes one element per GroupIndex in
 * dicData.
 */
using LocalModels.Bean;

/// <summary>
/// 寻物元素表，按元素组查询
/// </summary>
public class SearchElementDataModule : DataModuleBase<SearchElementDataModule, SearchElement_Item, SearchElementDataItem>
{
    public SearchElementDataModule() : base(DataModuleManger.localModelManager.GetSearchElement_ItemModelInstance().GetAllElements())
    {
        // dicData here is keyed by group index, not by ID.
        foreach (SearchElementDataItem item in listData)
        {
            // 同一GroupIndex只取第一行
            dicData.TryAdd(item.DataTemp.GroupIndex, item);
        }
    }
}
