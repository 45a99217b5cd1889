/*
 * Shows seven daily sign-in rewards and a claim-all button. InitView binds seven UIItemSevenDay
 * children and the SevenDayController. Each Open refreshes the days from the sign item table, sets
 * the claim-all button from the controller's claimable list, and moves the view to the last
 * sibling. A day click re-checks the claim-all button, and claim-all runs every day's own click
 * handler.
 */
using System.Collections.Generic;
using DG.Tweening;
using LocalModels.Bean;
using UnityEngine;
using UnityEngine.UI;

public class UISevenDayView : UIBase
{
    [UIItem("btnGetAll")] private Button btnGetAll;
    [UIItem("btnClose")] private Button btnClose;

    protected SevenDayController _sevenDayController;

    private List<UIItemSevenDay> listBtnDay = new List<UIItemSevenDay>();

    protected override void InitView()
    {
        base.InitView();
        // Child names are 1-based, GroupDay1 to GroupDay7, and are stored at indexes 0 to 6.
        for (int i = 1; i <= 7; i++)
        {
            listBtnDay.Add(this.GetChildElement<UIItemSevenDay>($"GroupDay{i}"));
        }

        GameTool.SetBtnFunc(btnGetAll, OnBtnGetAllClick);
        GameTool.SetBtnFunc(btnClose, OnBtnCloseClick);

        _sevenDayController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<SevenDayController>();
    }

    private void OnBtnCloseClick()
    {
        SingleBase<UIManager>.getInstance.Close<UISevenDayView>();
    }

    protected override void Open(params object[] values)
    {
        base.Open(values);
        RefreshUI();
        CanAllGet();
        // As the last sibling, this view draws on top of other views under the same parent.
        transform.SetAsLastSibling();
    }

    public void SetPG1()
    {
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void RefreshUI()
    {
        var allSigns = DataModuleManger.localModelManager.GetSign_ItemModelInstance().GetAllElements();
        // Uses the first seven sign elements in table order, so the table must hold at least
        // seven.
        for (int i = 0; i < 7; i++)
        {
            listBtnDay[i].Refresh(allSigns[i]);
            // Taken off first, so repeated opens keep one handler per day.
            listBtnDay[i].ActionOnDayClick -= OnActionOnDayClick;
            listBtnDay[i].ActionOnDayClick += OnActionOnDayClick;
        }
    }

    /// <summary>
    /// 天数被点击后刷新全部领取按钮
    /// </summary>
    private void OnActionOnDayClick(Sign_Item dayData)
    {
        CanAllGet();
    }

    /// <summary>
    /// 一键全部领取按钮
    /// </summary>
    private void CanAllGet()
    {
        // Enabled only when the controller lists at least one claimable day.
        if (_sevenDayController.listSevenDayCanGet.Count > 0)
        {
            btnGetAll.interactable = true;
        }
        else
        {
            btnGetAll.interactable = false;
        }
    }

    /// <summary>
    /// 全部领取
    /// </summary>
    private void OnBtnGetAllClick()
    {
        foreach (var day in listBtnDay)
        {
            // Runs each day's own click handling in order, day 1 to day 7.
            day.OnBtnDayClick();
        }
    }
}
