/*
 * Drives the in-battle HUD for find-level and search-level games, in both PVP and PVE. InitView
 * binds the child widgets and hands this view and the level root to the BattleController. It also
 * records each player slot's authored position as the place for ranks 1 to 4. Open, Refresh and
 * the event handlers then show or hide groups according to the room's game type and battle type.
 * Events subscribed in OnActive are removed in OnDisActive, and the one subscribed in Open is
 * removed in Close. A tip flies a particle effect along a curved path to its target, first
 * dragging the level until the target stays on camera.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIBattleView : UIBase
{
    [UIItem("lblLevelIndex")] private Text lblLevelIndex;
    [UIItem("btnSetting")] private Button btnSetting;
    [UIItem("GroupPlayer")] private Transform groupPlayer;
    /// <summary>
    /// Four fixed player slots, found by path in InitView; slot i is the child named
    /// UIPlayerItem{i+1}.
    /// </summary>
    private UIPlayerItem[] playerItemArray = new UIPlayerItem[4];
    [UIItem("GroupChapter")] private Transform groupChapter;
    [UIItem("picChapterIcon")] private Image picChapterIcon;
    [UIItem("lblChapterName")] private Text lblChapterName;
    [UIItem("lblBattleTime")] private Text lblBattleTime;
    [UIItem("picSliderBattleTimeValue")] private Image picSliderBattleTimeValue;
    [UIItem("GroupMaker")] private Transform groupMaker;
    [UIItem("LevelRoot")] private Transform levelRoot;
    [UIItem("GroupItemMask")] private Transform groupItemMask;
    [UIItem("btnProp")] private Button btnProp;
    [UIItem("lblPropNum")] private Text lblPropNum;
    [UIItem("GroupUseItemMask")] private Transform groupUseItemMask;
    [UIItem("picUseItemMask")] private Button picUseItemMask;
    [UIItem("GroupInfo")] private Transform groupInfo;
    [UIItem("picFindTimeIcon")] private Image picFindTimeIcon;

    private BattleController _battleController;

    [UIItem("GroupPenaltyMask")] private Transform groupPenaltyMask;
    [UIItem("lblPenaltyTime")] private Text lblPenaltyTime;

    [UIItem("GroupPenaltyPveMask")] private Transform groupPenaltyPveMask;
    [UIItem("lblReduceTime")] private Text lblReduceTime;

    [UIItem("GroupSearch")] private Transform groupSearch;
    [UIItem("GroupSearchBtm")] private Transform groupSearchBtm;
    [UIItem("lblSearchTIme")] private Text lblSearchTIme;
    /// <summary>
    /// Five image slots and six text slots for the search bottom bar; a level's search array must
    /// not be longer than the matching array.
    /// </summary>
    private UIBottomSearchItem[] bottomSearchItemArray = new UIBottomSearchItem[5];
    [UIItem("GroupSearchItem")] private Transform groupSearchItem;
    private UIBottomSearchText[] bottomSearchTextArray = new UIBottomSearchText[6];
    [UIItem("GroupSearchText")] private Transform groupSearchText;
    [UIItem("Tishi_Trail")] private Transform tipEffectSearch;
    [UIItem("Zhaodao_Trail")] private Transform tipEffectFind;
    /// <summary>
    /// Particle systems under the tip effect for the current game type, fetched again on each
    /// ClearTrailRenderPoint call.
    /// </summary>
    private ParticleSystem[] trailRenderers;
    /// <summary>
    /// Helper object created in InitView and used only as a pivot to work out the curved middle
    /// point of the tip effect's path.
    /// </summary>
    private GameObject tipEffectTemp;
    [UIItem("GroupMask")] private Transform groupMask;
    [UIItem("picSearchTimeIcon")] private Image picSearchTimeIcon;
    [UIItem("lblFoundText")] private Text lblFoundText;
    /// <summary>
    /// State for YieldMove: seconds the target has stayed on camera, and whether it was on camera
    /// the frame before.
    /// </summary>
    private float visibleTime;
    private bool isVisible = false;
    /// <summary>
    /// Maps rank to slot position; it is filled in InitView from the slots' layout before Sort
    /// moves any of them.
    /// </summary>
    private Dictionary<int, Vector2> dicRankPos = new Dictionary<int, Vector2>();
    /// <summary>
    /// Pool of bottom mark items; RefreshBottomMark only grows it and hides the extras, it never
    /// removes items.
    /// </summary>
    private List<UIBottomMarkItem> listBottomMarkitem = new List<UIBottomMarkItem>();

    /// <summary>
    /// Item the prop button spends; Open sets it to the tip item for both battle types.
    /// </summary>
    private GameItemType itemType = GameItemType.ItemAddTime;
    [UIItem("picShanBg")] private Image picShanBg;

    /// <summary>
    /// Looping rotation tween on the prop button, null while it is not playing; PlayPropAnimation
    /// checks it to avoid stacking a second tween.
    /// </summary>
    private Tweener propAnimation;
    

    protected override void InitView()
    {
        base.InitView();
        // The controller gets this view and the level root before any widget setup, so it can call
        // back into the view.
        this._battleController = GameManager.Instance.ControllerManager.GetController<BattleController>();
        this._battleController.SetBattleView(this);
        this._battleController.SetLevelRoot(this.levelRoot);
        for (int index = 0; index < playerItemArray.Length; index++)
        {
            playerItemArray[index] = GameTool.FindObj<UIPlayerItem>(transform,
                $"Top/GroupPlayer/UIPlayerItem{index + 1}");
            // Slot index 0 becomes rank 1, so ranks 1 to 4 map to the four authored positions of
            // UIPlayerItem1 to UIPlayerItem4.
            this.dicRankPos[index + 1] = playerItemArray[index].transform.localPosition;
        }

        for (int index = 0; index < this.bottomSearchItemArray.Length; index++)
        {
            this.bottomSearchItemArray[index] =
                GameTool.FindObj<UIBottomSearchItem>(this.groupSearchItem, $"UIBottomSearchItem{index + 1}");
        }

        for (int index = 0; index < this.bottomSearchTextArray.Length; index++)
        {
            this.bottomSearchTextArray[index] =
                GameTool.FindObj<UIBottomSearchText>(this.groupSearchText, $"UIBottomSearchText{index + 1}");
        }

        // Created at scene root; SearchTipEffectFly parents it under this view before each use.
        this.tipEffectTemp = new GameObject("TipEffectTemp");

        GameTool.SetBtnFunc(this.btnSetting, OnBtnSettingClick);
        GameTool.SetBtnFunc(this.btnProp, OnBtnPropClick);
        GameTool.SetBtnFunc(this.picUseItemMask, OnBtnCancelSelectPlayer);
    }

    protected override void OnActive()
    {
        base.OnActive();
        // Every handler added here must have a matching removal in OnDisActive, or reactivating
        // the view would run it twice per event.
        EventManager.ActionOnActorBattleRankChange += this.RoomManagerOnActionOnActorBattleRankChange;
        EventManager.ActionOnSearchElement += this.RoomManagerOnActionOnSearchElement;
        EventManager.ActionOnResNumChanged += this.PlayerInfoOnActionOnResNumChanged;
        EventManager.ActionOnSelectPlayer += InstanceOnActionOnSelectPlayer;
        EventManager.ActionOnSelectPlayerResult += InstanceOnActionOnSelectPlayerResult;
    }

    protected override void OnDisActive()
    {
        EventManager.ActionOnActorBattleRankChange -= this.RoomManagerOnActionOnActorBattleRankChange;
        EventManager.ActionOnSearchElement -= RoomManagerOnActionOnSearchElement;
        EventManager.ActionOnResNumChanged -= PlayerInfoOnActionOnResNumChanged;
        EventManager.ActionOnSelectPlayer -= InstanceOnActionOnSelectPlayer;
        EventManager.ActionOnSelectPlayerResult -= InstanceOnActionOnSelectPlayerResult;
        base.OnDisActive();
    }

    private void PlayerInfoOnActionOnResNumChanged(int itemId, int num)
    {
        // Only the tip item updates the prop counter. Other resource changes are ignored here.
        if (itemId == (int)GameItemType.ItemTip)
        {
            this.lblPropNum.text = num.ToString();
        }
    }

    private void RoomManagerOnActionOnActorBattleRankChange()
    {
        // Rank reordering applies only to PVP, the one battle type whose player slots are shown.
        if (GameManager.Instance.RoomManager.BattleType == BattleType.PVP)
        {
            this.Sort();
        }
    }

    /// <summary>
    /// Tweens each visible slot over 0.3 seconds to the stored position for its actor's current
    /// rank, e.g. an actor ranked 2 moves to where UIPlayerItem2 started. The rank must be a key
    /// from 1 to 4, or the dictionary lookup throws.
    /// </summary>
    private void Sort()
    {
        for (int index = 0; index < this.playerItemArray.Length; index++)
        {
            if (this.playerItemArray[index].gameObject.activeSelf)
            {
                this.playerItemArray[index].transform.DOLocalMove(this.dicRankPos[this.playerItemArray[index].ActorBattleData.Rank], 0.3f);
                this.playerItemArray[index].RefreshRank();
            }
        }
    }

    private void RoomManagerOnActionOnSearchElement(int actorId, int groupIndex)
    {
        // Only the local player's progress is shown, as found count over the level's search count,
        // e.g. 3/6.
        if (actorId == GameManager.Instance.PlayerInfo.ID)
        {
            this.lblFoundText.text =
                $"{GameManager.Instance.RoomManager.GetSelfActorData.FindCount}/{GameManager.Instance.RoomManager.BattleManager.SearchLevelManager.CurLevel.SearchCount}";
        }
    }

    protected override async void Open(params object[] values)
    {
        base.Open(values);
        // The player group stays hidden until Refresh decides which groups the game type and
        // battle type need.
        this.groupPlayer.gameObject.SetActive(false);
        _battleController.ViewOpen();
        this.ShowGameItemMask(false);
        // Subscribed per open rather than per activation; Close removes it.
        EventManager.ActionOnCurLevelItemChange += ActionOnCurFindItemChange;
        if (GameManager.Instance.RoomManager.BattleType == BattleType.PVE)
        {
            this.lblLevelIndex.gameObject.SetActive(false);
            this.itemType = GameItemType.ItemTip;
        }
        else
        {
            this.lblLevelIndex.gameObject.SetActive(true);
            this.itemType = GameItemType.ItemTip;
        }
        // The counter starts from the player's stored count of the chosen item.
        this.lblPropNum.text = GameManager.Instance.PlayerInfo.GetResNum((int)this.itemType).ToString();
        // Resets the timer to its normal colours, in case a previous battle left the warning on.
        ShowTimeShan(false);
    }

    public void Refresh(BattleType battleType)
    {
        // For a search level it shows the search groups. For a find level it shows the info group,
        // plus the player group in PVP or the chapter group in PVE.
        this.groupSearch.gameObject.SetActive(GameManager.Instance.RoomManager.GameType == GameType.SearchLevel);
        this.groupPlayer.gameObject.SetActive(GameManager.Instance.RoomManager.GameType == GameType.FindLevel &&
                                              battleType == BattleType.PVP);
        this.groupChapter.gameObject.SetActive(GameManager.Instance.RoomManager.GameType == GameType.FindLevel &&
                                               battleType == BattleType.PVE);
        this.groupInfo.gameObject.SetActive(GameManager.Instance.RoomManager.GameType == GameType.FindLevel);
        this.groupSearchBtm.gameObject.SetActive(GameManager.Instance.RoomManager.GameType == GameType.SearchLevel);
        if (GameManager.Instance.RoomManager.GameType == GameType.SearchLevel)
        {
            this.RefreshSearchGame();
            // Fills the found counter at once; the group index 0 passed here is ignored by the
            // handler.
            RoomManagerOnActionOnSearchElement(GameManager.Instance.PlayerInfo.ID, 0);
        }
        else
        {
            switch (battleType)
            {
                case BattleType.PVE:
                    this.RefreshChapter();
                    break;
                case BattleType.PVP:
                    this.RefreshPlayer();
                    break;
            }
        }
    }

    /// <summary>
    /// Activates one slot per actor and fills the slots in dictionary enumeration order. Sort then
    /// moves each slot to its rank's position, so slot order does not need to match ranking. More
    /// than four actors would index past the array.
    /// </summary>
    private void RefreshPlayer()
    {
        for (int index = 0; index < playerItemArray.Length; index++)
        {
            playerItemArray[index]
                .SetActive(index < GameManager.Instance.RoomManager.DicActorBattleData.Count);
        }

        var slotIndex = 0;
        foreach (var item in GameManager.Instance.RoomManager.DicActorBattleData)
        {
            playerItemArray[slotIndex].RefreshPlayer(item.Value);
            slotIndex++;
        }

        this.Sort();
    }

    /// <summary>
    /// Returns the first slot bound to an actor with this ID, or null; slots never filled have null
    /// ActorBattleData and are skipped.
    /// </summary>
    private UIPlayerItem GetPlayerItem(int actorId)
    {
        for (int i = 0; i < this.playerItemArray.Length; i++)
        {
            if (this.playerItemArray[i].ActorBattleData != null && this.playerItemArray[i].ActorBattleData.ActorInfo.ID == actorId)
            {
                return this.playerItemArray[i];
            }
        }

        return null;
    }

    private void RefreshChapter()
    {
        // The chapter name comes from the controller's current chapter data.
        this.lblChapterName.text = this._battleController.ChaptersDataItem.DataTemp.ChapterName;
    }

    private void RefreshSearchGame()
    {
        // Exactly one of the two bars is shown when the search type is Image or Text.
        this.groupSearchItem.gameObject.SetActive(
            GameManager.Instance.RoomManager.BattleManager.SearchLevelManager.SearchType == SearchType.Image);
        this.groupSearchText.gameObject.SetActive(
            GameManager.Instance.RoomManager.BattleManager.SearchLevelManager.SearchType == SearchType.Text);
        int[] searchArray = GameManager.Instance.RoomManager.BattleManager.SearchLevelManager.CurLevel.GetCurSearchArrray;
        if (GameManager.Instance.RoomManager.BattleManager.SearchLevelManager.SearchType ==
            SearchType.Image)
        {
            // All image slots are hidden first so that slots left over from a longer previous
            // level do not stay visible. The text branch does the same.
            for (int index = 0; index < this.bottomSearchItemArray.Length; index++)
            {
                this.bottomSearchItemArray[index].gameObject.SetActive(false);
            }

            for (int index = 0; index < searchArray.Length; index++)
            {
                this.bottomSearchItemArray[index].gameObject.SetActive(true);
                // Scale is reset to one before binding, so a slot that was scaled earlier shows at
                // full size.
                this.bottomSearchItemArray[index].transform.localScale = Vector3.one;
                this.bottomSearchItemArray[index].RefreshItem(searchArray[index]);
            }
        }
        else if (GameManager.Instance.RoomManager.BattleManager.SearchLevelManager.SearchType == SearchType.Text)
        {
            for (int index = 0; index < this.bottomSearchTextArray.Length; index++)
            {
                this.bottomSearchTextArray[index].gameObject.SetActive(false);
            }

            for (int index = 0; index < searchArray.Length; index++)
            {
                this.bottomSearchTextArray[index].gameObject.SetActive(true);
                this.bottomSearchTextArray[index].transform.localScale = Vector3.one;
                this.bottomSearchTextArray[index].RefreshItem(searchArray[index]);
            }
        }
    }

    /// <summary>
    /// Finds the bottom slot bound to an element group for the current search type. It returns null
    /// if no slot matches or the type is neither Image nor Text.
    /// </summary>
    public UIBottomSearchBase GetBottomSearch(int groupIndex)
    {
        UIBottomSearchBase bottomSearch = null;
        SearchType searchType =
            GameManager.Instance.RoomManager.BattleManager.SearchLevelManager.SearchType;
        switch (searchType)
        {
            case SearchType.Image:
            {
                for (int index = 0; index < this.bottomSearchItemArray.Length; index++)
                {
                    if (this.bottomSearchItemArray[index].SearchElementGroupIndex == groupIndex)
                    {
                        bottomSearch = this.bottomSearchItemArray[index];
                        break;
                    }
                }
            }
                break;
            case SearchType.Text:
            {
                for (int index = 0; index < this.bottomSearchTextArray.Length; index++)
                {
                    // Text search also stops at the first match: slots past the level's count may
                    // still hold an earlier level's group index.
                    if (this.bottomSearchTextArray[index].SearchElementGroupIndex == groupIndex)
                    {
                        bottomSearch = this.bottomSearchTextArray[index];
                        break;
                    }
                }
            }
                break;
        }

        return bottomSearch;
    }

    /// <summary>
    /// Returns the first pooled mark item whose Index equals groupIndex, or null; hidden items are
    /// searched too.
    /// </summary>
    public UIBottomMarkItem GetBottomMarkItem(int groupIndex)
    {
        for (int i = 0; i < this.listBottomMarkitem.Count; i++)
        {
            if (this.listBottomMarkitem[i].Index == groupIndex)
            {
                return this.listBottomMarkitem[i];
            }
        }

        return null;
    }

    public void RefreshTime(int time)
    {
        // Find levels use the battle label; any other game type writes to the search label.
        if (GameManager.Instance.RoomManager.GameType == GameType.FindLevel)
        {
            this.lblBattleTime.text = GameTool.TimeToString(time);
        }
        else
        {
            this.lblSearchTIme.text = GameTool.TimeToString(time);
        }
    }

    public void RefreshTimeSlider(float slider)
    {
        if (GameManager.Instance.RoomManager.GameType == GameType.FindLevel)
        {
            // The value is an Image fill amount, where 0 is empty and 1 is full; search levels
            // have no slider to update.
            this.picSliderBattleTimeValue.fillAmount = slider;
        }
    }

    /// <summary>
    /// Makes the mark bar show exactly FindTotal items, numbered from 1. Extra pooled items are
    /// hidden, and missing ones are instantiated under groupMaker and added to the pool. E.g. with
    /// a pool of 5 and FindTotal 3, items 4 and 5 are hidden and 1 to 3 renumbered; a later
    /// FindTotal of 7 reuses the 5 and adds 2.
    /// </summary>
    public async void RefreshBottomMark()
    {
        // Loaded before the loops, so a second call cannot run them while this one waits.
        UIBottomMarkItem markPrefab = await ResourcesManager.Load<UIBottomMarkItem>("UIBottomMarkItem", "Prefab/UI/Item/");
        for (int i = 0; i < this.listBottomMarkitem.Count; i++)
        {
            this.listBottomMarkitem[i].gameObject.SetActive(i <
                                                            GameManager.Instance.RoomManager.BattleManager
                                                                .LevelManager
                                                                .CurLevelItem.FindTotal);
        }

        for (int i = 0;
             i < GameManager.Instance.RoomManager.BattleManager.LevelManager.CurLevelItem.FindTotal;
             i++)
        {
            if (i >= this.listBottomMarkitem.Count)
            {
                UIBottomMarkItem bottomMarkItem = ResourcesManager.Instantiate<UIBottomMarkItem>(markPrefab, this.groupMaker);
                GameTool.InitTrans(bottomMarkItem.transform);
                // Numbering is 1-based: slot i shows i + 1.
                bottomMarkItem.RefreshItem(i + 1);
                this.listBottomMarkitem.Add(bottomMarkItem);
            }
            else
            {
                this.listBottomMarkitem[i].RefreshItem(i + 1);
            }
        }
    }

    public void ShowGameItemMask(bool isShow, int actorId = 0)
    {
        this.groupItemMask.gameObject.SetActive(isShow);
    }

    public void ShowPlayerMaskTime(int actorId, int time)
    {
        // GetPlayerItem returns null for an actor not shown in a slot, so the actor must already
        // be bound to one.
        GetPlayerItem(actorId).ShowMask(time);
    }

    protected override void Close()
    {
        // The controller is told first, then the subscription added in Open is removed, before the
        // base close runs.
        _battleController.ViewClose();
        EventManager.ActionOnCurLevelItemChange -= this.ActionOnCurFindItemChange;
        base.Close();
    }

    private void ActionOnCurFindItemChange(int levelItemId)
    {
        this.RefreshBottomMark();
        // Shows the level number as CurLevelIndex plus one, e.g. index 0 shows 1.
        this.lblLevelIndex.text =
            $"第{GameManager.Instance.RoomManager.BattleManager.LevelManager.CurLevelIndex + 1}张图";
    }

    /// <summary>
    /// Acts on the current item type. The mask item opens player selection, and the choice comes
    /// back through InstanceOnActionOnSelectPlayerResult. The tip item spends one owned tip, or if
    /// none are owned tries to buy one and uses it only on a successful purchase. The add-time item
    /// is used directly.
    /// </summary>
    private void OnBtnPropClick()
    {
        switch (itemType)
        {
            case GameItemType.ItemMask:
                GameManager.Instance.InvokeOnSelectPlayer(true);
                break;
            case GameItemType.ItemTip:
            {
                // TipGroupIndex is -1 while no tip is pending. A find-level tip sets it when it
                // lands, so a second press is ignored until it is cleared.
                if (GameManager.Instance.ControllerManager.GetController<BattleController>().TipGroupIndex != -1)
                {
                    return;
                }

                if (GameManager.Instance.PlayerInfo.IsHaveRes((int)itemType, 1))
                {
                    GameManager.Instance.RoomManager.GetActorData(GameManager.Instance.PlayerInfo.ID)
                        .UseItem((int)itemType, GameManager.Instance.PlayerInfo.ID);
                }
                else
                {
                    ShopController shopController = GameManager.Instance.ControllerManager.GetController<ShopController>();
                    shopController.BuyItem(shopController.GetShopItemId(GameItemType.ItemTip, 1),
                        (isBuy) =>
                        {
                            if (isBuy)
                            {
                                GameManager.Instance.RoomManager.GetActorData(GameManager.Instance.PlayerInfo.ID)
                                    .UseItem((int)itemType, GameManager.Instance.PlayerInfo.ID);
                            }
                        });
                }

                break;
            }
            case GameItemType.ItemAddTime:
                GameManager.Instance.RoomManager.GetActorData(GameManager.Instance.PlayerInfo.ID)
                    .UseItem((int)itemType, GameManager.Instance.PlayerInfo.ID);
                break;
        }

        // Runs straight after the purchase request, so it may read the count before the purchase
        // callback fires; the resource-changed event also updates this label.
        this.lblPropNum.text = GameManager.Instance.PlayerInfo.GetResNum((int)this.itemType).ToString();
    }

    private void OnBtnSettingClick()
    {
        // Shows an ad for the pause trigger, then pauses the battle before opening the settings
        // view.
        SDKManager.ShowVideo(ADTrigger.ClickGamePause);
        GameManager.Instance.RoomManager.BattleManager.OnBattlePause(true);
        SingleBase<UIManager>.getInstance.Open<UISettingView>();
    }

    private void OnBtnCancelSelectPlayer()
    {
        GameManager.Instance.InvokeOnSelectPlayer(false);
    }

    private void InstanceOnActionOnSelectPlayer(bool isCanselect)
    {
        // The selection mask stays up only while a player can be chosen.
        this.groupUseItemMask.gameObject.SetActive(isCanselect);
    }

    private void InstanceOnActionOnSelectPlayerResult(bool isSelect, int actorID)
    {
        // On a choice, the local actor uses the current item on the chosen actor's ID; a cancelled
        // selection does nothing.
        if (isSelect)
        {
            GameManager.Instance.RoomManager.GetActorData(GameManager.Instance.PlayerInfo.ID)
                .UseItem((int)this.itemType, actorID);
        }
    }

    public void ShowPenalty(bool isShow)
    {
        // The countdown is read from the controller only when showing; RefreshPenaltyTime updates
        // it afterwards.
        this.groupPenaltyMask.gameObject.SetActive(isShow);
        if (isShow)
        {
            this.RefreshPenaltyTime();
        }
    }

    public void RefreshPenaltyTime()
    {
        this.lblPenaltyTime.text = GameTool.TimeToString(this._battleController.PenaltyTime);
    }

    public void ShowPenaltyPVE(bool isShow, int time)
    {
        this.groupPenaltyPveMask.gameObject.SetActive(isShow);
        // Shows the time as a negative amount, e.g. 5 becomes -5, and writes it even when hiding.
        this.lblReduceTime.text = $"-{time}";
    }

    /// <summary>
    /// Find levels ignore the passed target and use the second unfound mark item. If the target's
    /// corners test as visible on the main camera, the effect flies at once; otherwise a task runs
    /// YieldMove first. The group mask stays up during the tip, and a landing find-level tip hides
    /// it.
    /// </summary>
    public void ShowTipEffect(RectTransform target)
    {
        if (GameManager.Instance.RoomManager.GameType == GameType.FindLevel)
        {
            target = GameManager.Instance.RoomManager.BattleManager.LevelManager.CurLevelItem.GetNotFindMarkItem()[1]
                .GetComponent<RectTransform>();
        }


        Vector3[] corners = new Vector3[4];
        target.GetWorldCorners(corners);
        // This local shadows the field of the same name; only YieldMove reads and writes the
        // field.
        bool isVisible = GameTool.IsVisible(Camera.main, corners);
        this.ShowGroupMask(true);
        if (isVisible)
        {
            this.SearchTipEffectFly(target);
        }
        else
        {
            TaskManager.CreateTask(YieldMove(target), true);
        }
    }

    /// <summary>
    /// Runs once per frame and drags the current level until the target has stayed visible for at
    /// least 0.2 seconds, then starts the fly and ends. A frame off camera clears the visible flag,
    /// so the wait starts again. At 60 fps the first visible frame sets the timer to 0 and each
    /// later one adds about 0.0167, so the fly starts after roughly 14 visible frames.
    /// </summary>
    IEnumerator YieldMove(RectTransform target)
    {
        while (true)
        {
            yield return null;
            Vector3[] corners = new Vector3[4];
            target.GetWorldCorners(corners);
            bool isVisibleNow = GameTool.IsVisible(Camera.main, corners);
            if (isVisibleNow)
            {
                if (this.isVisible && this.visibleTime >= 0.2f)
                {
                    SearchTipEffectFly(target);
                    yield break;
                }
                else
                {
                    // isVisible here is the field: the coroutine has no local of that name.
                    if (!isVisible)
                    {
                        this.visibleTime = 0;
                        this.isVisible = true;
                    }
                    else
                    {
                        this.visibleTime += Time.deltaTime;
                    }

                    // The direction points from the target toward this view's position and is
                    // passed to the level's drag handler.
                    Vector2 direction = (this.transform.position - target.transform.position).normalized;
                    if (GameManager.Instance.RoomManager.GameType == GameType.FindLevel)
                    {
                        GameManager.Instance.RoomManager.BattleManager.LevelManager.CurLevelItem
                            .OnActionOnDrag(direction);
                    }
                    else if (GameManager.Instance.RoomManager.GameType == GameType.SearchLevel)
                    {
                        GameManager.Instance.RoomManager.BattleManager.SearchLevelManager.CurLevel
                            .OnActionOnDrag(direction);
                    }
                }
            }
            else
            {
                this.isVisible = false;
                Vector2 direction = (this.transform.position - target.transform.position).normalized;
                if (GameManager.Instance.RoomManager.GameType == GameType.FindLevel)
                {
                    GameManager.Instance.RoomManager.BattleManager.LevelManager.CurLevelItem
                        .OnActionOnDrag(direction);
                }
                else if (GameManager.Instance.RoomManager.GameType == GameType.SearchLevel)
                {
                    GameManager.Instance.RoomManager.BattleManager.SearchLevelManager.CurLevel
                        .OnActionOnDrag(direction);
                }
            }
        }
    }

    /// <summary>
    /// Find levels replace the target with the second unfound mark item; search levels keep the
    /// given target. The effect then follows a one-second Catmull-Rom path from its start to the
    /// target. A find-level tip marks both unfound items, hides the mask and records the group
    /// index; a search-level tip clicks the target's SearchElement.
    /// </summary>
    private void SearchTipEffectFly(RectTransform target)
    {
        Transform effect = null;
        UIFindMarkItem[] markItemArray = null;
        if (GameManager.Instance.RoomManager.GameType == GameType.FindLevel)
        {
            markItemArray = GameManager.Instance.RoomManager.BattleManager.LevelManager.CurLevelItem
                .GetNotFindMarkItem();
            target = markItemArray[1].GetComponent<RectTransform>();
            effect = this.tipEffectFind;
        }
        else if (GameManager.Instance.RoomManager.GameType == GameType.SearchLevel)
        {
            effect = this.tipEffectSearch;
        }

        // Trails are switched off and cleared before the effect is reset and shown. They are
        // switched on afterwards so no streak is drawn from the effect's last position.
        ClearTrailRenderPoint(false);

        Transform firstPoint = effect.transform;

        Vector3[] path = new Vector3[3];

        this.tipEffectTemp.transform.SetParent(transform);
        effect.localPosition = Vector3.zero;
        this.tipEffectTemp.transform.position = firstPoint.transform.position;

        effect.gameObject.SetActive(true);

        ClearTrailRenderPoint(true);

        path[0] = firstPoint.transform.position;
        path[2] = target.transform.position;
        // The middle point starts halfway between start and target and is then pushed sideways so
        // that the path bends.
        path[1] = (path[0] + path[2]) * 0.5f;

        this.tipEffectTemp.transform.position = path[1];
        this.tipEffectTemp.transform.Rotate(Vector3.right, 90);

        // Random.Range with int arguments returns 0 or 1, so the one-unit offset along the
        // helper's right axis goes to either side with even odds.
        if (Random.Range(0, 2) == 1)
        {
            path[1] = this.tipEffectTemp.transform.position + this.tipEffectTemp.transform.right * -1;
        }
        else
        {
            path[1] = this.tipEffectTemp.transform.position + this.tipEffectTemp.transform.right * 1;
        }


        effect.transform.DOPath(path, 1.0f, PathType.CatmullRom, PathMode.Full3D).OnComplete(
            () =>
            {
                effect.gameObject.SetActive(false);
                if (GameManager.Instance.RoomManager.GameType == GameType.FindLevel)
                {
                    markItemArray[0].ShowTip();
                    markItemArray[1].ShowTip();
                    this.ShowGroupMask(false);
                    GameManager.Instance.ControllerManager.GetController<BattleController>().TipGroupIndex = markItemArray[0].GroupIndex;
                }
                else if (GameManager.Instance.RoomManager.GameType == GameType.SearchLevel)
                {
                    target.GetComponent<SearchElement>().OnBtnClick();
                }
            });
    }

    /// <summary>
    /// Gets all particle systems under the effect for the current game type, inactive ones
    /// included, switches their emission on or off and clears their particles and those of their
    /// children. For any other game type it reuses the previous array.
    /// </summary>
    private void ClearTrailRenderPoint(bool isOpen)
    {
        if (GameManager.Instance.RoomManager.GameType == GameType.FindLevel)
        {
            this.trailRenderers = this.tipEffectFind.GetComponentsInChildren<ParticleSystem>(true);
        }
        else if (GameManager.Instance.RoomManager.GameType == GameType.SearchLevel)
        {
            this.trailRenderers = this.tipEffectSearch.GetComponentsInChildren<ParticleSystem>(true);
        }

        int length = this.trailRenderers.Length;
        if (length > 0)
        {
            for (int i = 0; i < length; i++)
            {
                ParticleSystem.EmissionModule emission = this.trailRenderers[i].emission;
                emission.enabled = isOpen;
                this.trailRenderers[i].Clear(true);
            }
        }
    }

    public void ShowGroupMask(bool isShow)
    {
        this.groupMask.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Starting swings the prop button from +20 to -20 degrees on Z every 0.5 seconds, back and
    /// forth without end; a start while already playing is ignored. Stopping resets the angle and
    /// kills the tween. Either way the timer warning follows the same flag.
    /// </summary>
    public void PlayPropAnimation(bool isPlay)
    {
        if (isPlay)
        {
            if (propAnimation == null)
            {
                btnProp.transform.localEulerAngles = new Vector3(0, 0, 20);
                this.propAnimation = btnProp.transform.DOLocalRotate(new Vector3(0, 0, -20), 0.5f)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetEase(Ease.Linear);
            }
        }
        else
        {
            btnProp.transform.localEulerAngles = Vector3.zero;
            if (propAnimation != null)
            {
                this.propAnimation.Kill();
                this.propAnimation = null;
            }
        }
        ShowTimeShan(isPlay);
    }

    private void ShowTimeShan(bool isShow)
    {
        // Colours change only when the state changes, judged by picShanBg's active flag. On turns
        // the timer icons, labels and slider red; off restores white, and the slider gets its own
        // colour from a hex string.
        if (isShow && !picShanBg.gameObject.activeSelf)
        {
            picShanBg.gameObject.SetActive(true);
            picFindTimeIcon.color = Color.red;
            picSearchTimeIcon.color = Color.red;
            lblSearchTIme.color = Color.red;
            lblBattleTime.color = Color.red;
            picSliderBattleTimeValue.color = Color.red;
        }
        else if (!isShow && picShanBg.gameObject.activeSelf)
        {
            picShanBg.gameObject.SetActive(false);
            picFindTimeIcon.color = Color.white;
            picSearchTimeIcon.color = Color.white;
            lblSearchTIme.color = Color.white;
            lblBattleTime.color = Color.white;
            picSliderBattleTimeValue.color = GameTool.HexToColor("FFFDC4FF");
        }
    }
}
