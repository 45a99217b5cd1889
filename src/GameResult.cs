/// <summary>
/// 对局结果
/// </summary>
public enum GameResult
{
    /// <summary>
    /// 还没有结果
    /// </summary>
    None = 0,
    Win = 1,
    Lose = 2,
}
