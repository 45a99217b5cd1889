/// <summary>
/// PlayerPrefs 的键，存储时用成员名
/// </summary>
public enum PlayerPrefsKey
{
    /// <summary>
    /// 上一局 PVP 结果：-1 没有，0 胜利，1 失败或未打完
    /// </summary>
    LastBattleResult,
}
