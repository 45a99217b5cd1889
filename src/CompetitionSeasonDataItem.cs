/*
 * Parses a season row's start and end text into DateTime values. A season covers the half-open
 * span from start to end.
 */
using System;
using System.Globalization;
using LocalModels.Bean;

/// <summary>
/// 一个赛季，时间按本地时间读
/// </summary>
public class CompetitionSeasonDataItem : DataItemBase<CompetitionSeason_Item>
{
    /// <summary>
    /// 开始时间（含）
    /// </summary>
    public DateTime StartDateTime { get; private set; }

    /// <summary>
    /// 结束时间（不含），排行榜在此时刷新
    /// </summary>
    public DateTime DateTime { get; private set; }

    public CompetitionSeasonDataItem(CompetitionSeason_Item t) : base(t)
    {
        // With the invariant culture, the format doesn't change with the device's locale, and text
        // that doesn't parse throws.
        StartDateTime = DateTime.Parse(t.StartTime, CultureInfo.InvariantCulture);
        DateTime = DateTime.Parse(t.EndTime, CultureInfo.InvariantCulture);
    }
}
