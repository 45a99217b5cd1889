/// <summary>
/// 弹窗类型
/// </summary>
public enum PopupBoxType
{
    /// <summary>
    /// 只有确定按钮
    /// </summary>
    Yes,

    /// <summary>
    /// 确定和取消
    /// </summary>
    YesOrNo,
}
