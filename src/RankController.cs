/*
 * Tracks the ranking season and its reward claims. While online, GetCompetitionSeason picks the
 * season for the current game time. When the season id differs from the saved one, it wipes score
 * and rank data. It then restarts a once-per-second coroutine that counts down to the season's
 * refresh time, and reaching zero or regaining the network fetches the season again. Claimed
 * reward ids are saved per season id, so claims from an earlier season do not count in a new one.
 * The rank view is refreshed only while it is set and active.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 排行榜相关
/// </summary>
[SaveControllerAttribute("RankController")]
public class RankController : ControllerBase
{
    private UIRankView _view;
    /// <summary>
    /// 刷新排行榜的时间
    /// </summary>
    public int RefreshRewardTime { get; private set; }
    /// <summary>
    /// 上次排行榜赛季
    /// </summary>
    [JsonProperty]
    public int LastCompetitionSeasonId { get; private set; }
    /// <summary>
    /// 每个赛季领取奖励
    /// </summary>
    [JsonProperty]
    private Dictionary<int, List<int>> dicReceived = new Dictionary<int, List<int>>();
    /// <summary>
    /// 当前赛季
    /// </summary>
    public CompetitionSeasonDataItem CurCompetitionSeasonDataItem { get; private set; }
    /// <summary>
    /// 上一轮排名
    /// </summary>
    [JsonProperty]
    public int LastRank { get; set; }
    public void StartTime()
    {
        // This subscription lets a reconnect fetch the season again. If the game starts offline,
        // nothing is fetched until the network returns.
        EventManager.ActionOnHaveNetChange += OnActionOnHaveNetChange;
        GetCompetitionSeason();
    }
    private void GetCompetitionSeason()
    {
        if (GameManager.NetAvailable)
        {
            //获取赛季信息 有网络的情况下
            CurCompetitionSeasonDataItem = DataModuleManger.GetDataModule<CompetitionSeasonDataModule>().GetLastTime(SingletonMono<GameManager>.Instance.GameTime);

            // A saved id of 0 from a fresh save also differs here unless the season id is itself
            // 0, so the first online fetch clears season data too.
            if (LastCompetitionSeasonId != CurCompetitionSeasonDataItem.DataTemp.ID)
            {
                //赛季切换 清理赛季相关数据
                ClearLastCompetitionSeason();
            }
            LastCompetitionSeasonId = CurCompetitionSeasonDataItem.DataTemp.ID;
            //得到排行榜刷新的时间
            RefreshRewardTime = (int)(CurCompetitionSeasonDataItem.DateTime - SingletonMono<GameManager>.Instance.GameTime).TotalSeconds;
            // The old timer is stopped first so only one countdown runs; this also applies when
            // the timer itself triggers the fetch.
            if (startTimer != null && startTimer.IsRuning)
            {
                startTimer.Stop();
            }
            startTimer = TaskManager.CreateTask(YieldTimer());
        }
    }
    /// <summary>
    /// 清理赛季数据
    /// </summary>
    private void ClearLastCompetitionSeason()
    {
        SingletonMono<GameManager>.Instance.PlayerInfo.InitCumulativeScore();
        DataModuleManger.GetDataModule<RankDataModule>().InitRankData(SingletonMono<GameManager>.Instance.PlayerInfo.ID, SingletonMono<GameManager>.Instance.PlayerInfo.CumulativeScore);
        DataModuleManger.GetDataModule<RankDataModule>().OnRank(SingletonMono<GameManager>.Instance.PlayerInfo.ID, SingletonMono<GameManager>.Instance.PlayerInfo.CumulativeScore);      
            SingletonMono<GameManager>.Instance.PlayerInfo.RefreshRank();
        if (_view != null && _view.gameObject.activeSelf)
        {
            _view.RefeshSelfRank();
            _view.RefreshList();
        }
    }

    TaskManager.TaskState startTimer;
    public void SetView(UIRankView view)
    {
        _view = view;
    }

    private void OnActionOnHaveNetChange(bool isHaveNet)
    {
        if (isHaveNet)
        {
            GetCompetitionSeason();
        }
    }
    /// <summary>
    /// 启动计时器
    /// </summary>
    /// <returns></returns>
    private IEnumerator YieldTimer()
    {
        while (true)
        {
            yield return GameConfig.WaitForSecondsByOne;
            RefreshRewardTime--;
            if (_view != null && _view.gameObject.activeSelf)
            {
                _view.RefreshRewardTime();
            }
            // Offline, the fetch does nothing, so this check repeats every second with the count
            // below zero until the network returns.
            if (RefreshRewardTime <= 0)
            {
                //重新获取赛季时间
                GetCompetitionSeason();
            }
        }
    }

    /// <summary>
    /// 设置自己排名的位置
    /// </summary>
    /// <param name="pos"></param>
    public void SetMyRankPos(Vector3 pos)
    {
        if (_view != null && _view.gameObject.activeSelf)
        {
            _view.SetMyRankPos(pos);
        }
    }

    public void RefreshMatchingCD()
    {
        if (_view != null && _view.gameObject.activeSelf)
        {
            _view.RefreshMatchingCD();
        }
    }
    /// <summary>
    /// 是否已领取  赛季需要考虑
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsReceived(int id)
    {
        if (CurCompetitionSeasonDataItem == null) return false;
        // Only the current season's list is checked. Lists saved for older seasons stay in the
        // dictionary but are ignored.
        if (dicReceived.TryGetValue(CurCompetitionSeasonDataItem.DataTemp.ID, out var list))
        {
            if (list.Contains(id))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 领取
    /// </summary>
    /// <param name="dataItem"></param>
    public void SendReward(RankRewardDataItem dataItem)
    {
        // Without a season, nothing is recorded or granted. Otherwise the id is recorded before
        // the rewards are added through AddResList.
        if (CurCompetitionSeasonDataItem == null) return;
        if (!dicReceived.TryGetValue(CurCompetitionSeasonDataItem.DataTemp.ID, out var list))
        {
            dicReceived[CurCompetitionSeasonDataItem.DataTemp.ID] = new List<int>();
            list = dicReceived[CurCompetitionSeasonDataItem.DataTemp.ID];
        }
        list.Add(dataItem.DataTemp.ID);
        SingletonMono<GameManager>.Instance.PlayerInfo.AddResList(dataItem.DicReward);
    }


}
