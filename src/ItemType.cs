/// <summary>
/// 物品种类（Item 表的 ItemType 列）：普通物品的种类就是它自己的Id，礼包是 Package
/// </summary>
public enum ItemType
{
    Power = (int)GameItemType.Power,
    Energy = (int)GameItemType.Energy,
    Tip = (int)GameItemType.ItemTip,
    Clock = (int)GameItemType.ItemAddTime,

    /// <summary>
    /// 礼包：获得时按 ItemSP（Package 表Id）发放礼包内容
    /// </summary>
    Package = 5,
}
