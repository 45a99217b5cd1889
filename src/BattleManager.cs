/*
 * Runs one battle's countdown and the player's penalty meter, and hands level content to
 * LevelManager for Level games or SearchLevelManager otherwise. Init must run first: it builds the
 * content manager, sets AllGameTime from the level time limits and fills GameTime from it.
 * AddGameTime and SetBattleTime move the countdown; AddGameTime also drives the low-time warning
 * and the resurrection or end-of-game step at zero. Taps reported through OnPenaltyValue raise
 * PenaltyValue, a repeating task started there drains it, and BattleExit stops that task and
 * releases the level content.
 */
using System.Collections;
using System.Threading.Tasks;
using Common;
using UnityEngine;
using Newtonsoft.Json;


/// <summary>
/// Opt-in serialization writes only members marked JsonProperty, which in this class is
/// LevelManager alone.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class BattleManager
{
    /// <summary>
    /// 剩余游戏时间
    /// </summary>
    public int GameTime { get; private set; }

    /// <summary>
    /// 总的游戏时间
    /// </summary>
    public int AllGameTime { get; private set; }

    /// <summary>
    /// 游戏时间补充总量
    /// </summary>
    public int GameTimeInsertTotal { get; private set; }

    /// <summary>
    /// 时间条的值
    /// </summary>
    public float TimeSlider => (float)GameTime / AllGameTime;

    /// <summary>
    /// 惩罚值
    /// </summary>
    public float PenaltyValue { get; private set; }

    /// <summary>
    /// Init creates this only for GameType.Level, so it stays null in search-level battles.
    /// </summary>
    [JsonProperty]
    public LevelManager LevelManager { get; private set; }

    /// <summary>
    /// Set only by Init for GameType.SearchLevel; BattleExit releases it for every game type other
    /// than Level.
    /// </summary>
    public SearchLevelManager SearchLevelManager { get; private set; }

    /// <summary>
    /// Counts PVP penalties for this battle; Init resets it and OnPenalty increments it through
    /// GameManager's RoomManager.BattleManager rather than through this directly.
    /// </summary>
    public int PenaltyNum { get; set; }

    /// <summary>
    /// Must run before the time methods, because AllGameTime is the cap they clamp to. For Level
    /// the time limits of all loaded items are summed, e.g. 60 and 90 give AllGameTime 150,
    /// GameTime 150 and GameTimeInsertTotal 5. A game type that is neither Level nor SearchLevel
    /// leaves all three at zero.
    /// </summary>
    public async Task Init(GameType gameType)
    {
        PenaltyNum = 0;
        // Zeroed first because the Level branch accumulates into it.
        AllGameTime = 0;   
             
        if (gameType == GameType.Level)
        {
            LevelManager = new LevelManager();
            // Awaited because LevelDataItemArray is read straight after.
            await LevelManager.LoadLevel();
             
            for (int i = 0; i < LevelManager.LevelDataItemArray.Length; i++)
            {
                AllGameTime += LevelManager.LevelDataItemArray[i].DataTemp.Time;
            }
        }       
        else if (gameType == GameType.SearchLevel)
        {
            SearchLevelManager = new SearchLevelManager();
            // Takes the time limit from the manager's one LevelData entry, with no load awaited.
            AllGameTime = SearchLevelManager.LevelData.DataTemp.Time;
        }
        GameTime = AllGameTime;
        // Integer division: 150 gives 5, and anything under 30 gives 0.
        GameTimeInsertTotal = AllGameTime / 30;

        // Reads GameManager's RoomManager, so a room must exist before Init runs.
        SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>()
           .SetBattleType(SingletonMono<GameManager>.Instance.RoomManager.BattleType);
    }

    /// <summary>
    /// With isReset the value replaces GameTime, otherwise it is added, so a negative value
    /// subtracts. The result is clamped to 0..AllGameTime, e.g. 10 plus -15 ends at 0, and a reset
    /// to 500 with AllGameTime 150 ends at 150. No warning, sound or end-of-game step runs here.
    /// </summary>
    public void SetBattleTime(int time, bool isReset = false)
    {
        if (isReset)
        {
            GameTime = time;
        }
        else
        {
            GameTime += time;
        }

        if (GameTime < 0)
        {
            GameTime = 0;
            return;
        }
        if (GameTime > AllGameTime)
        {
            GameTime = AllGameTime;
        }
    }

    /// <summary>
    /// Every actor's find is broadcast, but a find mark is added only for the local player's ID,
    /// through LevelManager, which exists only in Level battles.
    /// </summary>
    public void OnActorFind(int actorID, int levelId, int groupIndex)
    {
        EventManager.TriggerActionOnActorFind(actorID, levelId, groupIndex);

        if (actorID == SingletonMono<GameManager>.Instance.PlayerInfo.ID)
        {
            LevelManager.AddFindMarkItem();
        }
    }

    public void OnCurLevelItemChange(int levelItemId)
    {
        SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>().OnChangeCurLevelItem();
        EventManager.TriggerActionOnCurLevelItemChange(levelItemId);
    }

    /// <summary>
    /// Chooses what to release from the current room's game type: Level releases LevelManager, any
    /// other type releases SearchLevelManager.
    /// </summary>
    public void BattleExit(bool isShowOpera, bool isExit)
    {
        if (SingletonMono<GameManager>.Instance.RoomManager.GameType == GameType.Level)
        {
            LevelManager.ReleaseLevelItem();
        }
        else
        {
            SearchLevelManager.ReleaseLevelItem();
        }

        // The penalty decay ends with the battle.
        if (yieldPenalty != null)
        {
            yieldPenalty.Stop();
            // Cleared so that a later OnPenaltyValue starts a fresh decay task.
            yieldPenalty = null;
        }

        SingleBase<UIManager>.getInstance.Close<UIBattleView>(null);
    }

    public void UseGameItem(int itemID, int users, int target)
    {
        if (users == SingletonMono<GameManager>.Instance.PlayerInfo.ID)
        {
            EventManager.TriggerActionOnUseGameItem(itemID, users, target);
        }
        else
        {
            EventManager.TriggerActionOnUseGameItem(itemID, users, target);
        }
    }

    /// <summary>
    /// GameTime value at the last warning tick; starts at 0.
    /// </summary>
    int lastTime = 0;

    /// <summary>
    /// Returns early when time is already out and add would not raise it, so the zero step is not
    /// repeated by later non-positive calls. Unlike SetBattleTime, the sum is not capped at
    /// AllGameTime.
    /// </summary>
    public void AddGameTime(int add)
    {
        if (add <= 0 && GameTime <= 0)
        {
            return;
        }

        GameTime += add;

        var isTimeWarning = false;
        // Warning thresholds: PVE Level at 20 or less, PVE SearchLevel at 30 or less, PVP at 60 or
        // less but only when GetSelfRank is greater than 1, so rank 1 with 10 left gets no
        // warning.
        if (SingletonMono<GameManager>.Instance.RoomManager.BattleType == BattleType.PVE)
        {
            if (SingletonMono<GameManager>.Instance.RoomManager.GameType == GameType.Level)
            {
                if (GameTime <= 20)
                {
                    isTimeWarning = true;
                }
            }
            else if (SingletonMono<GameManager>.Instance.RoomManager.GameType == GameType.SearchLevel && GameTime <= 30)
            {
                isTimeWarning = true;
            }
        }
        else if (SingletonMono<GameManager>.Instance.RoomManager.BattleType == BattleType.PVP)
        {
            if (SingletonMono<GameManager>.Instance.RoomManager.GetSelfRank > 1 && GameTime <= 60)
            {
                isTimeWarning = true;
            }
        }

        // The tick sound plays only when the shown second differs from the last tick, so it sounds
        // once a second however often this is called.
        if (isTimeWarning && lastTime != GameTime)
        {
            SingleBase<SoundManager>.getInstance.PlaySound(SoundName.Tiktok, false);
            lastTime = GameTime;
        }

        // The view gets the warning flag on every call, whether it is true or false.
        SingleBase<UIManager>.getInstance.GetView<UIBattleView>().PlayPropAnimation(isTimeWarning);

        // The warning check above saw the unclamped value; clamping here keeps GameTime from
        // staying negative.
        if (GameTime < 0)
        {
            GameTime = 0;
        }

        // At zero PVE opens the resurrection view, and any other battle type ends the game through
        // GameManager.
        if (GameTime <= 0)
        {
            if (SingletonMono<GameManager>.Instance.RoomManager.BattleType == BattleType.PVE)
            {
                SingleBase<UIManager>.getInstance.Open<UIResurrectionView>();
            }
            else
            {
                SingletonMono<GameManager>.Instance.EndGame();
            }
        }
    }

    /// <summary>
    /// Only PVE battles forward the pause to BattleController; other types ignore it here.
    /// </summary>
    public void OnBattlePause(bool isPause)
    {
        if (SingletonMono<GameManager>.Instance.RoomManager.BattleType == BattleType.PVE)
        {
            SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>().OnGamePause(isPause);
        }
    }

    /// <summary>
    /// Last tap position, stored for OnPenalty, which reads this field to place the penalty item.
    /// </summary>
    Vector3 touchPos;
    /// <summary>
    /// Handle of the decay task; non-null from its start until BattleExit stops and clears it.
    /// </summary>
    TaskManager.TaskState yieldPenalty;

    /// <summary>
    /// Each call adds 20 and the penalty fires at 50. With one 3-point drain between taps the
    /// values go 20, 17, 37, 34, then 54, which resets the meter to 0 and calls OnPenalty. The
    /// decay task starts on the first tap that stays below 50 and keeps running afterwards.
    /// </summary>
    public void OnPenaltyValue(Vector3 touchPos)
    {
        SingleBase<SoundManager>.getInstance.PlaySound(SoundName.FindError, false);

        // Stored before OnPenalty can run, because OnPenalty reads the field and takes no
        // parameter.
        this.touchPos = touchPos;

        PenaltyValue += 20f;
        
        if (PenaltyValue >= 50f)
        {
            PenaltyValue = 0;

            OnPenalty();
        }
        else if (yieldPenalty == null)
        {
            yieldPenalty = TaskManager.CreateTask(YieldPenalty(), true);
        }       

        // The screen tap is moved into world space with z flattened to 0, and the error marker is
        // spawned there under UIRoot.
        var point = Camera.main.ScreenToWorldPoint(touchPos); point.z = 0;
        PoolManager.Spawn<Transform>("UIClickErrorItem", "Prefab/UI/Item/", point, SingletonMono<GameManager>.Instance.UIRoot);
    }

    /// <summary>
    /// Subtracts only while the value is positive, then floors at zero, e.g. 2 minus 3 gives 0.
    /// </summary>
    public void OnReducePenalty(float value)
    {
        if (PenaltyValue > 0)
        {
            PenaltyValue -= value;
        }
        if (PenaltyValue < 0)
        {
            PenaltyValue = 0;
        }
    }

    /// <summary>
    /// Endless loop that drains 3 points after each GameConfig.WaitForSecondsByOne wait; it ends
    /// when BattleExit stops the task.
    /// </summary>
    IEnumerator YieldPenalty()
    {
        while (true)
        {
            yield return GameConfig.WaitForSecondsByOne;
            OnReducePenalty(3f);
        }
    }

    /// <summary>
    /// This is async void, so OnPenaltyValue returns before the pooled item has spawned. PVE shows
    /// the item with 30 at the stored tap position and tells BattleController; PVP increments
    /// PenaltyNum and shows the penalty mask.
    /// </summary>
    private async void OnPenalty()
    {
        if (SingletonMono<GameManager>.Instance.RoomManager.BattleType == BattleType.PVE)
        {
            var penaltyItem = await PoolManager.Spawn<UIPenaltyItem>("UIPenaltyItem", "Prefab/UI/Item/", Vector3.zero,
                SingletonMono<GameManager>.Instance.UIRoot);

            penaltyItem.Show(30, touchPos);
            SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>().ShowPenaltyPVE();
        }
        else if (SingletonMono<GameManager>.Instance.RoomManager.BattleType == BattleType.PVP)
        {
            SingletonMono<GameManager>.Instance.RoomManager.BattleManager.PenaltyNum++;
            SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>().ShowPenaltyMask(true);
        }
    }

    /// <summary>
    /// Negates the seconds for BattleTimeChange, e.g. 45 seconds away becomes BattleTimeChange(-45,
    /// false), and skips this while BattleController reports the game paused.
    /// </summary>
    public void OffLine(int time)
    {
        if (!SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>().IsGamePause)
        {
            SingletonMono<GameManager>.Instance.ControllerManager.GetController<BattleController>()
                .BattleTimeChange(-time, false);
        }
    }
}
