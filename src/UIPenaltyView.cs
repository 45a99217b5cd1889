/*
 * A panel holding a time label; its open and activation overrides only pass control on to the base
 * view.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 限时惩罚
/// </summary>
public class UIPenaltyView : UIBase
{
    [UIItem("lblTime")]
    Text lblTime;


    protected override void OnActive()
    {
        base.OnActive();
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
    }

    protected override void Open(params object[] values)
    {
        base.Open(values);
    }

}
