/*
 * Result screen for a story level. RefreshView runs on every Open and fills the result, chapter,
 * find count, a random encouragement line and the reward state from LevelEndController and the
 * room data. Buttons only record a CloseAction and close the view. The Close override does the
 * leaving: it maps the action to BattleRelease arguments and, for a restart, starts the same level
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 剧情关卡（PVE 找不同）结算：胜负、找到的数量和首次通关奖励。
/// 胜利：继续（播放结束剧情后进入下一节）或回主界面（播放结束剧情后回主界面）；
/// 失败：重新开始本节或回主界面。都在界面关闭后经 GameManager.BattleRelease 离开对局。
/// </summary>
public class UILevelEndView : UIBase
{
    [UIItem("lblResult")] private Text lblResult;
    [UIItem("lblChapterName")] private Text lblChapterName;
    [UIItem("lblChapterGame")] private Text lblChapterGame;
    [UIItem("lblFindCount")] private Text lblFindCount;
    [UIItem("lblExcitation")] private Text lblExcitation;
    [UIItem("GroupReward")] private Transform groupReward;
    [UIItem("lblRewardGot")] private Text lblRewardGot;
    [UIItem("GroupWin")] private Transform groupWin;
    [UIItem("btnNext")] private Button btnNext;
    [UIItem("btnHome")] private Button btnHome;
    [UIItem("GroupLose")] private Transform groupLose;
    [UIItem("btnRestart")] private Button btnRestart;
    [UIItem("btnBack")] private Button btnBack;

    private LevelEndController _levelEndController;
    private UIRewardList rewardList;

    /// <summary>
    /// 关闭后做什么
    /// </summary>
    private enum CloseAction
    {
        Next,
        Home,
        Restart,
        Back,
    }
    private CloseAction closeAction = CloseAction.Back;

    protected override void InitView()
    {
        base.InitView();
        _levelEndController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<LevelEndController>();
        rewardList = new UIRewardList(groupReward);
        GameTool.SetBtnFunc(btnNext, () => CloseWith(CloseAction.Next));
        GameTool.SetBtnFunc(btnHome, () => CloseWith(CloseAction.Home));
        GameTool.SetBtnFunc(btnRestart, OnBtnRestartClick);
        GameTool.SetBtnFunc(btnBack, () => CloseWith(CloseAction.Back));
    }

    protected override void Open(params object[] values)
    {
        base.Open(values);
        RefreshView();
    }

    private void RefreshView()
    {
        var roomManager = SingletonMono<GameManager>.Instance.RoomManager;
        bool isWin = _levelEndController.GameResult == GameResult.Win;
        SingleBase<SoundManager>.getInstance.PlaySound(isWin ? SoundName.Success : SoundName.Failed);
        lblResult.text = isWin ? "成功！" : "失败！";
        groupWin.gameObject.SetActive(isWin);
        groupLose.gameObject.SetActive(!isWin);

        var chapter = DataModuleManger.GetDataModule<ChaptersDataModule>().GetData(_levelEndController.ChapterId);
        lblChapterName.text = chapter != null ? chapter.DataTemp.ChapterName : "";
        // GetChapterGameIndex is zero-based, so index 2 is shown as section 3.
        lblChapterGame.text = chapter != null ? string.Format("第{0}节", chapter.GetChapterGameIndex(_levelEndController.ChapterGameID) + 1) : "";
        lblFindCount.text = string.Format("{0}/{1}", roomManager.GetSelfActorData.FindCount, roomManager.BattleManager.LevelManager.LevelFindTotal);

        var texts = isWin ? GameConfig.ListWinExcitationText : GameConfig.ListLoseExcitationText;
        // UnityEngine's integer Random.Range excludes the max, so any entry from 0 to Count-1 can
        // be picked.
        lblExcitation.text = texts[Random.Range(0, texts.Count)];

        // 奖励只在第一次通关时发放（IsComplete 是本局之前是否通关过）
        bool isShowReward = isWin && !_levelEndController.IsComplete;
        groupReward.gameObject.SetActive(isShowReward);
        // After a win, exactly one of the reward list and the already-received text shows; after a
        // loss both are hidden.
        lblRewardGot.gameObject.SetActive(isWin && _levelEndController.IsComplete);
        if (isShowReward)
        {
            // The refresh task is discarded, so the rewards fill in without blocking the rest of
            // the view.
            _ = rewardList.Refresh(_levelEndController.GetCurChapterGameData.dicReward);
        }
    }

    private void OnBtnRestartClick()
    {
        // 重新开始同样消耗这一节的体力，不够时先补充
        int useEnergy = _levelEndController.GetCurChapterGameData.DataTemp.EnergyUse;
        // Example: with EnergyUse 1 and 0 power, the no-power tip appears and this view stays
        // open; with 1 or more power the view closes with Restart.
        if (!SingletonMono<GameManager>.Instance.PlayerInfo.IsHaveRes(ItemEnum.Power, useEnergy))
        {
            SingletonMono<GameManager>.Instance.ControllerManager.GetController<PowerAddController>().ShowNoPowerTip(null);
            return;
        }
        CloseWith(CloseAction.Restart);
    }

    private void CloseWith(CloseAction action)
    {
        closeAction = action;
        SingleBase<UIManager>.getInstance.Close<UILevelEndView>();
    }

    protected override void Close()
    {
        base.Close();
        var gameManager = SingletonMono<GameManager>.Instance;
        // Without a room nothing is released or restarted.
        if (gameManager.RoomManager == null)
        {
            return;
        }
        switch (closeAction)
        {
            case CloseAction.Next:
                // Next and Home both pass true as the first BattleRelease argument and differ only
                // in the second; Restart and Back pass false first.
                gameManager.BattleRelease(true, false);
                break;
            case CloseAction.Home:
                gameManager.BattleRelease(true, true);
                break;
            case CloseAction.Restart:
                {
                    // 房间信息在释放前读取
                    int chapterId = gameManager.RoomManager.ChapterID;
                    int chapterGameId = gameManager.RoomManager.ChapterGameId;
                    // Only the room's first level ID is used for the restart.
                    int levelId = gameManager.RoomManager.LevelIdArray[0];
                    gameManager.BattleRelease(false, false);
                    gameManager.RestartGame(chapterId, chapterGameId, levelId, GameType.Level);
                }
                break;
            case CloseAction.Back:
                gameManager.BattleRelease(false, true);
                break;
        }
        // Reset so a later close that no button started behaves like Back.
        closeAction = CloseAction.Back;
    }
}
