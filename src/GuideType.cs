/// <summary>
/// 引导步骤类型（NewUserGuideList 表的 GuideType 列）
/// </summary>
public enum GuideType
{
    /// <summary>
    /// 界面引导
    /// </summary>
    UIGuide = 1,

    /// <summary>
    /// 出井（SystemName 为 "0" 隐藏井，"1" 显示）
    /// </summary>
    GuideWells = 2,
}
