/*
 * Wraps one shop row with no fields of its own.
 */
using LocalModels.Bean;

/// <summary>
/// 商品数据
/// </summary>
public class ShopDataItem : DataItemBase<Shop_Item>
{
    public ShopDataItem(Shop_Item t) : base(t)
    {
    }
}
