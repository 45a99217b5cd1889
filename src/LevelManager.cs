/*
 * Builds and runs the chain of find levels for a room. The constructor resolves level data for
 * each id in the room's LevelIdArray. LoadLevel then creates one hidden LevelItem per entry and
 * lays them out side by side, and StartLevel or YieldStartLevel makes the item at CurLevelIndex
 * current. Each AddFindMarkItem call checks whether the player has found everything in the current
 * item; if so it advances the index and slides every item left by one slot. ChangeCurLevelItem is
 * where an item is shown and reported to the battle manager as current.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 关卡管理器
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class LevelManager
{
    /// <summary>
    /// 当前关卡
    /// </summary>
    [JsonProperty] public int CurLevelIndex { get; private set; }

    /// <summary>
    /// 当前关卡item
    /// </summary>
    public LevelItem CurLevelItem { get; private set; }
    
    /// <summary>
    /// 所有关卡id数组
    /// </summary>
    public LevelDataItem[] LevelDataItemArray;
    
    /// <summary>
    /// 当前关卡数据
    /// </summary>
    public LevelDataItem CurLevelDataItem;
    
    /// <summary>
    /// 关卡根节点
    /// </summary>
    private Transform LevelRoot => SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>().LevelRoot;
    
    /// <summary>
    /// 存放所有关卡
    /// </summary>
    public List<LevelItem> ListLevelItem = new List<LevelItem>();
    
    /// <summary>
    /// 总线索数量
    /// </summary>
    public int LevelFindTotal { get; private set; } = 0;
    

    /// <summary>
    /// 下一关移动时间
    /// </summary>
    float nextTweenDuration = 0.5f;
    /// <summary>
    /// 下一关移动延迟和文本颜色变化时间
    /// </summary>
    float nextTweenDelay = 0.5f;
    /// <summary>
    /// dotween的间隔值
    /// </summary>
    float doTweenValue = 0f;
    public LevelManager()
    {
        // Data follows LevelIdArray order, so index 0 is the first level; an empty id array makes
        // the read of LevelDataItemArray[CurLevelIndex] below throw.
        CurLevelIndex = 0;
        LevelDataItemArray = new LevelDataItem[SingletonMono<GameManager>.Instance.RoomManager.LevelIdArray.Length];
        for (int i = 0; i < SingletonMono<GameManager>.Instance.RoomManager.LevelIdArray.Length; i++)
        {
            LevelDataItemArray[i] = DataModuleManger.GetDataModule<LevelDataModule>().GetData(SingletonMono<GameManager>.Instance.RoomManager.LevelIdArray[i]);
        }
        CurLevelDataItem = LevelDataItemArray[CurLevelIndex];
    }

    /// <summary>
    /// 加载关卡
    /// </summary>
    public async Task LoadLevel()
    {
        for (int i = 0; i < SingletonMono<GameManager>.Instance.RoomManager.LevelIdArray.Length; i++)
        {
            LevelDataItemArray[i] = DataModuleManger.GetDataModule<LevelDataModule>().GetData(SingletonMono<GameManager>.Instance.RoomManager.LevelIdArray[i]);
            // The prefab name is "LevelItem_" plus the level's PrefabItemId, so PrefabItemId 7
            // loads Prefab/Level/FindItem/LevelItem_7.prefab. Each load is awaited in turn, so
            // ListLevelItem keeps the order of LevelDataItemArray.
            var levelItem = GameObject.Instantiate(await ResourcesManager.Load<LevelItem>(string.Format("LevelItem_{0}", LevelDataItemArray[i].DataTemp.PrefabItemId), "Prefab/Level/FindItem/", ".prefab"));
            levelItem.transform.SetParent(SingleBase<UIManager>.getInstance.UIRoot);
            GameTool.InitTrans(levelItem.transform);
            levelItem.gameObject.SetActive(false);
            ListLevelItem.Add(levelItem);
            levelItem.Init();
            // LevelFindTotal sums every item's FindTotal and is the target that CheckGameEnd
            // compares against.
            LevelFindTotal += levelItem.FindTotal;
        }
        for (int i = 0; i < ListLevelItem.Count; i++)
        {
            // Slots are 1080 units apart on x: item 0 at 0, item 1 at 1080, item 2 at 2160.
            // NextLevelItem shifts them by the same 1080.
            ListLevelItem[i].transform.localPosition = new Vector3(i * 1080, 0, 0);
        }
    }
    
    /// <summary>
    /// 开始关卡
    /// </summary>
    public void StartLevel()
    {
        if (SingletonMono<GameManager>.Instance.RoomManager.BattleType == BattleType.PVP)
        {
            ChangeCurLevelItem(ListLevelItem[CurLevelIndex], false);
            return;
        }
        // Only the first item's special marks decide this. When the prompt view opens, this call
        // makes no item current; YieldStartLevel does that without the check.
        if (ListLevelItem[0].GetSpecialFindMarkArray().Count == 0)
        {
            ChangeCurLevelItem(ListLevelItem[CurLevelIndex], false);
        }
        else
        {
            SingleBase<UIManager>.getInstance.Open<UISpecialCluesPromptView>();
        }
    }

    /// <summary>
    /// 开始关卡
    /// </summary>
    public void YieldStartLevel()
    {
        ChangeCurLevelItem(ListLevelItem[CurLevelIndex], false);
    }
    
    /// <summary>
    /// 新增找到物体属性
    /// </summary>
    public void AddFindMarkItem()
    {
        NextLevelItem();
    }
    
    /// <summary>
    /// 下一关
    /// </summary>
    void NextLevelItem()
    {
        // Nothing happens until the self actor's count for the current item reaches its FindTotal;
        // for example, 3 of 5 found returns here.
        if (SingletonMono<GameManager>.Instance.RoomManager.GetSelfActorData.FindCountByCurFindItem < CurLevelItem.FindTotal)
        {
            return;
        }
        CurLevelIndex++;
        // Past the last item, the index is left at LevelIdArray.Length, the found count is not
        // reset and no item changes.
        if (CurLevelIndex >= SingletonMono<GameManager>.Instance.RoomManager.LevelIdArray.Length)
        {
            return;
        }
        SingletonMono<GameManager>.Instance.RoomManager.GetSelfActorData.ResetFindCountByCurFindItem();
        ChangeCurLevelItem(ListLevelItem[CurLevelIndex], true);
        // Every item's local x drops by 1080 over nextTweenDuration after a nextTweenDelay wait,
        // one slot per advance.
        for (int i = 0; i < ListLevelItem.Count; i++)
        {
            Vector3 targetPos = ListLevelItem[i].transform.localPosition;
            targetPos.x -= 1080;
            ListLevelItem[i].transform.DOLocalMove(targetPos, nextTweenDuration).SetDelay(nextTweenDelay);
        }
    }

    /// <summary>
    /// 改变当前关卡
    /// </summary>
    /// <param name="levelItem"></param>
    void ChangeCurLevelItem(LevelItem levelItem, bool isDelay)
    {
        // doTweenValue only serves as a timer. Tweening it from 0 to 1 over nextTweenDuration
        // after nextTweenDelay holds back the battle manager notice by about 1 second with the
        // defaults, matching the slide in NextLevelItem.
        doTweenValue = 0;
        CurLevelItem = levelItem;
        CurLevelItem.transform.SetParent(LevelRoot);
        CurLevelItem.gameObject.SetActive(true);
        CurLevelItem.Init();
        CurLevelItem.EnterItem();
        if (isDelay)
        {
            DOTween.To(() => { return doTweenValue; }, (x) =>
            {
                doTweenValue = x;
            }, 1, nextTweenDuration).SetDelay(nextTweenDelay).onComplete += () =>
            {
                SingletonMono<GameManager>.Instance.RoomManager.BattleManager.OnCurLevelItemChange(CurLevelItem.ItemId);
            };
        }
        else
        {
            SingletonMono<GameManager>.Instance.RoomManager.BattleManager.OnCurLevelItemChange(CurLevelItem.ItemId);
        }
    }

    /// <summary>
    /// 清除关卡
    /// </summary>
    public void ReleaseLevelItem()
    {
        // Items are destroyed from the end of the list and the list is emptied; LevelFindTotal and
        // CurLevelIndex keep their values.
        CurLevelItem = null;
        for (int i = ListLevelItem.Count - 1; i >= 0; i--)
        {
            GameObject.Destroy(ListLevelItem[i].gameObject);
        }
        ListLevelItem.Clear();
    }

    /// <summary>
    /// Returns the mark for groupIndex from the first item whose ItemId equals levelId, passing
    /// true to that item's lookup; returns null when no item matches.
    /// </summary>
    public UIFindMarkItem GetFindMarkItem(int levelId, int groupIndex)
    {
        for (int i = 0; i < ListLevelItem.Count; i++)
        {
            if (ListLevelItem[i].ItemId == levelId)
            {
                return ListLevelItem[i].GetFindMarkItem(groupIndex, true);
            }
        }
        return null;
    }

    /// <summary>
    /// 获取关卡数据
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public LevelDataItem GetLevelData(int levelId)
    {
        // The match is on DataTemp.PrefabItemId, and null is returned when no entry has it.
        for (int i = 0; i < LevelDataItemArray.Length; i++)
        {
            if (LevelDataItemArray[i].DataTemp.PrefabItemId == levelId)
            {
                return LevelDataItemArray[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 检查游戏是否结束
    /// </summary>
    /// <returns></returns>
    public bool CheckGameEnd(int findCount)
    {
        // Only an exact match ends the game; a count above LevelFindTotal returns false.
        if (findCount == LevelFindTotal)
        {
            // YieldEndGame is not awaited, so true comes back at once and EndGame(true) runs about
            // 1000 ms later.
            YieldEndGame();
            return true;
        }
        return false;
    }

    async void YieldEndGame()
    {
        await Task.Delay(1000);
        SingletonMono<GameManager>.Instance.EndGame(true);
    }
}
