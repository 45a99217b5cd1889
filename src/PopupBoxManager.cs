/*
 * Queues Yes and YesOrNo message boxes and shows them one at a time under a shared PopupBoxRoot
 * view. Short tips are shown in the same root. Show appends to listData, opens the root, then
 * calls ShowPopupBox, which takes the oldest entry only while isOpen is false. Close clears isOpen
 * and hides the view. When PopupBoxYesUI finishes closing it calls ShowPopupBox again, so queued
 * boxes appear in order. Each box view is loaded once and reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// 消息弹窗管理器
/// </summary>
public class PopupBoxManager : SingleBase<PopupBoxManager>
{
    private PopupBoxRoot PopupBoxRoot {
        get { return _popupBoxRoot; } 
    }
    private PopupBoxRoot _popupBoxRoot;
    
    private PopupBoxYesUI _popupBoxYesUi;

    private PopupBoxYesOrNoUI _popupBoxYesOrNoUi;

    private PopupBoxTipUI _popupBoxTips;

    /// <summary>
    /// Set while the root view is being awaited. A Show call arriving in that window only queues
    /// its data and waits for a later ShowPopupBox.
    /// </summary>
    protected static bool isInit = false;

    protected List<PopupBoxData> listData = new List<PopupBoxData>();

    private bool isOpen = false;

    public static async void Show(PopupBoxData data)
    {
        // Data is queued before any await, so nothing passed to Show is dropped, even while
        // another call is still opening the root.
        getInstance.listData.Add(data);
        if (!isInit)
        {
            isInit = true;
            getInstance._popupBoxRoot = await UIManager.getInstance.Open<PopupBoxRoot>();
            getInstance._popupBoxRoot.transform.SetAsLastSibling();
            getInstance.ShowPopupBox();
            isInit = false;
        }
    }

    /// <summary>
    /// Tips skip listData and isOpen, so a tip can appear on top of an open message box.
    /// </summary>
    public static async void ShowTip(string text)
    {
        getInstance._popupBoxRoot = await UIManager.getInstance.Open<PopupBoxRoot>();
        getInstance._popupBoxRoot.transform.SetAsLastSibling();
        getInstance.ShowTips(text);
    }

    public static void Close(PopupBoxType type)
    {
        // Returns when no root has been opened yet, because then no box view can exist to close.
        if (getInstance.PopupBoxRoot == null)
            return;
        getInstance.ClosePopupBox(type);
    }


    private async void ShowTips(string text)
    {
        if (_popupBoxTips == null)
        {
            // Passing isZero false keeps the tip prefab's own size instead of fitting it to the
            // root.
            _popupBoxTips = await UIManager.getInstance.LoadView<PopupBoxTipUI>(PopupBoxRoot.transform, false);
        }
        _popupBoxTips.SetText(text);
    }

    public async void ShowPopupBox()
    {
        if (listData.Count > 0)
        {
            // While a box is open, new data stays in listData until the next ShowPopupBox call
            // after the close.
            if (!isOpen)
            {
                isOpen = true;
                // First in, first out: with boxes A then B queued, A shows now and B after A
                // closes.
                var data = listData[0];
                listData.RemoveAt(0);
                switch (data.PopupBoxType)
                {
                    case PopupBoxType.Yes:
                        if (_popupBoxYesUi == null)
                        {
                            _popupBoxYesUi = await UIManager.getInstance.LoadView<PopupBoxYesUI>(PopupBoxRoot.transform);
                        }
                        _popupBoxYesUi.SetData(data);
                        break;
                    case PopupBoxType.YesOrNo:
                        if (_popupBoxYesOrNoUi == null)
                        {
                            _popupBoxYesOrNoUi = await UIManager.getInstance.LoadView<PopupBoxYesOrNoUI>(PopupBoxRoot.transform);
                        }
                        _popupBoxYesOrNoUi.SetData(data);
                        break;
                }
            }
        }
    }

    private void ClosePopupBox(PopupBoxType type)
    {
        // isOpen is cleared before the view is hidden, so the ShowPopupBox call made when the
        // close finishes can open the next box.
        isOpen = false;
        switch (type)
        {
            case PopupBoxType.Yes:
                if (_popupBoxYesUi != null)
                {
                    UIManager.getInstance.Close<PopupBoxYesUI>();
                }
                break;
            case PopupBoxType.YesOrNo:
                if (_popupBoxYesOrNoUi != null)
                {
                    UIManager.getInstance.Close<PopupBoxYesOrNoUI>();
                }
                break;
        }
    }

}
