/*
 * Wraps one LevelPool table row so LevelPoolDataModule can store it.
 */
using LocalModels.Bean;

/// <summary>
/// 关卡池里的一个关卡
/// </summary>
public class LevelPoolDataItem : DataItemBase<LevelPool_Item>
{
    public LevelPoolDataItem(LevelPool_Item t) : base(t)
    {
    }
}
