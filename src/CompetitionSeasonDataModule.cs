/*
 * Holds the seasons and picks the one that matters at a given moment. Its method makes one pass
 * over every row.
 */
using System;
using LocalModels.Bean;

/// <summary>
/// 赛季表
/// </summary>
public class CompetitionSeasonDataModule : DataModuleBase<CompetitionSeasonDataModule, CompetitionSeason_Item, CompetitionSeasonDataItem>
{
    public CompetitionSeasonDataModule() : base(DataModuleManger.localModelManager.GetCompetitionSeason_ItemModelInstance().GetAllElements())
    {
    }

    /// <summary>
    /// now 所在的赛季；不在任何赛季内时取之后最先开始的赛季，都已结束则取最后结束的赛季，空表为 null
    /// </summary>
    public CompetitionSeasonDataItem GetLastTime(DateTime now)
    {
        // Nearest future season, by start time.
        CompetitionSeasonDataItem next = null;
        // Season with the latest end time.
        CompetitionSeasonDataItem last = null;
        foreach (CompetitionSeasonDataItem item in listData)
        {
            // The first row found to contain now is returned, even if others overlap it. For
            // example, with a season running 1 to 10 and now at 10, it isn't current, because the
            // end is excluded.
            if (item.StartDateTime <= now && now < item.DateTime)
            {
                return item;
            }
            if (item.StartDateTime > now && (next == null || item.StartDateTime < next.StartDateTime))
            {
                next = item;
            }
            if (last == null || item.DateTime > last.DateTime)
            {
                last = item;
            }
        }
        // For example, with seasons 1–10 and 20–30: at 15, the second is next. At 35, next is
        // null, so the one ending at 30 is returned.
        return next ?? last;
    }
}
