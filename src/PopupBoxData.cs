using System;
using UnityEngine;

/// <summary>
/// 弹窗数据
/// </summary>
public class PopupBoxData
{
    public PopupBoxType PopupBoxType;

    public string title;

    public string info;

    /// <summary>
    /// 确定按钮文字，空时用界面默认
    /// </summary>
    public string btnYesText;

    /// <summary>
    /// 物品数量，大于 0 时显示“X数量”
    /// </summary>
    public int num;

    /// <summary>
    /// 图标；为空时按 iconName 从图集取
    /// </summary>
    public Sprite icon;

    public string iconName;

    /// <summary>
    /// 为 true 时显示 rawIcon 而不是 icon
    /// </summary>
    public bool isRawIcon;

    public Texture rawIcon;

    public Action btnYesEvent;

    public Action btnNoEvent;
}
