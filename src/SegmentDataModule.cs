/*
 * Indexes segments by ID and maps a cumulative score to a segment in one pass over the rows.
 */
using LocalModels.Bean;

/// <summary>
/// 段位表，由累积分决定段位
/// </summary>
public class SegmentDataModule : DataModuleBase<SegmentDataModule, Segment_Item, SegmentDataItem>
{
    public SegmentDataModule() : base(DataModuleManger.localModelManager.GetSegment_ItemModelInstance().GetAllElements())
    {
        foreach (SegmentDataItem item in listData)
        {
            // 同一ID只取第一行
            dicData.TryAdd(item.DataTemp.ID, item);
        }
    }

    /// <summary>
    /// 最低分不超过 score 的段位中最高的一个；分数低于所有段位时为最低段位，空表为 null
    /// </summary>
    public SegmentDataItem GetDataByScore(int score)
    {
        SegmentDataItem result = null;
        SegmentDataItem lowest = null;
        foreach (SegmentDataItem item in listData)
        {
            if (lowest == null || item.DataTemp.Score < lowest.DataTemp.Score)
            {
                lowest = item;
            }
            // Example: minimum scores 0, 100 and 300 with score 150 give the 100 segment; score -5
            // matches none and falls back to the 0 segment. Equal minimums keep the first row.
            if (item.DataTemp.Score <= score && (result == null || item.DataTemp.Score > result.DataTemp.Score))
            {
                result = item;
            }
        }
        return result ?? lowest;
    }
}
