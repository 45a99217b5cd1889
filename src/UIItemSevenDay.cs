/*
 * One day in a seven-day sign-in list. Refresh reads the controller's claimable and claimed id
 * lists to set the badges, and a click on a claimable day grants the reward and moves the id from
 * one list to the other.
 */
using LocalModels.Bean;
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class UIItemSevenDay : UIBase
{
    [UIItem("btnDay")]
    Button btnDay;
    [UIItem("lblDay")]
    Text lblDay;
    [UIItem("lblName")]
    Text lblName;
    [UIItem("lblNum")]
    Text lblNum;
    [UIItem("picIcon")]
    Image picIcon;
    [UIItem("picCanGet")]
    Image picCanGet;

    [UIItem("picIsGet")]
    Image picIsGet;
    protected SevenDayController _sevenDayController;



    protected override void InitView()
    {
        base.InitView();
        GameTool.SetBtnFunc(btnDay, OnBtnDayClick);
        _sevenDayController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<SevenDayController>();
    }
    private Sign_Item data;
    bool canGet;

    public event Action<Sign_Item> ActionOnDayClick;

    /// <summary>
    /// canGet is cached here from the claimable list at refresh time, and the click handler trusts
    /// it.
    /// </summary>
    public void Refresh(Sign_Item mData)
    {
        data = mData;
        if (_sevenDayController.listSevenDayCanGet.Contains(data.ID))
        {
            canGet = true;
        }
        else
        {
            canGet = false;
        }

        lblName.text = data.Name;
        lblNum.text = string.Format("x{0}", data.RewardValue);

        picCanGet.gameObject.SetActive(canGet);
        picIsGet.gameObject.SetActive(_sevenDayController.listSevenDayGet.Contains(data.ID));
    }

    /// <summary>
    /// Grants the reward as a one-entry map from type to amount, records it as claimed, redraws and
    /// notifies listeners. It closes the seven-day view when CheckCanGet reports false. Clicks on
    /// days that can't be claimed do nothing.
    /// </summary>
    public void OnBtnDayClick()
    {
        if (canGet)
        {
            Dictionary<int, int> dicReward = new Dictionary<int, int>();
            dicReward.Add(data.RewardType,data.RewardValue);
            SingletonMono<GameManager>.Instance.PlayerInfo.AddResList(dicReward);
            _sevenDayController.listSevenDayGet.Add(data.ID);
            _sevenDayController.listSevenDayCanGet.Remove(data.ID);
            Refresh(data);
            ActionOnDayClick?.Invoke(data);
            if (!_sevenDayController.CheckCanGet())
            {
                SingleBase<UIManager>.getInstance.Close<UISevenDayView>();
            }
        }
    }

}
