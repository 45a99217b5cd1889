/// <summary>
/// 剧情对话类型
/// </summary>
public enum OperaType
{
    /// <summary>
    /// 旁白，不显示人物
    /// </summary>
    Aside = 1,

    /// <summary>
    /// 人物对话
    /// </summary>
    Talk = 2,
}
