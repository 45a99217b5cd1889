/// <summary>
/// 广告打点事件
/// </summary>
public enum ADEvent
{
    Click,
    Fail,
    Success,
}
