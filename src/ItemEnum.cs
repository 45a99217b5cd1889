/// <summary>
/// 常用物品Id
/// </summary>
public static class ItemEnum
{
    /// <summary>
    /// Both values come from GameItemType, so they follow that enum's numbering.
    /// </summary>
    public const int Power = (int)GameItemType.Power;

    public const int Gold = (int)GameItemType.Coin;
}
