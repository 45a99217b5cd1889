/*
 * Wraps one search-element row with no fields of its own.
 */
using LocalModels.Bean;

/// <summary>
/// 寻物元素数据
/// </summary>
public class SearchElementDataItem : DataItemBase<SearchElement_Item>
{
    public SearchElementDataItem(SearchElement_Item t) : base(t)
    {
    }
}
