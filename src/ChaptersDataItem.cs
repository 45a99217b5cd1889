/*
 * Wraps a Chapters row and splits its comma-separated text columns into a list of ChapterGame IDs
 * and a reward map of item ID to count.
 */
using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// 章节数据
/// </summary>
public class ChaptersDataItem : DataItemBase<Chapters_Item>
{
    /// <summary>
    /// 本章的小节（ChapterGame 表Id），按游玩顺序
    /// </summary>
    public List<int> ListChapterContent;

    /// <summary>
    /// 完成奖励：物品Id -> 数量
    /// </summary>
    public Dictionary<int, int> dicReward;

    public ChaptersDataItem(Chapters_Item t) : base(t)
    {
        // A null column is split as an empty string rather than passed on as null.
        GameTool.SplitListInfo(t.ChapterContent ?? string.Empty, ',', out ListChapterContent);
        // The IDs and counts come from two separate columns, both split on commas.
        GameTool.SplitDicInfo(t.RewardID ?? string.Empty, t.RewardNum ?? string.Empty, ',', ',', out dicReward);
    }

    /// <summary>
    /// 小节在本章中的下标（从 0 开始），不属于本章为 -1
    /// </summary>
    public int GetChapterGameIndex(int chapterGameId)
    {
        // List.IndexOf makes a linear search, and a duplicated ID returns its first position.
        return ListChapterContent.IndexOf(chapterGameId);
    }
}
