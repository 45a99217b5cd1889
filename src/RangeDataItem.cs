using LocalModels.Bean;
using UnityEngine;

/// <summary>
/// 一个随机范围 [Min, Max]
/// </summary>
public class RangeDataItem : DataItemBase<Range_Item>
{
    public RangeDataItem(Range_Item t) : base(t)
    {
    }

    /// <summary>
    /// 每次读取重新随机，含两端：Min 3、Max 5 得到 3、4 或 5
    /// </summary>
    public int GetRandom
    {
        get { return Random.Range(DataTemp.Min, DataTemp.Max + 1); }
    }
}
