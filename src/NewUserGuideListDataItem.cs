/*
 * Wraps one guide-step row with no fields of its own.
 */
using LocalModels.Bean;

/// <summary>
/// 新手引导步骤数据
/// </summary>
public class NewUserGuideListDataItem : DataItemBase<NewUserGuideList_Item>
{
    public NewUserGuideListDataItem(NewUserGuideList_Item t) : base(t)
    {
    }
}
