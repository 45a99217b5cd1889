/*
 * Shows the match-found screen: up to four player slots show each matched actor's name and icon,
 * with a background colour marking the local player, and a three-second countdown runs after the
 * open animation. Open fills the slots and resets the timer. OpenAnimationCallBack tells
 * MatchingManager to start the game and launches the countdown. Other players' icons appear after
 * a random delay behind a loading image, while the local player's icon loads at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMatchingResultView : UIBase
{
    private int timer;
    [UIItem("lblTime")] private Text lblTime;
    /// <summary>
    /// Four slots, resolved in InitView as PlayeItem1 to PlayeItem4. Slots beyond the actor count
    /// are hidden.
    /// </summary>
    PlayerItem[] PlayerItemArray = new PlayerItem[4];
    
    public Color selfColor;
    public Color otherColor;

    protected override void InitView()
    {
        base.InitView();
        for (int i = 0; i < PlayerItemArray.Length; i++)
        {
            PlayerItemArray[i] = new PlayerItem(GetChildElement<Transform>($"PlayeItem{i + 1}"));
            PlayerItemArray[i].lblName = GameTool.FindObj<Text>(PlayerItemArray[i].Transform, "lblName");
            PlayerItemArray[i].picIcon = GameTool.FindObj<Image>(PlayerItemArray[i].Transform, "picIconBg/picIcon");
        }
    }
    
    protected override void Open(params object[] values)
    {
        base.Open(values);
        RefreshPlayer();
        timer = 3;
        lblTime.text = timer.ToString();
    }

    protected override void OpenAnimationCallBack()
    {
        base.OpenAnimationCallBack();
        GameManager.Instance.MatchingManager.YieldStartGame();
        TaskManager.CreateTask(YieldTimer());
    }

    private void RefreshPlayer()
    {
        for (int i = 0; i < PlayerItemArray.Length; i++)
        {
            PlayerItemArray[i].SetActive(i < GameManager.Instance.MatchingManager.ListActorInfo.Count);
        }

        for (int i = 0; i < GameManager.Instance.MatchingManager.ListActorInfo.Count; i++)
        {
            // The colour is picked by comparing each actor's ID with the local player's ID.
            Color bgColor = GameManager.Instance.MatchingManager.ListActorInfo[i].ActorInfo.ID == GameManager.Instance.PlayerInfo.ID ? selfColor : otherColor;
            PlayerItemArray[i].RefreshPlayer(GameManager.Instance.MatchingManager.ListActorInfo[i], bgColor);
        }
    }

    IEnumerator YieldTimer()
    {
        RefreshTime();
        // Trace with timer 3: 3 shows at once, then each second the current value shows before the
        // decrement, giving 3, 2, 1, 0 after one to four seconds. The loop ends when timer reaches
        // -1, so 3 stays on screen for two seconds.
        while (timer>=0)
        {
            yield return GameConfig.WaitForSecondsByOne;
            RefreshTime();
            timer--;
        }
    }
    private void RefreshTime()
    {
        lblTime.text = timer.ToString();
    }

    /// <summary>
    /// Wraps one player slot and resolves its child components by path in the constructor.
    /// </summary>
    class PlayerItem
    {
        public Transform Transform;
        public Image picIcon;
        public Text lblName;
        public Image picBg;
        public Transform picLoading;
        public PlayerItem(Transform transform)
        {
            Transform = transform;
            picBg = GameTool.FindObj<Image>(transform, "picBg");
            lblName= GameTool.FindObj<Text>(transform, "lblName");
            picIcon = GameTool.FindObj<Image>(transform, "picIconBg/picIcon");
            picLoading = GameTool.FindObj<Transform>(transform, "picIconBg/picLoading");
        }

        /// <summary>
        /// Stored so that YieldShowIcon, after its delay, loads the icon from the latest
        /// RefreshPlayer call.
        /// </summary>
        private string iconName;
        public async void RefreshPlayer(ActorBattleData actorBattleData, Color bgColor)
        {
            iconName = actorBattleData.ActorInfo.Icon;
            if (actorBattleData.ActorInfo.ID == GameManager.Instance.PlayerInfo.ID)
            {
                picLoading.gameObject.SetActive(false);
                picIcon.gameObject.SetActive(true);
                picIcon.sprite = await ResourcesManager.GetSprite(actorBattleData.ActorInfo.Icon,"PlayerIcon/",".png");
            }
            else
            {
                picLoading.gameObject.SetActive(true);
                picIcon.gameObject.SetActive(false);
                YieldShowIcon();
            }

            lblName.text = actorBattleData.ActorInfo.Name;
            picBg.color = bgColor;
        }

        public void SetActive(bool active)
        {
            Transform.gameObject.SetActive(active);
        }

        async void YieldShowIcon()
        {
     
            // The integer Random.Range excludes its maximum, so the delay is 500 to 1999 ms.
            await System.Threading.Tasks.Task.Delay(UnityEngine.Random.Range(500, 2000));
            picLoading.gameObject.SetActive(false);
            picIcon.gameObject.SetActive(true);
            picIcon.sprite = await ResourcesManager.GetSprite(iconName,"PlayerIcon/",".png");
        }
    }
}
