/*
 * Wraps one MatchLevel table row for MatchLevelDataModule.
 */
using LocalModels.Bean;

/// <summary>
/// 匹配关卡配置的一行
/// </summary>
public class MatchLevelDataItem : DataItemBase<MatchLevel_Item>
{
    public MatchLevelDataItem(MatchLevel_Item t) : base(t)
    {
    }
}
