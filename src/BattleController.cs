/*
 * Runs the in-battle countdown and item effects for one battle view. BattleTimeChange keeps a
 * single DOTween tween that counts a float down to zero in real seconds. On every update it writes
 * the rounded value back into the BattleManager's integer game time and refreshes the view's
 * slider and label. StopTime, OnGamePause and network changes kill, pause or resume that same
 * tween. Item-use events apply the mask, tip and extra-time effects, and ShowPenaltyMask drives a
 * per-second penalty countdown through a TaskManager coroutine. SetBattleView must come first,
 * since several paths call _battleView without a null check.
 */
using DG.Tweening;
using System;
using System.Threading.Tasks;
using UnityEngine;

public class BattleController : ControllerBase
{
    private UIBattleView _battleView;
    /// <summary>
    /// The one countdown tween; BattleTimeChange kills the previous one before creating another, so
    /// two tweens never write the game time at once.
    /// </summary>
    private Tweener _TimeTweener;
    private BattleType _battleType;
    /// <summary>
    /// 战斗类型
    /// </summary>
    public BattleType BattleType => _battleType;
    // 章节信息
    private ChaptersDataItem chaptersDataItem;
    /// <summary>
    /// 章节信息
    /// </summary>
    public ChaptersDataItem ChaptersDataItem => chaptersDataItem;
    // 关卡根目录
    private Transform levelRoot;
    /// <summary>
    /// 关卡根目录
    /// </summary>
    public Transform LevelRoot => levelRoot;

    /// <summary>
    /// Set by OnGamePause and cleared by SetBattleType.
    /// </summary>
    private bool m_IsGamePause;
    /// <summary>
    /// 游戏是否暂停
    /// </summary>
    public bool IsGamePause => m_IsGamePause;

    public void ViewOpen()
    {
        // ViewOpen and ViewClose must be called in pairs, because a C# event keeps duplicate
        // subscriptions and a second ViewOpen would make each handler run twice per event.
        EventManager.ActionOnUseGameItem += BattleManagerOnActionOnUseGameItem;
        EventManager.ActionOnBattleEnd += InstanceOnActionOnBattleEnd;
    }
    public void ViewClose()
    {
        EventManager.ActionOnUseGameItem -= BattleManagerOnActionOnUseGameItem;
        EventManager.ActionOnBattleEnd -= InstanceOnActionOnBattleEnd;
    }
    /// <summary>
    /// 设置当前游戏关卡类型
    /// </summary>
    /// <param name="battleType"></param>
    public void SetBattleType(BattleType battleType)
    {
        _battleType = battleType;
        m_IsGamePause = false;
        // 新的一局没有正在显示的提示
        TipGroupIndex = -1;
        // Only the PVE find-level case loads chapter data; every other case leaves
        // chaptersDataItem as an earlier call set it.
        switch (_battleType)
        {
            case BattleType.PVE:
                if (SingletonMono<GameManager>.Instance.RoomManager.GameType == GameType.FindLevel)
                {
                    chaptersDataItem = DataModuleManger.GetDataModule<ChaptersDataModule>().GetData(SingletonMono<GameManager>.Instance.RoomManager.ChapterID);
                }
                break;
        }
    }
    /// <summary>
    /// 添加监听事件
    /// </summary>
    public void Register()
    {
        // Losing the network pauses the countdown and regaining it resumes it, through
        // OnGamePause.
        EventManager.ActionOnHaveNetChange += InstanceOnActionOnHaveNetChange;
    }
    /// <summary>
    /// 取消监听事件
    /// </summary>
    public void UnRegister()
    {
        EventManager.ActionOnHaveNetChange -= InstanceOnActionOnHaveNetChange;
    }
    /// <summary>
    /// 设置对战View
    /// </summary>
    /// <param name="battleView"></param>
    public void SetBattleView(UIBattleView battleView)
    {
        _battleView = battleView;
    }

