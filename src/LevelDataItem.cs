/*
 * Wraps one Level table row so LevelDataModule can store it.
 */
using LocalModels.Bean;

/// <summary>
/// 找不同关卡数据
/// </summary>
public class LevelDataItem : DataItemBase<Level_Item>
{
    public LevelDataItem(Level_Item t) : base(t)
    {
    }
}
