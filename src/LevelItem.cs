/*
 * Holds one level's two views, top and bottom, which pan and zoom together, and pairs its
 * UIFindMarkItem children by GroupIndex. Awake finds the parts, builds the pairs and subscribes to
 * both views' drag and scale events. Init needs a room, because it seeds every actor's index pool.
 * The drag and scale handlers clamp the views inside the mask, the lookups read the pairs, and a
 * click reports its mouse position to the current battle's penalty meter.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

public class LevelItem : MonoBehaviour
{
    [Header("Id")] public int ItemId = 1001;

    /// <summary>
    /// 查找图标
    /// </summary>
    private UIFindMarkItem[] MarkItemArray;

    #region 拖拽

    /// <summary>
    /// Top is moved and scaled first, and bottom copies its values, so the two stay in step.
    /// </summary>
    private RectTransform top;
    private RectTransform bottom;

    private DragBehavior topBehavior;
    private DragBehavior bottomBehavior;

    /// <summary>
    /// 选区Rect
    /// </summary>
    private RectTransform topMask;

    [SerializeField, Header("拖拽偏移量")] private float DragOffest = 1f;

    [SerializeField, Header("缩放偏移量")] private float ScaleOffest = 1;

    [SerializeField, Header("最大缩放")] private float MaxScale = 3;

    /// <summary>
    /// 挑战个数 1/2
    /// </summary>
    public int FindTotal { get; private set; }

    #endregion

    #region 数据存储

    /// <summary>
    /// Maps GroupIndex to a two-slot pair. The first mark of a group fills slot 0 and any later
    /// mark overwrites slot 1, so a group with one mark leaves slot 1 null.
    /// </summary>
    Dictionary<int, UIFindMarkItem[]> dicMarkItem = new Dictionary<int, UIFindMarkItem[]>();
    /// <summary>
    /// Top mask height, taken once in InitView and used as the visible height when clamping
    /// vertically.
    /// </summary>
    private float singleHeight;
    
    #endregion
    private void Awake()
    {
        InitView();
    }
    private void InitView()
    {
        top = transform.Find("TopMask/Top").GetComponent<RectTransform>();
        bottom = transform.Find("BottomMask/Bottom").GetComponent<RectTransform>();

        topMask = transform.Find("TopMask").GetComponent<RectTransform>();

        topBehavior = top.GetComponent<DragBehavior>();
        bottomBehavior = bottom.GetComponent<DragBehavior>();

        // Inactive children are included, so hidden marks are grouped too.
        MarkItemArray = transform.GetComponentsInChildren<UIFindMarkItem>(true);

        var groupIndex = 0;
        for (int i = 0; i < MarkItemArray.Length; i++)
        {
            groupIndex = MarkItemArray[i].GroupIndex;

            if (!dicMarkItem.ContainsKey(groupIndex))
            {
                dicMarkItem[groupIndex] = new UIFindMarkItem[2];
            }

            if (dicMarkItem[groupIndex][0] == null)
            {
                dicMarkItem[groupIndex][0] = MarkItemArray[i];
            }
            else
            {
                dicMarkItem[groupIndex][1] = MarkItemArray[i];
            }
        }

        // One per group, so six marks in three pairs give 3.
        FindTotal = dicMarkItem.Count;

        singleHeight = topMask.rect.size.y;

        topBehavior.ActionOnScale += OnActionOnScale;
        bottomBehavior.ActionOnScale += OnActionOnScale;

        topBehavior.ActionOnDrag += OnActionOnDrag;
        bottomBehavior.ActionOnDrag += OnActionOnDrag;
    }

    public void Init()
    {
        //初始化查找目标点
        for (int i = 0; i < MarkItemArray.Length; i++)
        {
            MarkItemArray[i].Init(ItemId);
        }

        //关卡内其他角色目标点乱序处理
        {
            // Uses the first MarkItemArray.Length / 2 marks in child order; 6 marks add the
            // GroupIndex of the first 3 to every actor's pool for this ItemId, and 7 marks also
            // add 3.
            int findMarkCount = MarkItemArray.Length / 2;
            for (int i = 0; i < findMarkCount; i++)
            {
                // Reads GameManager's current room, which must exist before Init.
                foreach (var item in SingletonMono<GameManager>.Instance.RoomManager.DicActorBattleData)
                {
                    item.Value.AddIndexPool(ItemId, MarkItemArray[i].GroupIndex);
                }
            }
        }
    }

    public void EnterItem()
    {
        top.localPosition = Vector3.zero;
        top.localScale = Vector3.one;
        bottom.localPosition = Vector3.zero;
        bottom.localScale = Vector3.one;
    }

    /// <summary>
    /// Moves by delta times DragOffest and clamps so the scaled view stays over its mask. E.g.
    /// width 800 at scale 2 in an 800-wide mask gives maxX = 1600 * 0.5 - 400 = 400, so x stays
    /// within -400..400; at scale 1 the range shrinks to 0.
    /// </summary>
    public void OnActionOnDrag(Vector2 delta)
    {
        var t = top.anchoredPosition + delta * DragOffest;

        var itemSize = top.rect.size;
        itemSize.x *= top.transform.localScale.x;
        itemSize.y *= top.transform.localScale.y;

        var maxX = itemSize.x * 0.5f - topMask.rect.size.x * 0.5f;
        var minX = -maxX;
        if (t.x > maxX)
        {
            t.x = maxX;
        }

        if (t.x < minX)
        {
            t.x = minX;
        }

        // The vertical limit uses singleHeight from InitView rather than the mask's current
        // height.
        var maxY = itemSize.y * 0.5f - singleHeight * 0.5f;
        var minY = -maxY;
        if (t.y > maxY)
        {
            t.y = maxY;
        }

        if (t.y < minY)
        {
            t.y = minY;
        }

        top.anchoredPosition = t;
        bottom.anchoredPosition = t;
    }

    /// <summary>
    /// Adds scaleDelta * ScaleOffest to every axis and clamps by x between 1 and MaxScale, e.g. 2.8
    /// plus 0.5 becomes 3. A zero-delta drag then re-clamps the position to the new bounds.
    /// </summary>
    private void OnActionOnScale(float scaleDelta)
    {
        var t = top.transform.localScale;

        t += Vector3.one * scaleDelta * ScaleOffest;

        if (t.x < 1)
        {
            t = Vector3.one;
        }
        else if (t.x > MaxScale)
        {
            t = Vector3.one * MaxScale;
        }

        top.transform.localScale = t;
        bottom.transform.localScale = t;

        OnActionOnDrag(Vector2.zero);
    }

    /// <summary>
    /// Returns the first pair, in dictionary order, whose two marks are both unfound, or null when
    /// each pair has a found mark.
    /// </summary>
    public UIFindMarkItem[] GetNotFindMarkItem()
    {
        foreach (var item in dicMarkItem)
        {
            if (!item.Value[0].IsFind && !item.Value[1].IsFind)
            {
                return item.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Checks only slot 0 of each pair, so a special flag set on the second mark alone is not
    /// collected.
    /// </summary>
    public List<UIFindMarkItem> GetSpecialFindMarkArray()
    {
        var listSpecial = new List<UIFindMarkItem>();
        foreach (var item in dicMarkItem)
        {
            if (item.Value[0].IsSpecial)
            {
                listSpecial.Add(item.Value[0]);
            }
        }

        return listSpecial;
    }

    public UIFindMarkItem[] GetAllFindMark
    {
        get { return MarkItemArray; }
    }

    /// <summary>
    /// Returns slot 0 for isTop and slot 1 otherwise, and null for an unknown group; slot 1 is
    /// itself null for a group with one mark.
    /// </summary>
    public UIFindMarkItem GetFindMarkItem(int groupIndex, bool isTop = true)
    {
        UIFindMarkItem[] markPair = null;
        if (dicMarkItem.TryGetValue(groupIndex, out markPair))
        {
            if (isTop)
            {
                return markPair[0];
            }
            else
            {
                return markPair[1];
            }
        }

        return null;
    }

    Vector3 touchPos;

    /// <summary>
    /// Each click on the item counts toward the battle's penalty meter at the current mouse
    /// position.
    /// </summary>
    public void OnBtnClick()
    {
        touchPos = Input.mousePosition;
        SingletonMono<GameManager>.Instance.RoomManager.BattleManager.OnPenaltyValue(touchPos);
    }
}
