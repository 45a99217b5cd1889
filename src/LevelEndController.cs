/*
 * Gives the result screen the data of the finished level. Chapter, level, result and mode are read
 * live from the room on every access, so nothing is cached and the values follow any change to the
 * room. The next chapter game id comes from StoryController. Both data getters look their ids up
 * in the chapter game module, which is fetched once at construction.
 */
using UnityEngine;

public class LevelEndController : ControllerBase
{
    private ChapterGameDataModule _chapterGameDataModule;
    public LevelEndController()
    {
        _chapterGameDataModule = DataModuleManger.GetDataModule<ChapterGameDataModule>();
    }

    /// <summary>
    /// 获取当前结算关卡信息
    /// </summary>
    public ChapterGameDataItem GetCurChapterGameData
    {
        get { return _chapterGameDataModule.GetData(ChapterGameID); }
    }
    /// <summary>
    /// 获取下一个关卡相关信息
    /// </summary>
    public ChapterGameDataItem GetNextChapterGameData
    {
        get { return _chapterGameDataModule.GetData(NextChapterGameId); }
    }
    /// <summary>
    /// 获取下一个关卡Id
    /// </summary>
    public int NextChapterGameId
    {
        // This is whatever StoryController returns for the current chapter; OperaController treats
        // -1 as no further chapter game.
        get { return SingletonMono<GameManager>.Instance.ControllerManager.GetController<StoryController>().GetNextChapterGame(ChapterId); }
    }
    /// <summary>
    /// 获取结算章节Id
    /// </summary>
    public int ChapterId
    {
        get { return SingletonMono<GameManager>.Instance.RoomManager.ChapterID; }
    }
    /// <summary>
    /// 获取结算的关卡Id
    /// </summary>
    public int ChapterGameID
    {
        get { return SingletonMono<GameManager>.Instance.RoomManager.ChapterGameId; }
    }
    /// <summary>
    /// 获取游戏结束类型，胜利或者失败
    /// </summary>
    public GameResult GameResult
    {
        get { return SingletonMono<GameManager>.Instance.RoomManager.GameResult; }
    }
    /// <summary>
    /// 获取游戏模式，是pve还是pvp
    /// </summary>
    public BattleType BattleType
    {
        get { return SingletonMono<GameManager>.Instance.RoomManager.BattleType; }
    }
    /// <summary>
    /// 此关卡是否完结
    /// </summary>
    public bool IsComplete { get; set; } = false;
}
