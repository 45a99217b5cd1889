/*
 * A pannable, zoomable search scene. At Awake its searchItems are indexed by group and grade. Init
 * draws random totals from range data, shows at most one element per group, picks SearchCount of
 * the shown groups as targets and activates the first few. Targets pass from dicAllSearchElement
 * into dicCurSearchElement through GetCurSearch, and a correct click records them in dicSearchItem
 * until Init clears it. OnCheckSearch judges each click, and OnCheckGameEnd ends the game once
 * every target is found, while the drag and scale callbacks keep the content inside its mask.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SearchLevel : MonoBehaviour
{
    /// <summary>
    /// 所有的搜索元素
    /// </summary>
    private Dictionary<int/*组*/, Dictionary<SearchGrade/*级*/, List<SearchElement>/*元素*/>> dicAllElement = new Dictionary<int, Dictionary<SearchGrade, List<SearchElement>>>();
    /// <summary>
    /// 当前的搜索内容
    /// </summary>
    private Dictionary<int/*组*/, SearchElement/*元素*/> dicShowElement = new Dictionary<int, SearchElement>();
    /// <summary>
    /// 当前关卡总的搜索内容
    /// </summary>
    private Dictionary<int/*组*/, SearchElement/*元素*/> dicAllSearchElement = new Dictionary<int, SearchElement>();
    /// <summary>
    /// 当前需要搜索的内容
    /// </summary>
    private Dictionary<int/*组*/, SearchElement/*元素*/> dicCurSearchElement = new Dictionary<int, SearchElement>();
    /// <summary>
    /// 当前已搜索的内容
    /// </summary>
    private Dictionary<int/*组*/, bool/*是否已搜到*/> dicSearchItem = new Dictionary<int, bool>();

    [SerializeField]
    private SearchElement[] searchItems;

    private RangeDataModule _rangeDataModule;
    private SearchLevelDataItem levelData;
    private DragBehavior dragBehavior;
    private RectTransform dragTransform;
    private RectTransform dragMask;
    private float singleHeight;

    private int curSearchIndex = 0;
    private int[] allSearchGroupIndexArray;
    /// <summary>
    /// 当前关卡需要搜索的总数
    /// </summary>
    public int SearchCount { get; private set; }
    /// <summary>
    /// 当前关卡总元素数量
    /// </summary>
    public int ElementTotal { get; private set; }

    [SerializeField]
    [Header("拖拽偏移量")]
    private float DragOffest = 1;
    [SerializeField]
    [Header("缩放偏移量")]
    private float ScaleOffest = 1;
    [SerializeField]
    [Header("最大缩放")]
    private float MaxScale = 3;
    /// <summary>
    /// 点击点
    /// </summary>
    private Vector3 touchPos;
    void Awake()
    {
        InitView();
        _rangeDataModule = DataModuleManger.GetDataModule<RangeDataModule>();
    }

    private void InitView()
    {
        dragBehavior = this.transform.FindObj<DragBehavior>("GroupMask/Drag");
        dragTransform = dragBehavior.GetComponent<RectTransform>();
        dragMask = this.transform.FindObj<RectTransform>("GroupMask");
        singleHeight = dragMask.rect.size.y;
        dragBehavior.ActionOnScale += OnActionOnScale;
        dragBehavior.ActionOnDrag += OnActionOnDrag;
        dicAllElement.Clear();
        // Ids start at 1 and follow searchItems order, so three items get 1, 2 and 3.
        int itemId = 1;
        for (int i = 0; i < searchItems.Length; i++)
        {
            searchItems[i].SetItemId(itemId);
            if (!dicAllElement.ContainsKey(searchItems[i].GroupIndex))
            {
                dicAllElement[searchItems[i].GroupIndex] = new Dictionary<SearchGrade, List<SearchElement>>();
            }
            if (!dicAllElement[searchItems[i].GroupIndex].ContainsKey(searchItems[i].SearchGrade))
            {
                dicAllElement[searchItems[i].GroupIndex][searchItems[i].SearchGrade] = new List<SearchElement>();
            }
            dicAllElement[searchItems[i].GroupIndex][searchItems[i].SearchGrade].Add(searchItems[i]);
            itemId++;
        }

        listAllGroupIndex.Clear();
        // listAllGroupIndex is filled once here, and Init removes each group it uses from it.
        listAllGroupIndex.AddRange(dicAllElement.Keys.ToArray());
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(SearchLevelDataItem levelData)
    {
        this.levelData = levelData;
        dicShowElement.Clear();
        dicAllSearchElement.Clear();
        dicCurSearchElement.Clear();
        dicSearchItem.Clear();
        // Both totals are random picks from range entries, drawn again on each Init.
        ElementTotal = _rangeDataModule.GetData(levelData.DataTemp.ElementTotal).GetRandom;
        SearchCount = _rangeDataModule.GetData(levelData.DataTemp.SearchCount).GetRandom;
        Dictionary<SearchGrade, int> distributionCount = new Dictionary<SearchGrade, int>();
        int distributionCountSum = 0;
        int distributionIndex = 0;
        //按百分比分配元素
        foreach (var item in levelData.DicDistribution)
        {
            // Per-grade counts are drawn in DicDistribution order and adjusted so they sum to
            // ElementTotal. With ElementTotal 10 and draws of 4 then 8, the second becomes 6 and
            // the loop stops. With draws of 3 then 4 at the last grade, that grade is raised to 7.
            // Grades after an overflow get no entry.
            distributionCount[item.Key] = _rangeDataModule.GetData(item.Value).GetRandom;
            if (distributionCount[item.Key] > ElementTotal)
            {
                // A single draw is first capped at ElementTotal.
                distributionCount[item.Key] = ElementTotal;
            }
            distributionCountSum += distributionCount[item.Key];
            //如果分配后超过了总数，减掉超出的数量
            if (distributionCountSum > ElementTotal)
            {
                distributionCount[item.Key] -= (distributionCountSum - ElementTotal);
                break;
            }
            else if (distributionCountSum < ElementTotal && distributionIndex == levelData.DicDistribution.Count - 1)
            {
                distributionCount[item.Key] += (ElementTotal - distributionCountSum);
            }
            distributionIndex++;
        }
        //根据分配结果显示元素
        foreach (var item in distributionCount)
        {
            int cacheCount = item.Value;
            for (int i = 0; i < cacheCount; i++)
            {
                // Each draw picks a random unused group. If that group has no element of this
                // grade, the draw is spent and nothing is shown, so fewer than ElementTotal
                // elements can appear.
                int listIndex = Random.Range(0, listAllGroupIndex.Count);
                int groupIndex = listAllGroupIndex[listIndex];
                foreach (var gradeElements in dicAllElement[groupIndex])
                {
                    if (gradeElements.Key == item.Key)
                    {
                        int gradeIndex = Random.Range(0, gradeElements.Value.Count);
                        // The group is then removed from the pool, so it cannot be drawn again and
                        // each group shows at most one element.
                        dicShowElement[groupIndex] = gradeElements.Value[gradeIndex];
                        dicShowElement[groupIndex].OnShow(true);
                        //同级元素每种级别只能有一个
                        listAllGroupIndex.Remove(groupIndex);
                        break;
                    }
                }
            }
        }
        // ShowElement hides every element other than the one chosen for its group, including all
        // elements of groups never drawn.
        ShowElement();
        //根据所有元素的长度，随机各组取出一定需要搜索的数量
        List<int> groupIndexToList = new List<int>(dicShowElement.Keys.ToArray());
        // SearchCount distinct shown groups become targets; each is taken out of the pool once
        // picked.
        for (int i = 0; i < SearchCount; i++)
        {
            int listIndex = Random.Range(0, groupIndexToList.Count);
            int groupIndex = groupIndexToList[listIndex];
            dicAllSearchElement[groupIndex] = dicShowElement[groupIndex];
            groupIndexToList.Remove(groupIndex);
        }
        // GetCurSearch hands out targets in this array's order, tracked by curSearchIndex.
        allSearchGroupIndexArray = dicAllSearchElement.Keys.ToArray();
        //设初始搜索元素
        var initSearchCount = GameConfig.DicSearchTypeSearchCount[SingletonMono<GameManager>.Instance.RoomManager.BattleManager.SearchLevelManager.SearchType];
        // The SearchType of the battle manager's SearchLevelManager sets how many targets are
        // active from the start.
        for (int i = 0; i < initSearchCount; i++)
        {
            GetCurSearch();
        }
    }

    /// <summary>
    /// 显示搜索元素
    /// </summary>
    void ShowElement()
    {
        foreach (var item in dicAllElement)
        {
            foreach (var gradeElements in item.Value)
            {
                for (int i = 0; i < gradeElements.Value.Count; i++)
                {
                    // Matching on ItemId shows only the chosen element of a group; groups missing
                    // from dicShowElement are fully hidden.
                    if (dicShowElement.TryGetValue(gradeElements.Value[i].GroupIndex, out SearchElement shownElement))
                    {
                        gradeElements.Value[i].OnShow(shownElement.ItemId == gradeElements.Value[i].ItemId);
                    }
                    else
                    {
                        gradeElements.Value[i].OnShow(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获取当前搜索
    /// </summary>
    public int GetCurSearch()
    {
        // Returns -1 once every target has been activated; otherwise it activates the next target
        // and returns its group.
        if (curSearchIndex >= allSearchGroupIndexArray.Length)
        {
            return -1;
        }
        int groupIndex = allSearchGroupIndexArray[curSearchIndex];
        dicCurSearchElement[groupIndex] = dicAllSearchElement[groupIndex];
        curSearchIndex++;
        return groupIndex;
    }

    /// <summary>
    /// 获取搜索元素
    /// </summary>
    /// <returns></returns>
    public SearchElement GetElement(int groupIndex)
    {
        // Returns the shown element of any group, target or not, and null for a group with nothing
        // shown.
        if (dicShowElement.TryGetValue(groupIndex, out SearchElement element))
        {
            return element;
        }
        return null;
    }
    
    /// <summary>
    /// 检查搜索
    /// </summary>
    /// <param name="groupIndex"></param>
    public void OnCheckSearch(int groupIndex)
    {
        // A click counts only when its group is an active target whose element was not found
        // before. Every other path calls the current level's OnBtnClick, which hands the tap to
        // the battle manager's penalty handling.
        if (dicCurSearchElement.TryGetValue(groupIndex, out SearchElement item))
        {
            if (item.OnFind())
            {
                if (!dicSearchItem.ContainsKey(groupIndex))
                {
                    // A hit marks the group found, adds 1 to the player's search count, raises the
                    // search event with the player's ID and drops the group from the active set.
                    dicSearchItem[groupIndex] = true;
                    SingletonMono<GameManager>.Instance.RoomManager.GetSelfActorData.AddSearchCount(1);
                    SingletonMono<GameManager>.Instance.RoomManager.TriggerActionOnSearchElement(SingletonMono<GameManager>.Instance.PlayerInfo.ID, groupIndex);
                    dicCurSearchElement.Remove(groupIndex);
                }
                else
                {
                    SingletonMono<GameManager>.Instance.RoomManager.BattleManager.SearchLevelManager.CurLevel.OnBtnClick();
                }
            }
            else
            {
                SingletonMono<GameManager>.Instance.RoomManager.BattleManager.SearchLevelManager.CurLevel.OnBtnClick();
            }
        }
        else
        {
            SingletonMono<GameManager>.Instance.RoomManager.BattleManager.SearchLevelManager.CurLevel.OnBtnClick();
        }
    }

    /// <summary>
    /// 检查游戏是否结束
    /// </summary>
    public void OnCheckGameEnd()
    {
        //判断游戏是否结束
        if (SingletonMono<GameManager>.Instance.RoomManager.IsBattleEnd) return;
        // The loop below leaves end true only if every target key maps to true in dicSearchItem.
        // With no targets at all, end stays false and the game does not end.
        if (dicSearchItem.Count == dicAllSearchElement.Count)
        {
            bool end = false;
            foreach (var item in dicAllSearchElement)
            {
                end = false;
                if (!dicSearchItem.TryGetValue(item.Key, out end))
                {
                    break;
                }
                else
                {
                    if (end)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            if (end)
            {
                SingletonMono<GameManager>.Instance.EndGame(true);
            }
        }
    }

    /// <summary>
    /// 获取未搜索的元素提示
    /// </summary>
    public SearchElement GetNotSearchElement
    {
        get
        {
            // Gives the first active target as a hint, or null when none is active.
            if (dicCurSearchElement.Count > 0)
            {
                return dicCurSearchElement.First().Value;
            }
            return null;
        }
    }

    /// <summary>
    /// 获取结果
    /// </summary>
    public GameResult GetResult
    {
        get
        {
            // Win only when the found count equals the number of targets; any other state gives
            // Lose.
            if (dicAllSearchElement.Count == dicSearchItem.Count)
            {
                return GameResult.Win;
            }
            
            return GameResult.Lose;
        }
    }

    /// <summary>
    /// 获取当前的搜索组索引
    /// </summary>
    public int[] GetCurSearchArrray
    {
        get
        {
            return dicCurSearchElement.Keys.ToArray();
        }
    }

    /// <summary>
    /// 当前选项的点击事件
    /// </summary>
    public void OnBtnClick()
    {
        // The mouse position at click time is passed to the battle manager's OnPenaltyValue.
        touchPos = Input.mousePosition;
        SingletonMono<GameManager>.Instance.RoomManager.BattleManager.OnPenaltyValue(touchPos);
    }

    List<int> listAllGroupIndex = new List<int>();
    public void OnActionOnDrag(Vector2 delta)
    {
        // Position is clamped by the scaled content size. For example, a width of 2160 at scale 1
        // on a 1080-wide screen gives x limits of -540 to 540.
        Vector2 newPos = this.dragTransform.anchoredPosition + delta * DragOffest;
        Vector2 scaledSize = this.dragTransform.rect.size;
        scaledSize.x *= this.dragTransform.localScale.x;
        scaledSize.y *= this.dragTransform.localScale.y;
        float maxX = scaledSize.x * 0.5f - Screen.width * 0.5f;
        float minX = -maxX;
        if (newPos.x > maxX)
        {
            newPos.x = maxX;
        }
        if (newPos.x < minX)
        {
            newPos.x = minX;
        }
        // The y limit uses the mask height cached in InitView rather than the screen height.
        float maxY = scaledSize.y * 0.5f - singleHeight * 0.5f;
        float minY = -maxY;
        if (newPos.y > maxY)
        {
            newPos.y = maxY;
        }
        if (newPos.y < minY)
        {
            newPos.y = minY;
        }
        this.dragTransform.anchoredPosition = newPos;
    }
    private void OnActionOnScale(float scaleDelta)
    {
        Vector3 localScale = this.dragTransform.localScale;
        // Scale changes evenly on all axes, so only x is checked, and it is clamped between 1 and
        // MaxScale: 2.9 plus 0.2 becomes 3 with the default MaxScale.
        localScale += Vector3.one * scaleDelta * ScaleOffest;
        if (localScale.x < 1f)
        {
            localScale = Vector3.one;
        }
        else
        {
            if (localScale.x > MaxScale)
            {
                localScale = Vector3.one * MaxScale;
            }
        }
        this.dragTransform.localScale = localScale;
        // A zero drag reapplies the position limits for the new size, pulling the content back in
        // after zooming out.
        OnActionOnDrag(Vector2.zero);
    }
}
