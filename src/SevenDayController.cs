/*
 * Tracks seven-day sign-in progress. Each Anlyze call counts a new calendar day against the saved
 * last start time and caps the count at 7. It then adds each sign-in item ID up to that count that
 * has not been claimed to listSevenDayCanGet. When anything is claimable it opens the sign-in
 * view. The day count, the gift count, the claimed IDs and the last start time carry JsonProperty
 * for saving.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.U2D;

//七日签到
[SaveController("SevenDayController")]
public class SevenDayController : ControllerBase
{
    [JsonProperty] public int numSevenDay;
    [JsonProperty] protected int numGift = 0; //获取甜蜜奖励的次数

    public void ResetNumGift()
    {
        numGift = 0;
    }

    public int GetNumGift()
    {
        return numGift;
    }

    public void AddNumGift()
    {
        numGift++;
    }

    /// <summary>
    /// The day is counted and the claimable IDs are gathered before lastStartGameTime is
    /// overwritten, so the comparison uses the previous launch.
    /// </summary>
    public async void Anlyze()
    {
        // With no saved time the game counts as started on day 1, and the gift count is not reset.
        if (string.IsNullOrEmpty(lastStartGameTime))
        {
            numSevenDay++;
        }
        else
        {
            // The time was written with the invariant culture at the end of the previous call, so
            // it is parsed with the same culture.
            DateTime lsTime = DateTime.Parse(lastStartGameTime, CultureInfo.InvariantCulture);
            // Only a change of calendar date counts. Several launches on one day add nothing, and
            // a gap of several days still adds just one day. Example: last start on day 3, today
            // day 6, count 3 becomes 4.
            if (lsTime.Date != SingletonMono<GameManager>.Instance.GameTime.Date)
            {
                numSevenDay++;
                ResetNumGift();
            }
        }

        if (numSevenDay > 7)
        {
            numSevenDay = 7;
        }

        //分析 可领数据 当天和昨天 这两种情况 都不会有已领数据
        foreach (var item in DataModuleManger.localModelManager.GetSign_ItemModelInstance().GetAllElements())
        {
            //已领的都不用考虑
            if (listSevenDayGet.Contains(item.ID))
            {
                continue;
            }

            //所有 小于等于 最大天数对应的 都可以领取
            if (item.ID <= numSevenDay)
            {
                // Example: count 3 with ID 1 already claimed adds IDs 2 and 3.
                listSevenDayCanGet.Add(item.ID);
            }
        }

        lastStartGameTime = SingletonMono<GameManager>.Instance.GameTime.ToString(CultureInfo.InvariantCulture);
        if (listSevenDayCanGet.Count > 0)
        {
            UISevenDayView view = await SingleBase<UIManager>.getInstance.Open<UISevenDayView>();
            view.SetPG1();
        }
    }

    /// <summary>
    /// 有可领 的 就亮
    /// </summary>
    /// <returns></returns>
    public bool CheckCanGet()
    {
        // True if any sign-in table ID is in the claimable list.
        IList<LocalModels.Bean.Sign_Item> modelList = DataModuleManger.localModelManager.GetSign_ItemModelInstance().GetAllElements();
        for (int i = 0; i < modelList.Count; i++)
        {
            if (listSevenDayCanGet.Contains(modelList[i].ID))
            {
                return true;
            }
        }

        return false;
    }

    //已经领取的 签到数据
    [JsonProperty] public List<int> listSevenDayGet = new List<int>();
    public List<int> listSevenDayCanGet = new List<int>();

    //上次启动游戏时间(年-月-日 时：分：秒：毫秒)
    [JsonProperty] public string lastStartGameTime = string.Empty;
}
