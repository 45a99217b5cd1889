using UnityEngine.UI.Extensions;

/// <summary>
/// 排位页的排行榜列表（UIRankView 的 ListRank），每名一行 UIItemRank
/// </summary>
public class UIRankScrollView : FancyScrollRect<RankDataItem, FancyScrollRectContext>
{
    protected override string CellPrefabName => "UIItemRank";
}
