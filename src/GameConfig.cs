using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏常量配置
/// </summary>
public static class GameConfig
{
    /// <summary>
    /// Shared yield objects; a coroutine may yield the same one any number of times.
    /// </summary>
    public static readonly WaitForSeconds WaitForSecondsByOne = new WaitForSeconds(1f);

    public static readonly WaitForSeconds WaitForSecondsByDot = new WaitForSeconds(0.1f);

    public static readonly WaitForEndOfFrame WaitForEndOfFrame = new WaitForEndOfFrame();

    /// <summary>
    /// 匹配时长范围（秒），Random.Range 取整数，不含上限
    /// </summary>
    public static readonly int[] MatchingTimerRange = { 3, 8 };

    /// <summary>
    /// 失败界面“有大约 N 位侦探……”的人数范围，不含上限
    /// </summary>
    public static readonly int[] ShowActorNumRange = { 500, 5000 };

    /// <summary>
    /// 失败界面上次显示的人数：游戏类型 -> (章节Id*100+关卡Id, 人数)，同一关再次失败显示同一个数
    /// </summary>
    public static readonly Dictionary<GameType, KeyValuePair<int, int>> LoseShowActorNum = new Dictionary<GameType, KeyValuePair<int, int>>
    {
        { GameType.FindLevel, new KeyValuePair<int, int>(-1, 0) },
        { GameType.SearchLevel, new KeyValuePair<int, int>(-1, 0) },
    };

    /// <summary>
    /// PVP 每轮按名次（1~4）加的分
    /// </summary>
    public static readonly Dictionary<int, int> DicActorSortAddScore = new Dictionary<int, int>
    {
        { 1, 40 },
        { 2, 30 },
        { 3, 20 },
        { 4, 10 },
    };

    /// <summary>
    /// 寻物模式的提示方式权重
    /// </summary>
    public static readonly Dictionary<SearchType, int> DicSearchTypeWeight = new Dictionary<SearchType, int>
    {
        { SearchType.Image, 50 },
        { SearchType.Text, 50 },
    };

    /// <summary>
    /// 寻物模式同时要找的数量，等于战斗界面底栏的格数（图片 5 格，文字 6 格）
    /// </summary>
    public static readonly Dictionary<SearchType, int> DicSearchTypeSearchCount = new Dictionary<SearchType, int>
    {
        { SearchType.Image, 5 },
        { SearchType.Text, 6 },
    };

    /// <summary>
    /// 寻物胜利的鼓励语
    /// </summary>
    public static readonly List<string> ListWinExcitationText = new List<string>
    {
        "火眼金睛，名不虚传！",
        "干得漂亮，真相只有一个！",
        "观察入微，案子破了！",
    };

    /// <summary>
    /// 寻物失败的鼓励语
    /// </summary>
    public static readonly List<string> ListLoseExcitationText = new List<string>
    {
        "差一点点，再试一次吧！",
        "别灰心，线索就在眼前！",
        "仔细看看，下次一定能找到！",
    };

    /// <summary>
    /// 剧情遮罩开合时长（秒）
    /// </summary>
    public static readonly float TimeOperalMask = 0.5f;
}
