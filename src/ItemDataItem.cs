/*
 * Wraps one Item table row so ItemDataModule can store it.
 */
using LocalModels.Bean;

/// <summary>
/// 物品数据
/// </summary>
public class ItemDataItem : DataItemBase<Item_Item>
{
    public ItemDataItem(Item_Item t) : base(t)
    {
    }
}
