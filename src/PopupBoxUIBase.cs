/*
 * Base for message box views. SetData shows the view and plays the ShowBox sound; subclasses then
 * fill in the content.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// 消息弹窗Ui基类
/// </summary>
public class PopupBoxUIBase : UIBase
{
    protected PopupBoxType _popupBoxType;

    /// <summary>
    /// 设置弹窗内容
    /// </summary>
    public virtual void SetData(PopupBoxData data)
    {
        Show(true);
        SoundManager.getInstance.PlaySound(SoundName.ShowBox, false);
    }
}
