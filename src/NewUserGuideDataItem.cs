/*
 * Wraps one guide row, turning its comma-separated GuideContain column into the ordered step ids
 * in listContain.
 */
using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// 一个新手引导
/// </summary>
public class NewUserGuideDataItem : DataItemBase<NewUserGuide_Item>
{
    /// <summary>
    /// 引导步骤（NewUserGuideList 表Id），按顺序
    /// </summary>
    public List<int> listContain;

    public NewUserGuideDataItem(NewUserGuide_Item t) : base(t)
    {
        // A null column becomes an empty string before splitting.
        GameTool.SplitListInfo(t.GuideContain ?? string.Empty, ',', out listContain);
    }
}
