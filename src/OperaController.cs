/*
 * Drives a chapter's story flow around a find level. SetChapterGameId loads the chapter game and
 * creates its room, and the front story plays in UIOperaView after a loading view. Finishing the
 * front story raises ActionOnOperaFrontComplate. Finishing the back story records the chapter
 * game, then moves on to the next one or back to the main view. isFront and IsExit record which
 * story list is showing and where to go afterwards. StartSearchGame is a separate entry that
 * creates a search-level room after checking Power.
 */
using UnityEngine;

public class OperaController:ControllerBase
{
    protected ChapterGameDataModule _chapterGameDataModule;
    protected ChapterGameDataItem _chapterGameDataItem;

    protected int chapterId;
    protected ChaptersDataItem _chaptersDataItem;
    public OperaController()
    {
        _chapterGameDataModule = DataModuleManger.GetDataModule<ChapterGameDataModule>();
    }

    public ChapterGameDataItem NowChapterGameDataItem { get { return _chapterGameDataItem; } }

    /// <summary>
    /// Must be called before any Show method or GetChapterName, since those read the data items set
    /// here; the room is also created here.
    /// </summary>
    public void SetChapterGameId(ChaptersDataItem mChapterData, int chapterGameId)
    {
        chapterId = mChapterData.DataTemp.ID;
        _chaptersDataItem = mChapterData;
        _chapterGameDataItem = _chapterGameDataModule.GetData(chapterGameId);
        SingletonMono<GameManager>.Instance.CreateRoom(1, _chaptersDataItem.DataTemp.ID, _chapterGameDataItem.DataTemp.ID, GameType.FindLevel, BattleType.PVE, null, _chapterGameDataItem.DataTemp.ChapteLevelID);
    }
    public string GetChapterName()
    {
        return _chaptersDataItem.DataTemp.ChapterName;
    }

    public event System.Action<int, int, int> ActionOnOperaFrontComplate;

    public event System.Action<int> ActionOnStartSearchGame;
    public event System.Action<int, int> ActionOnOperaBackComplate;
    protected bool isFront;
    public bool IsFront { get => isFront; }

    public async void ShowOperaFront()
    {
        await SingleBase<UIManager>.getInstance.Open<UIOpearLoadingView>(GameType.FindLevel, _chaptersDataItem, _chapterGameDataItem.DataTemp.ID);
    }
    public async void YieldShowOperaFront()
    {
        // Opens the opera view before closing the loading view, and marks the front story as
        // playing with no exit afterwards.
        var view = await SingleBase<UIManager>.getInstance.Open<UIOperaView>();

        SingleBase<UIManager>.getInstance.Close<UIOpearLoadingView>();
        isFront = true;
        IsExit = false;
        view.RefreshUI(_chapterGameDataItem.listOperaFront);
    }
    public bool IsExit { get; protected set; }
    public async void ShowOperaBack(bool mIsExit=false)
    {
        var view = await SingleBase<UIManager>.getInstance.Open<UIOperaView>();
        isFront = false;
        IsExit = mIsExit;
        view.RefreshUI(_chapterGameDataItem.listOperaBack);
    }

    public void OnOperaComplate()
    {
        // Runs when the story view finishes. The isFront value left by the last Show call decides
        // which completion path runs.
        if (IsFront)
        {
            OnOperaFrontComplate();
        }
        else
        {
            OnOperaBackComplate();
        }
    }
    /// <summary>
    /// 开场剧情关卡完成，进入搜索页面
    /// </summary>
    public void OnOperaFrontComplate()
    {
        System.Action action = () =>
        {
            ActionOnOperaFrontComplate?.Invoke(chapterId, _chapterGameDataItem.DataTemp.ID, _chapterGameDataItem.DataTemp.ChapteLevelID);
        };

        // The event fires from the black cut scene callback, after the transition rather than at
        // once.
        UICutScenesView.OnShow(CutScene.Black, action);
    }
    public bool IsFinalChapterGame()
    {
        // GetNextChapterGame returns -1 when no chapter game follows, and that counts here as the
        // final one.
        if (SingletonMono<GameManager>.Instance.ControllerManager.GetController<StoryController>().GetNextChapterGame(chapterId) == -1)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 找出结束剧情关卡完成，进入下一个剧情
    /// </summary>
    public async void OnOperaBackComplate()
    {
        ActionOnOperaBackComplate?.Invoke(_chapterGameDataItem.DataTemp.ID, _chapterGameDataItem.DataTemp.ChapteLevelID);
        var storyController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<StoryController>();
        // Completion is awaited before the next id is read, so the lookup sees this chapter game
        // as done.
        await storyController.ComplateChapterGame(chapterId, _chapterGameDataItem.DataTemp.ID);
        if (IsExit)
        {
            SingleBase<UIManager>.getInstance.Open<UIMainView>();
        }
        else
        {
            var nextChapterGameId = storyController.GetNextChapterGame(chapterId);
            // At the last chapter game with IsExit false, nothing more opens here. Otherwise the
            // next chapter game is loaded and its front story starts, repeating the cycle.
            if (nextChapterGameId != -1)
            {
                SetChapterGameId(_chaptersDataItem, nextChapterGameId);
                ShowOperaFront();
            }
        }
    }
    /// <summary>
    /// 从关卡界面开始搜索界面
    /// </summary>
    /// <param name="chapterId"></param>
    public async void StartSearchGame(int chapterId)//跳转到搜索页面 启动loading _chapterId当前章节
    {
        // At least one Power must be held; otherwise the no-power tip opens and no room is
        // created.
        if (!SingletonMono<GameManager>.Instance.PlayerInfo.IsHaveRes((int)ItemType.Power, 1))
        {
            SingletonMono<GameManager>.Instance.ControllerManager.GetController<PowerAddController>().ShowNoPowerTip();
            return;
        }
        var dataItemChapter = DataModuleManger.GetDataModule<ChaptersDataModule>().GetData(chapterId);
        SingletonMono<GameManager>.Instance.CreateRoom(1, chapterId, -1, GameType.SearchLevel, BattleType.PVE);


        await SingleBase<UIManager>.getInstance.Open<UIOpearLoadingView>(GameType.SearchLevel, dataItemChapter);
    }
    public void YieldStattSearchGame(int chapterId)
    {
        // Only raises ActionOnStartSearchGame with the chapter id; nothing else happens here.
        ActionOnStartSearchGame?.Invoke(chapterId);
    }

}
