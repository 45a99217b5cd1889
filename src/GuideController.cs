/*
 * Sorts the new-user guides into lists by trigger type when it is built, then starts the first
 * unfinished guide for a trigger, such as game start, entering home, reaching a player level, or
 * finishing another guide. nowGuideDataItem and indexNowStep hold the active guide and its step.
 * OnComplateStep moves one step forward each time it is called. UI steps are shown in UIGuideView,
 * and well steps switch a scene object and go straight on. When no step is left, the guide id is
 * recorded, ActionOnComplateGuide is raised and any guide chained to it begins. complateGuide is
 * the only field marked for JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[SaveControllerAttribute("GuideManager")]
public class GuideController : ControllerBase
{
    protected NewUserGuideListDataModule _newUserGuideListDataModule;

    /// <summary>
    /// Guides grouped by trigger type; within a group they keep the order of the data table, and
    /// the first unfinished one wins.
    /// </summary>
    protected Dictionary<TriggerType, List<NewUserGuideDataItem>> dicDataGuide= new Dictionary<TriggerType, List<NewUserGuideDataItem>>();
    protected NewUserGuideDataItem nowGuideDataItem;
    /// <summary>
    /// Index into nowGuideDataItem.listContain of the step now being shown, or -1 before the first
    /// step.
    /// </summary>
    protected int indexNowStep;
    /// <summary>
    /// Only completed guide ids are saved; a guide stopped midway restarts from its first step.
    /// </summary>
    [JsonProperty]
    private List<int> complateGuide = new List<int>();//完成的引导
    public GuideController()
    {
       // Init ends with OnGameEnter, so a StartGame guide can already begin while the controller
       // is being built.
       Init();
    }
    public void Init()
    {
        _newUserGuideListDataModule = DataModuleManger.GetDataModule<NewUserGuideListDataModule>();
        var list = DataModuleManger.GetDataModule<NewUserGuideDataModule>().GetDataAll();
        foreach (var item in list)
        {
            // The integer TriggerType column is cast to the enum and used as the key. Rows with
            // the same value are added to one list in the order the table returns them.
            if (!dicDataGuide.TryGetValue((TriggerType)item.DataTemp.TriggerType, out List<NewUserGuideDataItem> itemList))
            {
                itemList = new List<NewUserGuideDataItem>();
                dicDataGuide[(TriggerType)item.DataTemp.TriggerType] = itemList;
            }
            itemList.Add(item);
        }
        OnGameEnter();
    }
    private void InstanceOnActionOnEnterHome()
    {
        if (dicDataGuide.TryGetValue(TriggerType.EnterHome, out List<NewUserGuideDataItem> list))
        {
            foreach (var item in list)
            {
                if (!IsComplateGuide(item.DataTemp.ID))
                {
                    OnStartGuide(item);
                    return;
                }
            }
        }
    }

    private void InstanceOnActionOnAddRes(int type, int num, int id)
    {
    }

    private void ActorOnActionOnLevelUpEvent(int playerLevel)
    {
        if (dicDataGuide.TryGetValue(TriggerType.PlayerLevel, out List<NewUserGuideDataItem> list))
        {
            foreach (var item in list)
            {
                // Only guides whose TriggerNum equals the new level qualify. For example, reaching
                // level 5 starts the first unfinished guide with TriggerNum 5, and guides for
                // other levels are ignored.
                if (item.DataTemp.TriggerNum == playerLevel)
                {
                    if (!IsComplateGuide(item.DataTemp.ID))
                    {
                        OnStartGuide(item);
                        return;
                    }
                }
            }
        }
    }

    public void OnGameEnter()
    {
        if (dicDataGuide.TryGetValue(TriggerType.StartGame, out List<NewUserGuideDataItem> list))
        {
            foreach (var item in list)
            {
                if (!IsComplateGuide(item.DataTemp.ID))
                {
                    OnStartGuide(item);
                    return;
                }
            }
        }
    }

    public event Action<int> ActionOnComplateGuide;

    public bool IsComplateGuide(int guideId)
    {
        return complateGuide.Contains(guideId);
    }

    protected void OnStartGuide(NewUserGuideDataItem dataItem)
    {
        nowGuideDataItem = dataItem;
        // Starts at -1 so OnComplateStep advances to step 0.
        indexNowStep = -1;
        OnComplateStep();
    }

    protected void OnComplateGuide(int guideId)
    {
        if (IsComplateGuide(guideId))
        {
            return;
        }
        // Recorded before raising the event, so listeners and the chained-guide lookup already see
        // it as complete.
        complateGuide.Add(guideId);
        // Exceptions from listeners are logged rather than thrown, so the search for a chained
        // guide still runs.
        try
        {
            ActionOnComplateGuide?.Invoke(guideId);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        if (dicDataGuide.TryGetValue(TriggerType.ComplateGuild, out List<NewUserGuideDataItem> list))
        {
            foreach (var item in list)
            {
                if (!IsComplateGuide(item.DataTemp.ID))
                {
                    // A chained guide starts when its TriggerNum equals the id of the guide just
                    // finished.
                    if (item.DataTemp.TriggerNum == nowGuideDataItem.DataTemp.ID)
                    {
                        OnStartGuide(item);
                        return;
                    }
                }
            }
        }
    }

    #region 引导操作
    public void OnSkip()
    {
        OnComplateGuide(nowGuideDataItem.DataTemp.ID);
    }

    /// <summary>
    /// Each call moves forward exactly one step. indexNowStep is increased before awaiting the
    /// view. A UIGuide step stops here until this method is called again, while a GuideWells step
    /// continues on its own.
    /// </summary>
    public async void OnComplateStep()
    {
        var nextStep = GetNextGuideStep();
        if (nextStep != null)
        {
            indexNowStep++;
            var view = await SingleBase<UIManager>.getInstance.Open<UIGuideView>();
            switch ((GuideType)nextStep.DataTemp.GuideType)
            {
                case GuideType.UIGuide:
                    {
                        view.RefreshUI(nextStep);
                    }
                    break;
                // 出井 
                case GuideType.GuideWells:
                    {
                        SingleBase<UIManager>.getInstance.Close<UIGuideView>();
                        var guideEnemy = GameObject.Find("GuideEnemy");
                        if (guideEnemy != null)
                        {
                            var well = guideEnemy.transform.Find("GroupWell");
                            // SystemName "0" hides GroupWell and "1" shows it. Any other value, or
                            // a scene without a GuideEnemy object, leaves it unchanged, and the
                            // step still counts as done.
                            if (nextStep.DataTemp.SystemName == "0")
                            {
                                well.gameObject.SetActive(false);
                            }
                            else if (nextStep.DataTemp.SystemName == "1")
                            {
                                well.gameObject.SetActive(true);
                            }
                        }
                        // Recursion moves straight on to the next step. If this was the last one,
                        // the guide is completed.
                        OnComplateStep();
                    }
                    break;
            }
            return;
        }
        // No further step means the whole guide is complete.
        OnComplateGuide(nowGuideDataItem.DataTemp.ID);

    }

    public bool GetCanSkip()
    {
        var isSkip = false;
        // IsForce 1 means the guide cannot be skipped; any other value allows it.
        if (nowGuideDataItem.DataTemp.IsForce == (int)CommonBool.True)
        {
            isSkip = false;
        }
        else
        {
            isSkip = true;
        }
        return isSkip;
    }
    #endregion

    protected NewUserGuideListDataItem GetNextGuideStep()
    {
        NewUserGuideListDataItem dataItem = null;
        var indexStep = indexNowStep + 1;
        // Returns null once the next index reaches the step count. For example, with three steps
        // and indexNowStep 2, index 3 gives null, and OnComplateStep then completes the guide.
        if (indexStep < nowGuideDataItem.listContain.Count)
        {
            dataItem = _newUserGuideListDataModule.GetData(nowGuideDataItem.listContain[indexStep]);
        }
        return dataItem;
    }
}
