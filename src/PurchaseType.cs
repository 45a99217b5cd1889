/// <summary>
/// 购买方式（Shop 表的 PurchaseType 列）
/// </summary>
public enum PurchaseType
{
    /// <summary>
    /// 金币购买
    /// </summary>
    BuyCoin = 0,

    /// <summary>
    /// 内购
    /// </summary>
    BuyIap = 1,
}
