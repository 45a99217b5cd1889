/*
 * Wraps one segment row with no fields of its own.
 */
using LocalModels.Bean;

/// <summary>
/// 段位数据
/// </summary>
public class SegmentDataItem : DataItemBase<Segment_Item>
{
    public SegmentDataItem(Segment_Item t) : base(t)
    {
    }
}
