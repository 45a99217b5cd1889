/// <summary>
/// 表里的布尔值（1 为是）
/// </summary>
public enum CommonBool
{
    True = 1,
}
