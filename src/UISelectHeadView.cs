/*
 * Lets the player pick a head from all entries of HeadDataModule and equip it. Open rebuilds the
 * list, reusing pooled UISelectHeadItem rows and loading new ones from a prefab, then scrolls to
 * the top. The chosen head arrives through the "OnSelectHeadChange" event, which the view
 * subscribes to only while it is active. The select button equips the chosen head and closes the
 * view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISelectHeadView : UIBase
{
    [UIItem("List")] private Transform List;
    [UIItem("btnSelect")] private Button btnSelect;
    [UIItem("btnClose")] private Button btnClose;
    [UIItem("Scroll View")] private ScrollRect _scrollRect;
    private List<UISelectHeadItem> listItem = new List<UISelectHeadItem>();
    /// <summary>
    /// This holds the last head chosen through the event; Open does not clear it, so it carries
    /// over to the next opening.
    /// </summary>
    private HeadDataItem selectHeadDataItem;

    protected override void InitView()
    {
        base.InitView();
        GameTool.SetBtnFunc(btnSelect, OnBtnSelectClick);
        GameTool.SetBtnFunc(btnClose, OnBtnCloseClick);
    }

    protected override void OnActive()
    {
        base.OnActive();
        EventManager.Add("OnSelectHeadChange", OnSelectHeadChange);
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.Remove("OnSelectHeadChange", OnSelectHeadChange);
    }

    protected override void Open(params object[] values)
    {
        base.Open(values);
        RefreshList();
        RefreshSelect();
    }

    /// <summary>
    /// 刷新列表
    /// </summary>
    private async void RefreshList()
    {
        // Every pooled row is hidden first, so rows beyond the current head count stay hidden.
        for (int i = 0; i < listItem.Count; i++)
        {
            listItem[i].gameObject.SetActive(false);
        }

        var listAllHead = DataModuleManger.GetDataModule<HeadDataModule>().GetDataAll();
        for (int i = 0; i < listAllHead.Length; i++)
        {
            // Rows are reused by index and a new one is loaded only when the pool runs short; 5
            // pooled rows and 8 heads loads 3.
            if (i >= listItem.Count)
            {
                // The load is awaited inside the loop, so new rows are created and added one after
                // another in head order.
                UISelectHeadItem item = Instantiate(await ResourcesManager.Load<UISelectHeadItem>(
                    "UISelectHeadItem", "Prefab/UI/Item/",
                    ".prefab"));
                item.transform.SetParent(List);
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                item.RefreshItem(listAllHead[i]);
                listItem.Add(item);
            }
            else
            {
                listItem[i].gameObject.SetActive(true);
                listItem[i].RefreshItem(listAllHead[i]);
            }
        }

        StartCoroutine(WaitRefresh());
    }

    private IEnumerator WaitRefresh()
    {
        // Waits for end of frame so the layout is built before scrolling; 1 is the top.
        yield return GameConfig.WaitForEndOfFrame;
        _scrollRect.verticalNormalizedPosition = 1;
    }

    private void OnSelectHeadChange(object value)
    {
        // The event value is a head ID, cast to int for the data lookup.
        selectHeadDataItem = DataModuleManger.GetDataModule<HeadDataModule>().GetData((int)value);
        RefreshSelect();
    }

    private void RefreshSelect()
    {
        // The button is enabled only when a head is chosen and it differs from the equipped one,
        // which is why OnBtnSelectClick can read selectHeadDataItem directly.
        btnSelect.interactable = selectHeadDataItem != null &&
                                 selectHeadDataItem.DataTemp.ID !=
                                 SingletonMono<GameManager>.Instance.PlayerInfo.EquipHeadId;
    }

    private void OnBtnSelectClick()
    {
        SingletonMono<GameManager>.Instance.PlayerInfo.ChangeHead(selectHeadDataItem.DataTemp.ID);
        Close();
    }

    private void OnBtnCloseClick()
    {
        Close();
    }

    private void Close()
    {
        SingleBase<UIManager>.getInstance.Close<UISelectHeadView>();
    }
}
