/*
 * Fills a single-button message box from PopupBoxData: info, title, an optional count, the button
 * text, and an icon taken from a texture, a sprite, or a sprite atlas entry by name. The Yes
 * button runs the caller's action and then closes the box. When the close completes, Close asks
 * PopupBoxManager to show the next queued box.
 */
using System;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class PopupBoxYesUI : PopupBoxUIBase
{
    /// <summary>
    /// UIBase.CheckUIItem fills each UIItem-marked field during InitView with the component on the
    /// descendant of that name, or null if none matches.
    /// </summary>
    [UIItem("picIcon")]
    protected Image picIcon;
    [UIItem("btnYes")]
    protected Button btnYes;
    [UIItem("lblTitle")]
    protected Text lblTitle;
    [UIItem("lblNum")]
    protected Text lblNum;
    [UIItem("lblInfo")]
    protected Text lblInfo;
    [UIItem("lblBtnYesText")]
    protected Text lblBtnYesText;

    /// <summary>
    /// RawImage 图片
    /// </summary>
    [UIItem("picRawIcon")]
    protected RawImage picRawIcon;

    [UIItem("PicItemBG")]
    protected Image PicItemBG;

    protected override void InitView()
    {
        base.InitView();
        _popupBoxType = PopupBoxType.Yes;
    }

    public override void SetData(PopupBoxData data)
    {
        base.SetData(data);
         Show(data);
    }
    private async void Show(PopupBoxData data){
        lblInfo.text = data.info;
        // The count and its background show only for positive num. For example, num 3 shows "X3",
        // while 0 or a negative value hides both.
        bool isShowNum = data.num > 0;
        lblNum.gameObject.SetActive(isShowNum);
        PicItemBG.gameObject.SetActive(isShowNum);
        if (data.num > 0)
        {
            lblNum.text = "X" + data.num;
        }
        lblTitle.text = data.title;

        if (string.IsNullOrEmpty(data.btnYesText))
        {
            // An empty or null btnYesText falls back to the default confirm label.
            lblBtnYesText.text = "确定";
        }
        else
        {
            lblBtnYesText.text = data.btnYesText;
        }

        // The raw image and the sprite image are mutually exclusive.
        picIcon.gameObject.SetActive(!data.isRawIcon);
        picRawIcon.gameObject.SetActive(data.isRawIcon);
        if (data.isRawIcon)
        {
            picRawIcon.texture = data.rawIcon;
        }
        else
        {
            // In sprite mode picIcon starts visible, and is hidden again only when both icon and
            // iconName are empty.
            picIcon.gameObject.SetActive(true);
            if (data.icon == null)
            {
                if(string.IsNullOrEmpty(data.iconName))
                    picIcon.gameObject.SetActive(false);
                else{
                    // The atlas loads asynchronously, so the Yes button is bound only after
                    // loading finishes on this path.
                    SpriteAtlas atlas = await ResourcesManager.GetSpriteAtlas("Prefab/GameItem/");
                    picIcon.sprite = atlas.GetSprite(data.iconName);
                }
            }else{
                picIcon.sprite = data.icon;
            }
        }

        GameTool.SetBtnFunc(btnYes, () =>
        {
            if (data.btnYesEvent != null)
                data.btnYesEvent();
            PopupBoxManager.Close(_popupBoxType);
        });
    }

    protected override void Close()
    {
        base.Close();
        // Runs after the view has been hidden, so the next queued box opens only once this one is
        // gone.
        PopupBoxManager.getInstance.ShowPopupBox();
    }
}
