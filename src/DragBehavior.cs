/*
 * Turns pointer input into drag deltas and pinch-scale deltas, and treats a press released without
 * any drag as a click on the parent LevelItem or, when there is none, the parent SearchLevel.
 * OnPointerDown picks the operation from the live touch count. OnDrag emits drag steps, and Update
 * emits pinch steps each frame while scaling. OnPointerUp fires the click and resets the operation
 * to None.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class DragBehavior : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public event Action<Vector2> ActionOnDrag;
    public event Action<float> ActionOnScale;

    private Opection _opection = Opection.None;
    private Vector2 posStart;//拖动起始点
    private Vector2 posStartPoint1, posStartPoint2; //缩放 2个点

    private float distancStart;


    private LevelItem _levelItem; //关卡点触白可快速进入关卡

    private SearchLevel _searchLevel;//关卡锁触白可快速进入关卡

    private bool isDrag;
    /// <summary>
    /// Seconds left before another click is accepted; set to 0.3 after a click and counted down in
    /// Update.
    /// </summary>
    private float clickCD;

    void Awake()
    {
        _levelItem = transform.GetComponentInParent<LevelItem>();
        _searchLevel = transform.GetComponentInParent<SearchLevel>();
    }

    public enum Opection
    {
        None,
        Scale,
        Drag
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isDrag = false;
        posStart = eventData.position;

        // With a mouse the touch count is 0, so neither branch runs and the operation stays None
        // from the last release, meaning OnDrag emits nothing.
        if (Input.touchCount == 2)
        {
            _opection = Opection.Scale;

            posStartPoint1 = Input.GetTouch(0).position;
            posStartPoint2 = Input.GetTouch(1).position;

            distancStart = Vector2.Distance(posStartPoint1, posStartPoint2);

        }
        else if (Input.touchCount == 1)
        {
            _opection = Opection.Drag;
        }
    }



    public void OnDrag(PointerEventData eventData)
    {
        isDrag = true;
        if (_opection == Opection.Drag)
        {
            // The pointer movement is divided by 100 and each axis under 0.02 is zeroed: moving
            // 150 pixels right gives x = 1.5, while moving 1 pixel gives 0.01 and is dropped.
            Vector2 delta = (eventData.position - posStart) / 100;
            if (Mathf.Abs(delta.x) < 0.02)
            {
                delta.x = 0;
            }
            if (Mathf.Abs(delta.y) < 0.02)
            {
                delta.y = 0;
            }

            ActionOnDrag?.Invoke(delta);

            // Resetting the start point makes each event report movement since the previous drag
            // event rather than since the press.
            posStart = eventData.position;

        }
    }

    //鼠标释放调用    

    public void OnPointerUp(PointerEventData eventData)
    {
        // Any OnDrag call between press and release sets isDrag and suppresses the click.
        if (!isDrag && clickCD <= 0)
        {
            if (_levelItem!=null)
            {
                _levelItem.OnBtnClick();
                clickCD = 0.3f;
            }
            else
            {
                _searchLevel.OnBtnClick();
                clickCD = 0.3f;
            }
        }
        _opection = Opection.None;
    }




    private void Update()
    {
        if (clickCD > 0)
        {
            clickCD -= Time.deltaTime;
        }

        if (_opection == Opection.Scale)
        {
            posStartPoint1 = Input.GetTouch(0).position;
            posStartPoint2 = Input.GetTouch(1).position;

            float tempDistance = Vector2.Distance(posStartPoint1, posStartPoint2);

            // The reported value is positive when the fingers spread and negative when they close:
            // a distance going from 200 to 230 reports 30.
            ActionOnScale?.Invoke(tempDistance - distancStart);

            // Storing the new distance makes each frame report only that frame's change.
            distancStart = tempDistance;
        }
    }
}
