/// <summary>
/// 商店界面的购买方式（同 PurchaseType）
/// </summary>
public enum EnumPurchaseType
{
    /// <summary>
    /// 通过 SDK 内购
    /// </summary>
    SDK = (int)PurchaseType.BuyIap,
}
