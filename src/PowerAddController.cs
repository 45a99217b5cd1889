/*
 * Regenerates Power while the player holds fewer than 5. A coroutine started in the constructor
 * ticks once per second and grants one Power every 1800 seconds. OfflineAddPower applies the same
 * rate to time spent away. powerAddTime is the saved progress toward the next point and resets to
 * 0 whenever Power is at or above 5.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SaveControllerAttribute("PowerAddController")]
public class PowerAddController : ControllerBase
{
    protected ItemDataModule _itemDataModule;
    [JsonProperty]
    private int powerAddTime;
    public PowerAddController()
    {
        _itemDataModule = DataModuleManger.GetDataModule<ItemDataModule>();
        TaskManager.CreateTask(Update());
    }
    public void SetTime(DateTime dateTime)
    {
    }

    /// <summary>
    /// Seconds left until the next point; for example, 600 seconds elapsed gives 1200.
    /// </summary>
    public int PowerAddTime { get => 1800 - powerAddTime; }

    IEnumerator Update()
    {
        while (true)
        {
            yield return GameConfig.WaitForSecondsByOne;
            // Checked on every tick, so Power gained or spent affects the timer on the next
            // second.
            if (SingletonMono<GameManager>.Instance.PlayerInfo.GetResNum((int)ItemType.Power) < 5)
            {
                powerAddTime++;
                if (powerAddTime >= 1800)
                {
                    powerAddTime = 0;
                    SingletonMono<GameManager>.Instance.PlayerInfo.AddRes((int)ItemType.Power, 1, false);
                }
            }
            else
            {
                if (powerAddTime != 0)
                {
                    powerAddTime = 0;
                }
            }
        }
    }

    public async void ShowNoPowerTip(Action CallBack=null)
    {
        ItemDataItem itemPower = _itemDataModule.GetData((int)ItemType.Power);
        var view = await SingleBase<UIManager>.getInstance.Open<UIAddPowerView>();
        view.RefreshUI("您的体力不足", itemPower, CallBack);
    }

    public async void ShowAddPowerTip()
    {
        var shopController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<ShopController>();
        ItemDataItem itemPower = _itemDataModule.GetData((int)ItemType.Power);
        var view = await SingleBase<UIManager>.getInstance.Open<UIAddPowerView>();
        view.RefreshUI("购买体力", itemPower);
    }

    /// <summary>
    /// 离线体力计算
    /// </summary>
    /// <param name="offTime"></param>
    public void OfflineAddPower(int offTime)
    {
        int powerNum = SingletonMono<GameManager>.Instance.PlayerInfo.GetResNum((int)ItemType.Power);
        if (powerNum < 5)
        {
            int addNum = 0;
            int diffTime = 30 * 60;
            if (offTime >= diffTime)
            {
                // Whole half-hours become points and the remainder carries into the timer. With 2
                // Power and 4000 s away, 2 points are added and 400 s carry over. If the carried
                // total reaches 1800, the online loop grants the next point on its next tick.
                addNum = offTime / diffTime;//每半个小时加一个体力
                powerAddTime += offTime % diffTime;
            }
            else
            {
                powerAddTime += offTime;
            }
            // The total is capped at 5. With 3 Power and 7200 s away, 4 points would give 7, so
            // only 2 are added and the timer resets.
            if (addNum + powerNum >= 5)
            {
                powerAddTime = 0;
                addNum = 5 - powerNum;
            }
            SingletonMono<GameManager>.Instance.PlayerInfo.AddRes((int)ItemType.Power, addNum, false);
        }
        else
        {
            powerAddTime = 0;
        }
    }
}
