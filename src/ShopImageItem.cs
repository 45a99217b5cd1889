/*
 * Wraps one shop image-group row with no fields of its own.
 */
using LocalModels.Bean;

/// <summary>
/// 商品图片组：商品图标、卡片背景、原价底图
/// </summary>
public class ShopImageItem : DataItemBase<Shop_ShopImage>
{
    public ShopImageItem(Shop_ShopImage t) : base(t)
    {
    }
}
