/*
 * Runs a simulated ranked matchmaking flow. StartMatching checks the cooldown, an open room and a
 * running search, then a coroutine counts down a random wait and builds a room from robots plus
 * the player. YieldStartGame then closes the result view behind a curtain cutscene and starts the
 * game. A separate 60-second cooldown blocks new searches; it is the only value saved to
 * PlayerPrefs, and OffLine rebuilds it after time spent away. Losing the network stops a search in
 * progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

[JsonObject(MemberSerialization.OptIn)]
public class MatchingManager
{
    /// <summary>
    /// Under opt-in serialization this is the only persisted member, so a search in progress and
    /// the robot list are never restored from saved data.
    /// </summary>
    [JsonProperty]
    public int MatchingCD
    {
        get; private set;
    }

    /// <summary>
    /// Raised by MatchingResult with the value 1 and the full participant array, robots first and
    /// the player last.
    /// </summary>
    public event Action<int, ActorBattleData[]> ActionOnMatchingResult;

    TaskManager.TaskState matching;
    TaskManager.TaskState yieldMatchingCd;

    /// <summary>
    /// Replaced, not appended to, by each MatchingResult, and cleared by YieldStartGame after the
    /// room has been created.
    /// </summary>
    public List<ActorBattleData> ListActorInfo = new List<ActorBattleData>();

    /// <summary>
    /// Missing or unreadable saved JSON both fall back to a fresh manager with no cooldown. Each
    /// call subscribes the returned instance to network changes, so creating more than one leaves
    /// every instance subscribed.
    /// </summary>
    public static MatchingManager Init()
    {
        MatchingManager instance = null;

        string dataJson = PlayerPrefsTools.GetData("MatchingDataJson", "");
        if (string.IsNullOrEmpty(dataJson))
        {
            instance = new MatchingManager();
        }
        else
        {
            try
            {
                instance = JsonConvert.DeserializeObject<MatchingManager>(dataJson);
            }
            catch
            {
                instance = new MatchingManager();
            }
        }

        EventManager.ActionOnHaveNetChange += instance.InstanceOnActionOnHaveNetChange;

        return instance;
    }

    private void InstanceOnActionOnHaveNetChange(bool isHaveNet)
    {
        if (!isHaveNet)
        {
            StopMatching();
        }
    }

    /// <summary>
    /// time is the number of seconds spent away. After a loss or an unfinished round the cooldown is
    /// rebuilt as 60 minus that time, e.g. 25 seconds away leaves 35; a win clears it; with no
    /// recorded result the saved cooldown is reduced and floored at zero.
    /// </summary>
    public void OffLine(int time)
    {
        // Battle results are applied only when no room is open; with a room open, the saved
        // cooldown is kept and only resumed below.
        if (GameManager.Instance.RoomManager == null)
        {
            int battleResult = PlayerPrefsTools.GetData("LastBattleResult", -1);
            if (battleResult > -1)
            {
                if (battleResult == 1)// 失败或未打完
                {
                    if (time < 60)
                    {
                        MatchingCD = 60 - time;
                    }
                    else
                    {
                        MatchingCD = 0;
                    }
                }
                else if (battleResult == 0)// 胜利
                {
                    MatchingCD = 0;
                }
            }
            else
            {
                MatchingCD -= time;
                if (MatchingCD < 0)
                {
                    MatchingCD = 0;
                }
            }
        }

        // Resumes the countdown from the recomputed value instead of resetting it to 60.
        if (MatchingCD > 0)
        {
            StartMatchingCD(false);
        }
    }

    public void StartMatching()
    {
        // The cooldown is checked first and opens its own view; an open room or a running search
        // only shows a tip and does nothing else.
        if (MatchingCD > 0)
        {
            UIManager.getInstance.Open<UIMatchingCDView>();
        }
        else
        {
            if (GameManager.Instance.RoomManager != null)
            {
                PopupBoxManager.ShowTip("当前正在游戏中···");
            }
            else if (IsMatching)
            {
                PopupBoxManager.ShowTip("当前正在匹配中···");
            }
            else
            {
                Matching();
            }
        }
    }

    private void Matching()
    {
        // Set before the coroutine starts, so StartMatching calls made during the wait are
        // refused.
        IsMatching = true;
        matching = TaskManager.CreateTask(YieldMatching());

        UIManager.getInstance.GetView<UIRankView>().ChangeMatchState();
    }

    /// <summary>
    /// 匹配时长（秒）
    /// </summary>
    public int MatchDuration { get; private set; }
    public bool IsMatching { get; private set; }
    IEnumerator YieldMatching()
    {
        // Random.Range with int arguments excludes the upper bound, so a range of 5 and 10 gives a
        // wait of 5 to 9 seconds.
        MatchDuration = UnityEngine.Random.Range(GameConfig.MatchingTimerRange[0], GameConfig.MatchingTimerRange[1]);
        // The view is looked up once, so if it is absent at the start no refresh happens during
        // the whole wait.
        UIRankView view = UIManager.getInstance.GetView<UIRankView>();
        if (view != null)
        {
            view.RefreshMatchingDuration();
        }

        while (MatchDuration > 0)
        {
            yield return GameConfig.WaitForSecondsByOne;
            MatchDuration--;

            if (view != null)
            {
                view.RefreshMatchingDuration();
            }
        }

        // Reached only when the countdown finishes; StopMatching halts the task before this point,
        // so no room is created.
        MatchingResult();
    }

    void StopMatching()
    {
        // IsMatching is cleared even when no task is running, and MatchDuration keeps its last
        // value.
        if (matching != null && matching.IsRuning)
        {
            matching.Stop();
            matching = null;
        }

        IsMatching = false;
    }

    private void MatchingResult()
    {
        ListActorInfo = GameManager.Instance.RobotManager.GetRobotByPlayerIndexRang(100);
        ListActorInfo.Add(new ActorBattleData(GameManager.Instance.PlayerInfo));

        // Listeners are notified before the room is created.
        ActionOnMatchingResult?.Invoke(1, ListActorInfo.ToArray());

        GameManager.Instance.CreateRoom(1, 0, 0, GameType.FindLevel, BattleType.PVP, ListActorInfo.ToArray());

        // The result view opens while the curtains cover the screen and plays its open animation
        // once they part.
        UICutScenesView.OnShow(CutScene.Curtains, () =>
        {
            UIManager.getInstance.Open<UIMatchingResultView>();
        }, () =>
        {
            UIManager.getInstance.GetView<UIMatchingResultView>().OnPlayOpenAnimation();
        });
    }

    /// <summary>
    /// Waits three seconds, then resets the search state before closing the result view; StartGame
    /// runs inside the closing curtain callback, after the view has closed.
    /// </summary>
    public async void YieldStartGame()
    {
        await Task.Delay(3000);

        ListActorInfo.Clear();
        IsMatching = false;

        Action onClosed = () =>
        {
            UICutScenesView.OnShow(CutScene.Curtains, () =>
            {
                UIManager.getInstance.GetView<UIMatchingResultView>().OnTriggerCloseAction();
                GameManager.Instance.StartGame();
            }, null);
        };
        UIManager.getInstance.Close<UIMatchingResultView>(onClosed);
    }

    /// <summary>
    /// Passing false keeps the current value, as OffLine does. Any running countdown is stopped
    /// first, so only one task decrements MatchingCD.
    /// </summary>
    public void StartMatchingCD(bool isResetCd = true)
    {
        if (isResetCd)
        {
            MatchingCD = 60;
        }

        if (MatchingCD > 0)
        {
            if (yieldMatchingCd != null && yieldMatchingCd.IsRuning)
            {
                yieldMatchingCd.Stop();
            }
            yieldMatchingCd = TaskManager.CreateTask(YieldMatchingCD());
        }
    }

    IEnumerator YieldMatchingCD()
    {
        // The controller is refreshed before the first tick, after every tick and once more after
        // reaching zero.
        GameManager.Instance.ControllerManager.GetController<RankController>().RefreshMatchingCD();

        while (MatchingCD > 0)
        {
            yield return GameConfig.WaitForSecondsByOne;
            MatchingCD--;

            GameManager.Instance.ControllerManager.GetController<RankController>().RefreshMatchingCD();
        }

        GameManager.Instance.ControllerManager.GetController<RankController>().RefreshMatchingCD();

        // Clearing the handle tells StartMatchingCD that no countdown is live.
        yieldMatchingCd = null;
    }

    /// <summary>
    /// Writes only MatchingCD, under the same key Init reads.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefsTools.SetData("MatchingDataJson", JsonConvert.SerializeObject(this));
    }
}
