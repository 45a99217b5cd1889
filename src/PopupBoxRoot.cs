/*
 * Root view for popups; each time it opens it moves to the last sibling position.
 */
using UnityEngine;

/// <summary>
/// 弹窗节点
/// </summary>
public class PopupBoxRoot : UIBase
{
    protected override void Open(params object[] values)
    {
        base.Open(values);
        transform.SetAsLastSibling();
    }
}
