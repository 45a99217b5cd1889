/*
 * Per-actor battle state for one player or robot: find counts, find and time scores, a kept round
 * score, rank, and a pool of unfound group indices per level. AddIndexPool fills the pool.
 * AddFindCount takes an index from the pool, scores the find and reports it to the battle manager.
 * It then adds a time score, checks for game end and asks the room to re-sort actors. Reset clears
 * everything except ActorInfo and Rank, so it can be reused between rounds.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;


/// <summary>
/// OptIn means only ActorInfo, FindCount, FindCountByCurFindItem, FindScore and TimeScore are
/// serialized. RoundRewardScore, Rank and the index pool are never written.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class ActorBattleData
{
    //玩家信息
    [JsonProperty]
    public ActorInfo ActorInfo
    {
        get;
        private set;
    }

    //关卡内找到的差异数累计
    [JsonProperty]
    public int FindCount
    {
        get;
        private set;
    }

    //当前固定大图找的差异数
    [JsonProperty]
    public int FindCountByCurFindItem
    {
        get;
        private set;
    }

    //玩家awesome分数（从游戏开始到结束积累获得的分数）
    [JsonProperty]
    public int FindScore
    {
        get;
        private set;
    }

    //玩家时间分数可转赠（从游戏开始到结束积累获得的分数）
    [JsonProperty]
    public int TimeScore
    {
        get;
        private set;
    }

    //保留本轮玩家已经获得的分数（play中保留的那个分数）
    public int RoundRewardScore
    {
        get;
        set;
    }

    public int Rank
    {
        get;
        private set;
    }

    //统计当前计分
    public int ScoreTotal
    {
        // Recomputed on every read, for example FindScore 12 + TimeScore 30 + RoundRewardScore 5
        // gives 45.
        get
        {
            return FindScore + TimeScore + RoundRewardScore;
        }
    }

    //当前玩家每个关卡未开启地图下标
    private Dictionary<int, List<int>> dicIndexPool = new Dictionary<int, List<int>>();

    public ActorBattleData(ActorInfo actorInfo)
    {
        ActorInfo = actorInfo;

        FindCount = 0;
        RoundRewardScore = 0;
    }

    /// <summary>
    /// Creates the level's list on first use and ignores a group index already present, so each
    /// index can be drawn at most once.
    /// </summary>
    public void AddIndexPool(int levelId, int groupIndex)
    {
        if (!dicIndexPool.ContainsKey(levelId))
        {
            dicIndexPool[levelId] = new List<int>();
        }

        if (!dicIndexPool[levelId].Contains(groupIndex))
        {
            dicIndexPool[levelId].Add(groupIndex);
        }
    }

    //使用道具
    public void UseItem(int itemID, int target)
    {
        GameManager.Instance.RoomManager.BattleManager.UseGameItem(itemID, ActorInfo.ID, target);
    }

    //找到不同
    public void AddFindCount(int addNum, int levelId = 0, int groupIndex = 0)
    {
        // With an empty pool the call returns before any counting, so no find or time score is
        // added even when a group index is passed in.
        if (dicIndexPool.Count == 0)
        {
            return;
        }

        // A group index of 0 asks for a random unfound group. An explicit non-zero index leaves
        // the pool untouched.
        if (groupIndex == 0)
        {
            if (levelId == 0)
            {
                // A level ID of 0 falls back to the first key in dictionary enumeration order.
                levelId = dicIndexPool.First().Key;
            }

            if (dicIndexPool.ContainsKey(levelId) && dicIndexPool[levelId].Count > 0)
            {
                // The int overload of Random.Range excludes the upper bound. With 3 entries it
                // returns 0, 1 or 2.
                int index = Random.Range(0, dicIndexPool[levelId].Count);
                groupIndex = dicIndexPool[levelId][index];
                dicIndexPool[levelId].Remove(groupIndex);
            }
            else
            {
                return;
            }

            //删除数据异常的数据关卡id
            if (dicIndexPool[levelId].Count == 0)
            {
                // Dropping a level whose list is now empty keeps the pool's Count at zero once
                // every group has been found, which stops later calls at the top.
                dicIndexPool.Remove(levelId);
            }
        }

        LevelManager levelManager = GameManager.Instance.RoomManager.BattleManager.LevelManager;

        // Only a positive group index scores a find. The time score below is still added for a
        // negative one.
        if (groupIndex > 0)
        {
            bool isSpecial = levelManager.GetFindMarkItem(levelId, groupIndex).IsSpecial;

            FindScore += levelManager.GetLevelData(levelId).DataTemp.Difficulty * addNum
                         + (isSpecial ? 0 : 0);

            FindCount += addNum;
            FindCountByCurFindItem += addNum;
            GameManager.Instance.RoomManager.BattleManager.OnActorFind(ActorInfo.ID, levelId, groupIndex);
        }

        // The time score rises with the slider. For example, slider 0.5 with total 10 gives 5 + 1
        // = 6, while slider 1.0 gives 11, which is capped to 10.
        int curTimeInset = (int) (GameManager.Instance.RoomManager.BattleManager.TimeSlider * GameManager.Instance.RoomManager.BattleManager.GameTimeInsertTotal) + 1;
        if (curTimeInset > GameManager.Instance.RoomManager.BattleManager.GameTimeInsertTotal)
        {
            curTimeInset = GameManager.Instance.RoomManager.BattleManager.GameTimeInsertTotal;
        }

        TimeScore += curTimeInset;

        // Receives the cumulative level count, not the per-item count.
        levelManager.CheckGameEnd(FindCount);

        GameManager.Instance.RoomManager.ActorSort();
    }

    /// <summary>
    /// Forwards only for the local player, so robot actors never drive the search level UI.
    /// </summary>
    public void OnAddSearchElement(int groupIndex)
    {
        if (GameManager.Instance.PlayerInfo.ID == ActorInfo.ID)
        {
            GameManager.Instance.RoomManager.BattleManager.SearchLevelManager.OnCheckSearch(groupIndex);
        }
    }

    /// <summary>
    /// Raises only FindCount: no score, no pool change and no end-of-game check.
    /// </summary>
    public void AddSearchCount(int num = 1)
    {
        FindCount += num;
    }

    //重置数据
    public void Reset()
    {
        // Leaves ActorInfo and Rank as they are.
        dicIndexPool.Clear();

        FindScore = 0;
        TimeScore = 0;
        FindCount = 0;
        RoundRewardScore = 0;
        FindCountByCurFindItem = 0;
    }

    public void ResetFindCountByCurFindItem()
    {
        FindCountByCurFindItem = 0;
    }

    //设置排名
    public void SetRank(int rank)
    {
        Rank = rank;
    }
}
