/*
 * Builds one chapter-section item from a table row, splitting its comma-separated columns into
 * front and back opera id lists and an item-id-to-count reward dictionary.
 */
using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// 章节小节数据：前后剧情和过关奖励
/// </summary>
public class ChapterGameDataItem : DataItemBase<ChapterGame_Item>
{
    /// <summary>
    /// 开场剧情（Opera 表Id），按播放顺序
    /// </summary>
    public List<int> listOperaFront;

    /// <summary>
    /// 结束剧情（Opera 表Id），按播放顺序
    /// </summary>
    public List<int> listOperaBack;

    /// <summary>
    /// 过关奖励：物品Id -> 数量
    /// </summary>
    public Dictionary<int, int> dicReward;

    public ChapterGameDataItem(ChapterGame_Item t) : base(t)
    {
        // A null column is passed on as an empty string, so the split always gets text.
        GameTool.SplitListInfo(t.OperaFront ?? string.Empty, ',', out listOperaFront);
        GameTool.SplitListInfo(t.OperaBack ?? string.Empty, ',', out listOperaBack);
        // Ids and counts are paired by position, so RewardID "3,4" with RewardNum "2,1" gives item
        // 3 twice and item 4 once.
        GameTool.SplitDicInfo(t.RewardID ?? string.Empty, t.RewardNum ?? string.Empty, ',', ',', out dicReward);
    }
}
