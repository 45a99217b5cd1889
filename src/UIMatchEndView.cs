/*
 * Shows the result screen after a PVP match. Open reports a win or a loss, shows the win effect
 * only on a win, and RefreshInfo fills in the head, the per-round scores and their total from
 * RoomManager. Both buttons close the view through UIManager with an action that plays the curtain
 * cut scene and releases the battle; Continue also returns to the PVP tab and starts matching
 * again. UIMatchEndViewLose reuses the layout, but its close button returns directly to the PVP
 * tab without the cut scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public  class UIMatchEndView : UIBase
{
    [UIItem("picHead")] private Image picHead;
    [UIItem("lblAllScore")] private Text lblAllScore;
    [UIItem("btnContinue")] private Button btnContinue;
    [UIItem("btnClose")] private Button btnClose;
    [UIItem("lblName")] private Text lblName;
    [UIItem("GroipEffect")] private Transform GroipEffect;
    /// <summary>
    /// Two round slots, filled in InitView from GroupRound1/2 and lblRound1Score/2Score.
    /// </summary>
    private Text[] roundScoreArray = new Text[2];
    private Transform[] roundArray = new Transform[2];
    protected override void InitView()
    {
        base.InitView();
        GameTool.SetBtnFunc(btnContinue, OnBtnContinueClick);
        GameTool.SetBtnFunc(btnClose, OnBtnCloseClick);
        roundArray[0] = GetChildElement<Transform>("GroupRound1");
        roundArray[1] = GetChildElement<Transform>("GroupRound2");
        roundScoreArray[0] = GetChildElement<Text>("lblRound1Score");
        roundScoreArray[1] = GetChildElement<Text>("lblRound2Score");
        // The effect is hidden here and again in Close, so it appears only on the win path in
        // Open.
        GroipEffect.gameObject.SetActive(false);
    }
    
    protected override void Open(params object[] values)
    {
        base.Open(values);
        SDKManager.ShowVideo(ADTrigger.EnterMatchResult);
        if (GameManager.Instance.RoomManager.GameResult == GameResult.Win)
        {
            SDKManager.LogEvent("Game_PVP_Success");
            GroipEffect.gameObject.SetActive(true);

        }
        else
        {
            SDKManager.LogEvent("Game_PVP_False");
        }
        RefreshInfo();
    }

    protected  async void RefreshInfo()
    {
        bool isWin = GameManager.Instance.RoomManager.GameResult == GameResult.Win;
        if (isWin)
        {
            SingleBase<SoundManager>.getInstance.PlaySound(SoundName.MatchWin);
        }

        picHead.sprite = await ResourcesManager.GetSprite(GameManager.Instance.PlayerInfo.Icon,"PlayerIcon/",".png");
        // A round group is shown only if its index is below the number of recorded rounds. For
        // example, one recorded round shows only GroupRound1.
        for (int i = 0; i < roundArray.Length; i++)
        {
            roundArray[i].gameObject.SetActive(i < GameManager.Instance.RoomManager.DicRoundScore.Count);
        }
        int index = 0;
        int allScore = 0;
        // Scores are written into the slots in dictionary enumeration order and summed. For
        // example, rounds of 30 and 45 give a total of 75.
        foreach (var item in GameManager.Instance.RoomManager.DicRoundScore)
        {
            roundScoreArray[index].text = item.Value.ToString();
            allScore += item.Value;
            index++;
        }
        lblName.text = GameManager.Instance.PlayerInfo.Name;
        lblAllScore.text = allScore.ToString();
        // Continue appears only on a win, so a loss leaves only the close button.
        btnContinue.gameObject.SetActive(isWin);
    }

    private void OnBtnContinueClick()
    {
        SDKManager.ShowVideo(ADTrigger.ClickMatchResultContinue);
        // The cut-scene sequence is passed to UIManager.Close as its action instead of running
        // immediately.
        Action action = () =>
        {
            UICutScenesView.OnShow(CutScene.Curtains,()=>
            {
                // Closes this view's close action and releases the battle. Setting togPVP.isOn
                // then opens the rank page through OnTogPVPClick.
                SingleBase<UIManager>.getInstance.GetView<UIMatchEndView>().OnTriggerCloseAction(null);
                GameManager.Instance.BattleRelease(false,false);
                SingleBase<UIManager>.getInstance.GetView<UIMainView>().togPVP.isOn = true;
            },()=>
            {
                // The second callback of the cut scene starts matching again.
                GameManager.Instance.MatchingManager.StartMatching();
            });
        };
        SingleBase<UIManager>.getInstance.Close<UIMatchEndView>(action);
    }
    
    protected virtual void OnBtnCloseClick()
    {
        SDKManager.ShowVideo(ADTrigger.ClickMatchResultBack);
        Action action = () =>
        {
            UICutScenesView.OnShow(CutScene.Curtains,()=>
            {
                  SingleBase<UIManager>.getInstance.GetView<UIMatchEndView>().OnTriggerCloseAction(null);
                  GameManager.Instance.BattleRelease(false,false);
            },null);
        };
        SingleBase<UIManager>.getInstance.Close<UIMatchEndView>(action);
    }

   

    protected override void Close()
    {
        base.Close();
        GroipEffect.gameObject.SetActive(false);
    }
}

public class UIMatchEndViewLose : UIMatchEndView
{
    protected override void InitView()
    {
        base.InitView();
    }

    /// <summary>
    /// Closes itself without a cut scene, releases the battle, then selects the PVP tab through
    /// OpenTogglePVP.
    /// </summary>
    protected  override void  OnBtnCloseClick()
    {
        SingleBase<UIManager>.getInstance.Close<UIMatchEndViewLose>(null);
        GameManager.Instance.BattleRelease(false,false);
        SingleBase<UIManager>.getInstance.GetView<UIMainView>().OpenTogglePVP();
    }
}
