/*
 * Shows the revive prompt during a level: the found count, the energy count and one Clock item,
 * which is used if in stock or otherwise obtained by watching a rewarded video. Two panels share
 * the view. The info panel holds the item offer, and the tips panel holds the quit confirmation.
 * ShowTip swaps between them by playing one panel's close animation, then the other's open
 * animation, with a blocking mask up in between. Yes closes the view and then ends the game, No
 * returns to the info panel, and Use spends a Clock and closes. The label with a number of other
 * players is random, but it is cached per game type and level key, so reopening for the same level
 * repeats it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameBase;
using TMPro;
using DG.Tweening;
using Random = UnityEngine.Random;
public class UIResurrectionView : UIBase
{
    //提示道具不足
    [UIItem("lblPrompt")] private Text lblPrompt;
    [UIItem("picIcon")] private Image picIcon;
    [UIItem("lblNum")] private Text lblNum;
    [UIItem("btnUse")] private Button btnUse;
    [UIItem("btnBuy")] private Button btnBuy;
    [UIItem("btnQuit")] private Button btnQuit;
    [UIItem("btnYes")] private Button btnYes;
    [UIItem("btnNo")] private Button btnNo;
    [UIItem("lblPowerNum")] private Text lblPowerNum;
    [UIItem("lblFindCount")] private Text lblFindCount;
    [UIItem("picX1")] private Transform picX1;
    [UIItem("picX2")] private Transform picX2;
    [UIItem("lblExcitation")] private Text lblExcitation;

    public Vector3 pos1;
    public Vector3 pos2;
    [UIItem("PicEnergy")] private DOTweenAnimation energyTween;
    [UIItem("PicItem")] private DOTweenAnimation itemTween;
    [UIItem("GroupInfo")] private AnimationPlayTools infoAnimator;
    [UIItem("GroupTips")] private AnimationPlayTools tipsAnimator;
    [UIItem("GroupTarget")] private AnimationPlayTools targetAnimator;

    /// <summary>
    /// True when at least one Clock is in stock; it decides whether the use or buy button is shown.
    /// </summary>
    private bool isUse;

    protected override void InitView()
    {
        base.InitView();
        GameTool.SetBtnFunc(btnBuy, OnBtnBuyClick);
        GameTool.SetBtnFunc(btnUse, OnBtnUseClick);
        GameTool.SetBtnFunc(btnQuit, OnBtnQuitClick);
        GameTool.SetBtnFunc(btnYes, OnBtnYesClick);
        GameTool.SetBtnFunc(btnNo, OnBtnNoClick);
    }

    protected override void Open(params object[] values)
    {
        base.Open(values);
        RefreshInfo();
    }

    private void RefreshInfo()
    {
        // With init set, the info panel is shown at once with no close animation, and the two item
        // tweens are paused.
        ShowTip(false, true);
        if (GameManager.Instance.RoomManager.GameType == GameType.Chapter)
        {
            // Only the Chapter and SearchLevel game types set the found count; for any other type
            // the label keeps its old text.
            lblFindCount.text = $"{GameManager.Instance.RoomManager.GetSelfActorData.FindCount}/{GameManager.Instance.RoomManager.BattleManager.LevelManager.LevelFindTotal}";
        }
        else if (GameManager.Instance.RoomManager.GameType == GameType.SearchLevel)
        {
            lblFindCount.text = $"{GameManager.Instance.RoomManager.GetSelfActorData.FindCount}/{GameManager.Instance.RoomManager.BattleManager.SearchLevelManager.CurLevel.SearchCount}";
        }
        // Energy is shown over a fixed 5, for example "3/5".
        lblPowerNum.text = $"{GameManager.Instance.PlayerInfo.GetResNum((int) ItemType.Energy)}/{5}";
        int itemNum = GameManager.Instance.PlayerInfo.GetResNum((int)ItemType.Clock);
        ItemDataItem data = DataModuleManger.GetDataModule<ItemDataModule>().GetData((int)ItemType.Clock);
        isUse = itemNum > 0;
        if (isUse)
        {
            lblPrompt.text = "使用一个" + data.DataTemp.ItemName;
            lblNum.text = $"库存：{itemNum}";
        }
        else
        {
            lblPrompt.text = "购买一个" + data.DataTemp.ItemName;
            // In buy mode the label shows the amount the video grants, which is 1 here.
            lblNum.text = "1";
        }
        btnUse.gameObject.SetActive(isUse);
        btnBuy.gameObject.SetActive(!isUse);
        RefreshExcitation();
    }

    private void RefreshExcitation()
    {
        // Combines chapter and game ids into one key: chapter 3, game 7 gives 307.
        int levelKey = GameManager.Instance.RoomManager.ChapterID * 100 + GameManager.Instance.RoomManager.ChapterGameId;
        int actorNum = 0;
        // A new random count is drawn only when the stored entry for this game type belongs to a
        // different level key; otherwise the stored count is reused.
        if (GameConfig.LoseShowActorNum[GameManager.Instance.RoomManager.GameType].Key != levelKey)
        {
            actorNum = Random.Range(GameConfig.ShowActorNumRange[0], GameConfig.ShowActorNumRange[1]);
            GameConfig.LoseShowActorNum[GameManager.Instance.RoomManager.GameType] = new KeyValuePair<int, int>(levelKey, actorNum);
        }
        else
        {
            actorNum = GameConfig.LoseShowActorNum[GameManager.Instance.RoomManager.GameType].Value;
        }
        lblExcitation.text = $"有大约 {actorNum} 位侦探为这个案子付出了更多的时间。";
    }

    private void OnBtnBuyClick()
    {
        // The Clock is added only inside the video callback, and BuyCallBack(true) re-runs
        // RefreshInfo, which now finds one in stock and shows the use button.
        SDKManager.ShowVideo(ADTrigger.GetClock, () =>
        {
            GameManager.Instance.PlayerInfo.AddRes((int) ItemType.Clock, 1);
            BuyCallBack(true);
        });
    }

    private void BuyCallBack(bool isComplete)
    {
        if (isComplete)
        {
            RefreshInfo();
        }
    }

    private void OnBtnQuitClick()
    {
        ShowTip(true);
    }

    private void OnBtnUseClick()
    {
        // Spends the Clock for the player's ID, closes the view and plays the close animations of
        // the info and target groups.
        GameManager.Instance.RoomManager.GetSelfActorData.UseItem((int) ItemType.Clock, GameManager.Instance.PlayerInfo.ID);
        SingleBase<UIManager>.getInstance.Close<UIResurrectionView>();
        infoAnimator.OnPlayClose();
        targetAnimator.OnPlayClose();
    }

    private void OnBtnYesClick()
    {
        // EndGame(true) runs in the close callback, so the game ends only after the view has
        // closed.
        SingleBase<UIManager>.getInstance.Close<UIResurrectionView>(() =>
        {
            GameManager.Instance.EndGame(true);
        });
        tipsAnimator.OnPlayClose();
        targetAnimator.OnPlayClose();
    }

    private void OnBtnNoClick()
    {
        ShowTip(false);
    }

    /// <summary>
    /// isShow picks the tips panel (true) or the info panel (false). With init set, the switch is
    /// instant; without it, the switch waits for the current panel's close animation.
    /// </summary>
    private void ShowTip(bool isShow,bool init=false)
    {
        // The target group plays its open animation on every call, whichever panel is shown.
        targetAnimator.OnPlayOpen();
        if (isShow)
        {
            energyTween.DOPlay();
            itemTween.DOPlay();
            if (init)
            {
                infoAnimator.gameObject.SetActive(false);
                tipsAnimator.gameObject.SetActive(true);
                tipsAnimator.OnPlayOpen();
            }
            else
            {
                // The mask stays up for the whole close animation and is removed in its callback,
                // just before the tips panel opens.
                picCloseMask_.gameObject.SetActive(true);
                infoAnimator.OnPlayClose(() =>
                {
                    picCloseMask_.gameObject.SetActive(false);
                    infoAnimator.gameObject.SetActive(false);
                    tipsAnimator.gameObject.SetActive(true);
                    tipsAnimator.OnPlayOpen();
                });
            }
            
        }
        else
        {
            if (init)
            {
                tipsAnimator.gameObject.SetActive(false);
                infoAnimator.gameObject.SetActive(true);
                infoAnimator.OnPlayOpen();
            }
            else
            {
                picCloseMask_.gameObject.SetActive(true);
                tipsAnimator.OnPlayClose(() =>
                {
                    picCloseMask_.gameObject.SetActive(false);
                    tipsAnimator.gameObject.SetActive(false);
                    infoAnimator.gameObject.SetActive(true);
                    infoAnimator.OnPlayOpen();
                });
            }
           
            energyTween.DOPause();
            itemTween.DOPause();
        }
        // The X markers are visible only with the tips panel, and the quit button only with the
        // info panel.
        picX1.gameObject.SetActive(isShow);
        picX2.gameObject.SetActive(isShow);
        btnQuit.gameObject.SetActive(!isShow);
    }
}
