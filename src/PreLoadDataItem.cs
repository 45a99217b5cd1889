/*
 * Wraps one preload row with no fields of its own.
 */
using LocalModels.Bean;

/// <summary>
/// 预加载的界面
/// </summary>
public class PreLoadDataItem : DataItemBase<PreLoad_LevelInfo>
{
    public PreLoadDataItem(PreLoad_LevelInfo t) : base(t)
    {
    }
}
