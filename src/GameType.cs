/// <summary>
/// 游戏模式
/// </summary>
public enum GameType
{
    /// <summary>
    /// 找不同（剧情章节的关卡，PVP 也用它）
    /// </summary>
    FindLevel = 1,
    Level = FindLevel,
    Story = FindLevel,
    Chapter = FindLevel,

    /// <summary>
    /// 寻物
    /// </summary>
    SearchLevel = 2,
}
