/*
 * One avatar cell in a grid. Selection is shared between cells through the "OnSelectHeadChange"
 * event, whose payload is an int avatar ID. A cell listens only while it is active, so an inactive
 * cell does not follow selection changes until RefreshItem resets its box. RefreshItem must run
 * before clicks are meaningful, because IsUnlock and the handlers read _headDataItem.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 头像选择条目：头像、未解锁锁标、当前使用标记和选中框。点击已解锁的头像后通过
/// "OnSelectHeadChange" 通知界面（装箱的头像 ID），所有条目据此切换选中框。
/// </summary>
public class UISelectHeadItem : UIBase
{
    [UIItem("btnHead")] private Button btnHead;
    [UIItem("picHead")] private Image picHead;
    [UIItem("picLock")] private Image picLock;
    [UIItem("picEquip")] private Image picEquip;
    [UIItem("picSelect")] private Image picSelect;

    private HeadDataItem _headDataItem;

    protected override void InitView()
    {
        base.InitView();
        GameTool.SetBtnFunc(btnHead, OnBtnHeadClick);
    }

    protected override void OnActive()
    {
        base.OnActive();
        // Paired with the Remove in OnDisActive, so each active cell holds exactly one
        // subscription.
        EventManager.Add("OnSelectHeadChange", OnSelectHeadChange);
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.Remove("OnSelectHeadChange", OnSelectHeadChange);
    }

    public async void RefreshItem(HeadDataItem headDataItem)
    {
        _headDataItem = headDataItem;
        var player = SingletonMono<GameManager>.Instance.PlayerInfo;
        int id = headDataItem.DataTemp.ID;
        picLock.gameObject.SetActive(!IsUnlock);
        // The equip marker and the selection box start the same; only picSelect changes later
        // through the event.
        picEquip.gameObject.SetActive(player.EquipHeadId == id);
        // 打开时选中框落在正在使用的头像上
        picSelect.gameObject.SetActive(player.EquipHeadId == id);
        picHead.sprite = await ResourcesManager.GetSprite(headDataItem.DataTemp.HeadImage, "PlayerIcon/");
    }

    /// <summary>
    /// Needs _headDataItem set. The click handler checks for null before reading this.
    /// </summary>
    private bool IsUnlock => SingletonMono<GameManager>.Instance.PlayerInfo.ListUnlockHead.Contains(_headDataItem.DataTemp.ID);

    private void OnBtnHeadClick()
    {
        if (_headDataItem == null)
        {
            return;
        }
        if (!IsUnlock)
        {
            PopupBoxManager.ShowTip("该头像尚未解锁");
            return;
        }
        // Every active cell receives this, including this one, which then turns on its own box
        // while the others turn theirs off.
        EventManager.Call("OnSelectHeadChange", _headDataItem.DataTemp.ID);
    }

    private void OnSelectHeadChange(object value)
    {
        if (_headDataItem == null)
        {
            return;
        }
        // The cast requires a boxed int payload; any other type throws here.
        picSelect.gameObject.SetActive((int)value == _headDataItem.DataTemp.ID);
    }
}
