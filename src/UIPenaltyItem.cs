/*
 * Show converts the screen point into the parent's local space through the UI camera and places
 * the item there. It then restarts one coroutine that raises the item by FloatDistance over
 * Duration while fading it out, restores alpha and deactivates it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 误点惩罚飘字（对象池复用）：在点击处显示“-N秒”，上飘并淡出后隐藏，隐藏即回到池中。
/// </summary>
public class UIPenaltyItem : UIBase
{
    [UIItem("lblPenalty")] private Text lblPenalty;

    /// <summary>
    /// 上飘距离
    /// </summary>
    public float FloatDistance = 120f;

    /// <summary>
    /// 显示时长（秒）
    /// </summary>
    public float Duration = 1f;

    private Coroutine showCoroutine;

    /// <summary>
    /// seconds：扣除的秒数；screenPos：点击的屏幕坐标
    /// </summary>
    public void Show(int seconds, Vector3 screenPos)
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        lblPenalty.text = string.Format("-{0}秒", seconds);
        var parent = transform.parent as RectTransform;
        // If the parent is not a RectTransform or the point can't be converted, the item keeps its
        // previous position.
        if (parent != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPos,
                SingleBase<UIManager>.getInstance.UiCamera, out Vector2 localPos))
        {
            transform.localPosition = localPos;
        }
        if (showCoroutine != null)
        {
            // A Show during a running animation restarts it from the new position.
            StopCoroutine(showCoroutine);
        }
        showCoroutine = StartCoroutine(YieldShow());
    }

    private IEnumerator YieldShow()
    {
        Vector3 startPos = transform.localPosition;
        Color color = lblPenalty.color;
        float time = 0;
        while (time < Duration)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp01(time / Duration);
            transform.localPosition = startPos + Vector3.up * FloatDistance * t;
            // 后一半时间淡出
            color.a = t < 0.5f ? 1 : 2 * (1 - t);
            lblPenalty.color = color;
            yield return null;
        }
        // Alpha is restored before hiding so the next Show starts fully visible.
        color.a = 1;
        lblPenalty.color = color;
        showCoroutine = null;
        gameObject.SetActive(false);
    }
}