    private void InstanceOnActionOnHaveNetChange(bool isHaveNet)
    {
        //游戏暂停
        OnGamePause(!isHaveNet);
    }
    /// <summary>
    /// 设置关卡根目录，用于生产Tip特效
    /// </summary>
    /// <param name="levelRoot"></param>
    public void SetLevelRoot(Transform levelRoot)
    {
        this.levelRoot = levelRoot;
    }
    /// <summary>
    /// 刷新时间和贴纸
    /// </summary>
    public void RefreshUI()
    {
        _battleView.Refresh(_battleType);
    }
    /// <summary>
    /// 换关卡
    /// </summary>
    public void OnChangeCurLevelItem()
    {
        // Stops the countdown and restarts it with a zero change, so the new tween continues from
        // the stored game time without adding or resetting any.
        StopTime();
        BattleTimeChange();
    }

    /// <summary>
    /// 时间改变
    /// </summary>
    /// <param name="changTime"></param>
    public void BattleTimeChange(int changTime = 0, bool isReset = false)
    {
        //判断游戏是否结束
        if (SingletonMono<GameManager>.Instance.RoomManager.IsBattleEnd) return;
        // A negative change is ignored once time has already run out, so a penalty cannot act on
        // an expired clock.
        if (changTime < 0 && SingletonMono<GameManager>.Instance.RoomManager.BattleManager.GameTime <= 0) return;

        if (changTime != 0)
        {
            SingletonMono<GameManager>.Instance.RoomManager.BattleManager.SetBattleTime(changTime, isReset);
        }
        // Read after SetBattleTime so the new tween starts from the value SetBattleTime left, not
        // the old one.
        float gameTime = SingletonMono<GameManager>.Instance.RoomManager.BattleManager.GameTime;

        //如果游戏时间结束
        if (SingletonMono<GameManager>.Instance.RoomManager.BattleManager.GameTime <= 0)
        {
            // When time is out, PVE offers resurrection and other battle types end the game. The
            // code then falls through and still starts a tween from the current value.
            if (SingletonMono<GameManager>.Instance.RoomManager.BattleType == BattleType.PVE)
            {
                _ = SingleBase<UIManager>.getInstance.Open<UIResurrectionView>();
            }
            else
            {
                SingletonMono<GameManager>.Instance.EndGame(true);
            }
        }
        _TimeTweener?.Kill();
        // Tweens gameTime from its start value to 0 over that many seconds with linear easing, so
        // it drops by one per second of unpaused play.
        _TimeTweener = DOTween.To(() => gameTime, x =>
        {
            gameTime = x;
        }, 0, gameTime).SetEase(Ease.Linear).SetAutoKill().OnUpdate(() =>
        {
            if (_battleView != null)
            {
                // Adds the difference between the rounded tween value and the stored time, so the
                // stored integer follows the tween. At 59.3 the target is (int)60.2 = 60 and
                // nothing changes. At 58.95 the target is (int)59.85 = 59 and one second is taken
                // off.
                SingletonMono<GameManager>.Instance.RoomManager.BattleManager.AddGameTime((int)(gameTime + 0.9f) - SingletonMono<GameManager>.Instance.RoomManager.BattleManager.GameTime);
                // The slider uses the float value so it moves smoothly, while the label shows the
                // stepped integer.
                _battleView.RefreshTimeSlider(gameTime / SingletonMono<GameManager>.Instance.RoomManager.BattleManager.AllGameTime);
                _battleView.RefreshTime(SingletonMono<GameManager>.Instance.RoomManager.BattleManager.GameTime);
            }
        });
    }
    /// <summary>
    /// 停止时间
    /// </summary>
    void StopTime()
    {
        if (_TimeTweener != null)
        {
            _TimeTweener.Kill();
        }
        // Whenever the countdown stops, the selected-player state is also cleared through
        // GameManager.
        SingletonMono<GameManager>.Instance.InvokeOnSelectPlayer(false);
    }
    /// <summary>
    /// 游戏结束
    /// </summary>
    public void BattleEnd()
    {
        StopTime();
    }
    /// <summary>
    /// 游戏暂停
    /// </summary>
    /// <param name="isPause"></param>
    public void OnGamePause(bool isPause)
    {
        // Pausing only freezes the tween, so the stored game time stops changing. If no tween
        // exists yet, the flag is still recorded.
        m_IsGamePause = isPause;
        if (isPause)
        {
            if (_TimeTweener != null)
            {
                _TimeTweener.Pause();
            }
        }
        else
        {
            if (_TimeTweener != null)
            {
                _TimeTweener.Play();
            }
        }
    }
    #region 使用道具
    /// <summary>
    /// 战斗内使用道具
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="user"></param>
    /// <param name="target"></param>
    private void BattleManagerOnActionOnUseGameItem(int itemId, int user, int target)
    {
        // Item ids double as GameItemType values, so the same id selects both the enum case and
        // the item data row.
        GameItemType gameItemType = (GameItemType)itemId;
        ItemDataItem dataItem = DataModuleManger.GetDataModule<ItemDataModule>().GetData(itemId);
        // Effects apply only when the local player is the target. The mask time display below runs
        // for any target.
        if (target == SingletonMono<GameManager>.Instance.PlayerInfo.ID)
        {
            switch (gameItemType)
            {
                case GameItemType.ItemMask:
                    // Shows the mask now, and YieldCloseGameItemMask hides it after ItemSP
                    // seconds.
                    _battleView.ShowGameItemMask(true, 0);
                    // The mask closes after its time whether or not the item cost succeeds.
                    SingletonMono<GameManager>.Instance.PlayerInfo.CostRes(itemId, 1);
                    //启动协程 创建超时事件
                    YieldCloseGameItemMask(dataItem.DataTemp.ItemSP);
                    break;
                case GameItemType.ItemTip:
                    {
                        UseTipItem();
                    }
                    break;
                // 增加时间 
                case GameItemType.ItemAddTime:
                    {
                        // The time item is paid from the Clock resource and the extra seconds come
                        // from ItemSP. Nothing is added if the cost fails.
                        if (SingletonMono<GameManager>.Instance.PlayerInfo.CostRes((int)ItemType.Clock, 1))
                        {
                            if (SingletonMono<GameManager>.Instance.RoomManager.BattleType == BattleType.PVE)
                            {
                                SDKManager.LogEvent("Item_Clock_Num", SingletonMono<GameManager>.Instance.RoomManager.ChapterGameId.ToString());
                            }
                            else
                            {
                                // PVP events are tagged with the current level id after a "pvp_"
                                // prefix, while PVE events use the chapter game id.
                                SDKManager.LogEvent("Item_Clock_Num", "pvp_" + SingletonMono<GameManager>.Instance.RoomManager.BattleManager.LevelManager.CurLevelDataItem.DataTemp.ID.ToString());
                            }
                            BattleTimeChange(dataItem.DataTemp.ItemSP);
                        }
                    }
                    break;
            }
        }
        if (gameItemType == GameItemType.ItemMask)
        {
            _battleView.ShowPlayerMaskTime(target, dataItem.DataTemp.ItemSP);
        }
    }
    /// <summary>
    /// 打开对手遮盖 根据时间关闭
    /// </summary>
    /// <param name="time"></param>
    private async void YieldCloseGameItemMask(int time)
    {
        // Converts seconds to milliseconds, so an ItemSP of 5 waits 5000 ms. The delay runs on
        // wall-clock time, so pausing the battle does not extend it.
        await Task.Delay(time * 1000);
        _battleView.ShowGameItemMask(false, 0);
    }
    private void UseTipItem()
    {
        if (SingletonMono<GameManager>.Instance.RoomManager.GameType == GameType.FindLevel)
        {
            UIFindMarkItem[] markPair = SingletonMono<GameManager>.Instance.RoomManager.BattleManager.LevelManager.CurLevelItem.GetNotFindMarkItem();
            // Null means no unfound marks are left, and the method returns before any Tip is
            // spent.
            if (markPair == null)
            {
                return;
            }
            if (_battleView != null)
            {
                // The Tip cost is charged only when a view exists to show the effect. The
                // find-level effect gets no target transform, while the search-level branch passes
                // the element to highlight. Other game types do nothing.
                if (SingletonMono<GameManager>.Instance.PlayerInfo.CostRes((int)ItemType.Tip, 1))
                {
                    if (SingletonMono<GameManager>.Instance.RoomManager.BattleType == BattleType.PVE)
                    {
                        SDKManager.LogEvent("Item_Prompt_Num", SingletonMono<GameManager>.Instance.RoomManager.ChapterGameId.ToString());
                    }
                    else
                    {
                        SDKManager.LogEvent("Item_Prompt_Num", "pvp_" + SingletonMono<GameManager>.Instance.RoomManager.BattleManager.LevelManager.CurLevelDataItem.DataTemp.ID.ToString());
                    }
                    _battleView.ShowTipEffect(null);
                    return;
                }
            }
        }
        else if (SingletonMono<GameManager>.Instance.RoomManager.GameType == GameType.SearchLevel)
        {
            SearchElement searchElement = SingletonMono<GameManager>.Instance.RoomManager.BattleManager.SearchLevelManager.CurLevel.GetNotSearchElement;
            if (searchElement == null) 
                return;
            if (_battleView != null)
            {
                if (SingletonMono<GameManager>.Instance.PlayerInfo.CostRes((int)ItemType.Tip, 1))
                {
                    _battleView.ShowTipEffect(searchElement.RectTransform);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Seconds left on the penalty mask, counted down by YieldClose and read by the view when it
    /// refreshes.
    /// </summary>
    public int PenaltyTime { get; private set; }
    /// <summary>
    /// 打开或关闭惩罚遮罩
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowPenaltyMask(bool isShow)
    {
        _battleView.ShowPenalty(isShow);
        if (isShow)
        {
            // Each further penalty adds ten seconds: a PenaltyNum of 1 gives 5, 2 gives 15 and 3
            // gives 25.
            PenaltyTime = 5 + 10 * (SingletonMono<GameManager>.Instance.RoomManager.BattleManager.PenaltyNum - 1);
            yieldClose = TaskManager.CreateTask(YieldClose());
        }
        else
        {
            // Closing stops a running countdown so it cannot call ShowPenaltyMask(false) again
            // later.
            if (yieldClose != null && yieldClose.IsRuning)
            {
                yieldClose.Stop();
                yieldClose = null;
            }
        }
    }
    TaskManager.TaskState yieldClose;

    System.Collections.IEnumerator YieldClose()
    {
        while (PenaltyTime > 0)
        {
            yield return GameConfig.WaitForSecondsByOne;
            PenaltyTime--;
            _battleView.RefreshPenaltyTime();
        }
        // Cleared before closing so the close path does not try to stop the coroutine that is
        // calling it.
        yieldClose = null;
        ShowPenaltyMask(false);
    }
    private void InstanceOnActionOnBattleEnd()
    {
        // When the battle ends, the penalty mask closes and its countdown stops.
        ShowPenaltyMask(false);
    }
    /// <summary>
    /// PVE结算惩罚时间
    /// </summary>
    public void ShowPenaltyPVE()
    {
        //扣除30秒
        BattleTimeChange(-30);
    }
    #endregion
    /// <summary>
    /// A value of -1 means no tip is showing, and SetBattleType resets it to -1 for each new
    /// battle.
    /// </summary>
    public int TipGroupIndex { get; set; } = -1;
    /// <summary>
    /// Returns null when no view has been set, so callers must handle a missing view.
    /// </summary>
    public UIBottomSearchBase GetBottomSearch(int groupIndex)
    {
        if (_battleView != null)
        {
            return _battleView.GetBottomSearch(groupIndex);
        }
        return null;
    }

    public UIBottomMarkItem GetBottomMarkItem(int groupIndex)
    {
        if (_battleView != null)
        {
            return _battleView.GetBottomMarkItem(groupIndex);
        }
        return null;
    }
}
