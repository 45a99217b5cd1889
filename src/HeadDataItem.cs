/*
 * Wraps one Head table row so HeadDataModule can store it.
 */
using LocalModels.Bean;

/// <summary>
/// 头像数据
/// </summary>
public class HeadDataItem : DataItemBase<Head_Item>
{
    public HeadDataItem(Head_Item t) : base(t)
    {
    }
}
