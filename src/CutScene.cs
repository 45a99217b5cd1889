/// <summary>
/// 转场效果
/// </summary>
public enum CutScene
{
    /// <summary>
    /// 幕布
    /// </summary>
    Curtains,

    /// <summary>
    /// 黑屏
    /// </summary>
    Black,
}
