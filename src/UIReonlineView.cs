/*
 * Moves this view to the front of its siblings each time it opens.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBase;

public class UIReonlineView : UIBase
{
    protected override void Open(params object[] values)
    {
        base.Open(values);
        transform.SetAsLastSibling();
    }
}
