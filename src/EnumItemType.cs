/// <summary>
/// 商店用到的物品Id
/// </summary>
public enum EnumItemType
{
    金币 = (int)GameItemType.Coin,

    /// <summary>
    /// 免费宝箱（看视频领取），是礼包物品
    /// </summary>
    金宝箱 = 5,
}
