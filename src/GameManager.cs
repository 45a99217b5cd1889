/*
 * Boots the game as a singleton MonoBehaviour and owns the long-lived managers. Awake calls Init,
 * which sets up sound, data modules, controllers, player and ranking data, preloads views, opens
 * the main view and wires event handlers before setting isInit. A battle goes through CreateRoom,
 * StartGame, EndGame and BattleRelease: they build a RoomManager, turn on server-time polling, end
 * the battle, then drop the room and save. GameTime is a clock that Update advances one second at
 * a time and that server-time replies overwrite. Pausing the app saves data and stamps the offline
 * time, and resuming passes the seconds away to matching, power and any live battle.
 */
using System;
using System.Threading.Tasks;
using Common;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : SingletonMono<GameManager>
{
    /// <summary>
    /// Passed to UIManager as its root; BattleManager also spawns error markers and penalty items
    /// under it.
    /// </summary>
    public RectTransform UIRoot;

    public RectTransform PopupRoot;

    public RectTransform CutScenesRoot;

    /// <summary>
    /// Closed at the end of Init.
    /// </summary>
    public UILoadingView UiLoadingView;

    /// <summary>
    /// 机器人管理类
    /// </summary>
    public RobotManager RobotManager { get; private set; }

    /// <summary>
    /// 房间系统
    /// </summary>
    public RoomManager RoomManager { get; private set; }

    /// <summary>
    /// 控制器管理
    /// </summary>
    public ControllerManager ControllerManager { get; private set; }

    /// <summary>
    /// 玩家信息
    /// </summary>
    public PlayerInfo PlayerInfo { get; private set; }

    /// <summary>
    /// 排位信息
    /// </summary>
    public RankingManager RankingManager { get; private set; }

    public int OffLineTime { get; private set; }

    /// <summary>
    /// 匹配系统
    /// </summary>
    public MatchingManager MatchingManager { get; private set; } = new MatchingManager();

    /// <summary>
    /// Set at the end of Init; before that, pause and resume skip the offline stamp and
    /// CheckOffLine, which use managers that Init creates.
    /// </summary>
    private bool isInit;

    /// <summary>
    /// Init is async void, so Awake returns at Init's first pending await and the rest of the setup
    /// finishes later.
    /// </summary>
    protected override async void Awake()
    {
        base.Awake();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Init();
    }

    /// <summary>
    /// Loads each view listed by PreLoadModule one at a time, awaiting each, and hides any that
    /// come back active.
    /// </summary>
    protected async Task PreLoadViews()
    {
        var preLoadItems = DataModuleManger.GetDataModule<PreLoadModule>().GetDataAll();

        foreach (var item in preLoadItems)
        {
            var view = await SingleBase<UIManager>.getInstance.GetView(item.DataTemp.ViewName);

            if (view.gameObject.activeSelf)
            {
                view.Show(false);
            }
        }
    }

    /// <summary>
    /// Data modules are registered before anything that reads DataModuleManger, and the main view
    /// opens only after preloading. CheckOffLine comes after the controllers exist, because its
    /// callback uses them.
    /// </summary>
    protected async void Init()
    {
        SDKManager.Init();

        // Anchors the one-second tick in Update.
        nowTime = Time.time;
        // 服务器时间返回前先用本机时间，签到等检查才有日期
        GameTime = DateTime.Now;

        // IsLoginNotNetWork is set when the game starts without a network and is cleared by
        // OnActionOnHaveNetChange once a connection is reported.
        if (!NetAvailable)
        {
            IsLoginNotNetWork = true;
        }

        SingleBase<SoundManager>.getInstance.Init();
        SingleBase<SoundManager>.getInstance.PlaySound(SoundName.BGM, true);

        //注册数据管理类
        await SingleBase<DataModuleManger>.getInstance.RegisterDataModule();

        //控制器管理
        ControllerManager = new ControllerManager();
        //界面管理器初始化
        SingleBase<UIManager>.getInstance.SetUIRoot(UIRoot);

        PlayerInfo = PlayerInfo.Init();
        RankingManager = RankingManager.Deserialize();

        await PreLoadViews();

        var uimainview = await SingleBase<UIManager>.getInstance.Open<UIMainView>();
        await uimainview.Init();

        //开启排位系统
        RobotManager = new RobotManager();

        // Both opera events lead to StartGame, so CreateRoom must have built a room before either
        // of them fires.
        ControllerManager.GetController<OperaController>().ActionOnOperaFrontComplate += OnActionOnOperaFrontComplate;
        ControllerManager.GetController<OperaController>().ActionOnStartSearchGame+= OnActionOnStartSearchGame;

        // Replaces the field-initialised instance with the one Init returns, then subscribes to
        // it.
        MatchingManager = MatchingManager.Init();
        MatchingManager.ActionOnMatchingResult += MatchingManagerOnActionOnMatchingResult;

        EventManager.ActionOnHaveNetChange += OnActionOnHaveNetChange;
        // Seeds rank data with the player's cumulative score and refreshes PlayerInfo's rank
        // before CheckRankReward reads RankIndex.
        DataModuleManger.GetDataModule<RankDataModule>().InitRankData(PlayerInfo.ID, PlayerInfo.CumulativeScore);
        DataModuleManger.GetDataModule<RankDataModule>().OnRank(PlayerInfo.ID, PlayerInfo.CumulativeScore);
        PlayerInfo.RefreshRank();

        CheckRankReward();
        CheckOffLine();
        
        ControllerManager.GetController<SevenDayController>().Anlyze();

        // Raised before the loading view closes; pause and resume handling is active from here on.
        isInit = true;
        UiLoadingView.Close();
        SDKManager.LogEvent("GameStart", "");
    }

    /// <summary>
    /// Only the change to online is handled; losing the network later does not set
    /// IsLoginNotNetWork again.
    /// </summary>
    private async void OnActionOnHaveNetChange(bool isHaveNet)
    {
        if (isHaveNet)
        {
            IsLoginNotNetWork = false;
        }
    }

    /// <summary>
    /// Returns true and loads LastOfflineTime when a stamp is saved under OfflineTime. Otherwise it
    /// falls back to GameTime and returns false, so a first launch reports no gap. The stamp is
    /// written with DateTime.ToString and read with DateTime.Parse, both in the current culture.
    /// </summary>
    bool GetOffLineTime()
    {
        var str = PlayerPrefs.GetString("OfflineTime", string.Empty);
        if (!string.IsNullOrEmpty(str))
        {
            LastOfflineTime = DateTime.Parse(str);
            return true;
        }

        LastOfflineTime = GameTime;
        return false;
    }

    /// <summary>
    /// Measures the gap since the saved stamp once the server time arrives, e.g. a stamp of
    /// 10:00:00 and a server time of 10:05:30 give 330 seconds. That value goes to matching, power
    /// regeneration and any live battle. The rank timer starts whether or not a stamp existed.
    /// </summary>
    void CheckOffLine()
    {
        GameTool.GetServetTime((isServer, time) =>
        {
            // isServer is not checked; whatever time the helper passes becomes GameTime.
            GameTime = time;

            if (GetOffLineTime())
            {
                var offlineSeconds = (int)(SingletonMono<GameManager>.Instance.GameTime - SingletonMono<GameManager>.Instance.LastOfflineTime).TotalSeconds;
                // A clock that moved backwards gives a negative gap, which is floored to zero.
                if (offlineSeconds < 0)
                {
                    offlineSeconds = 0;
                }
                MatchingManager.OffLine(offlineSeconds);
                var powerAddController = ControllerManager.GetController<PowerAddController>();
                powerAddController.OfflineAddPower(offlineSeconds);
                powerAddController.SetTime(GameTime);

                // A battle can still be running when the app resumes; its countdown loses the
                // offline seconds too.
                if (RoomManager != null)
                {
                    if (RoomManager.BattleManager != null)
                    {
                        RoomManager.BattleManager.OffLine(offlineSeconds);
                    }
                }
            }

            ControllerManager.GetController<RankController>().StartTime();
        });
    }


    private void OnActionOnOperaFrontComplate(int chapterId, int chapterGameId, int levelID)
    {
        StartGame();
    }

    void MatchingManagerOnActionOnMatchingResult(int roomID, ActorBattleData[] actors)
    {
    }

    private void OnActionOnStartSearchGame(int chapterId)
    {
        StartGame();
    }

    /// <summary>
    /// Builds a new RoomManager and its battle, replacing any earlier room without BattleRelease.
    /// PVP adds each entry of actors, so actors must not be null there; PVE adds only the local
    /// player.
    /// </summary>
    public void CreateRoom(int roomID, int chapterId, int chapterGameId, GameType gameType, BattleType battleType,
        ActorBattleData[] actors = null, params int[] levelId)
    {
        RoomManager = new RoomManager(roomID, chapterId, chapterGameId, gameType, battleType, levelId);

        RoomManager.InitBattle();

        if (battleType == BattleType.PVP)
        {
            for (int i = 0; i < actors.Length; i++)
            {
                RoomManager.AddActorBattleData(actors[i]);
            }
        }
        else if (battleType == BattleType.PVE)
        {
            RoomManager.AddActor(PlayerInfo);
        }
    }

    /// <summary>
    /// Needs a room from CreateRoom; it starts the room, raises the start event and turns on
    /// server-time polling in Update.
    /// </summary>
    public void StartGame()
    {
        RoomManager.StartGame();

        EventManager.TriggerActionOnStartGame();

        StartGetSeverTime();
    }

    /// <summary>
    /// 失败 重新开始
    /// </summary>
    public void RestartGame(int chapterId, int chapterGameId, int levelID, GameType gameType)
    {
        // A retry uses room ID 1 and PVE, then starts through the same handlers the opera events
        // use.
        CreateRoom(1, chapterId, chapterGameId, gameType, BattleType.PVE, null, levelID);

        if (gameType == GameType.Level)
        {
            OnActionOnOperaFrontComplate(chapterId, chapterGameId, levelID);
        }
        else if(gameType == GameType.SearchLevel)
        {
            OnActionOnStartSearchGame(chapterId);
        }
    }

    /// <summary>
    /// Does nothing without a room. The room stays set after this until BattleRelease clears it.
    /// </summary>
    public void EndGame(bool isResult = true)
    {
        if (RoomManager != null)
        {
            RoomManager.BattleEnd(isResult);
            EventManager.TriggerActionOnBattleEnd();
        }
    }

    /// <summary>
    /// Turns off time polling. For PVP a loss starts the matching cooldown, then rank and rewards
    /// are refreshed. The release event fires before RoomManager.BattleRelease, then the room is
    /// dropped and data is saved. The UI goes to the opera or the main view even when there was no
    /// room.
    /// </summary>
    public void BattleRelease(bool isShowOpera, bool isExit)
    {
        EndGetSeverTime();

        if (RoomManager != null)
        {
            //计算排位积分
            if (RoomManager.BattleType == BattleType.PVP)
            {
                if (RoomManager.GameResult == GameResult.Lose)
                {
                    MatchingManager.StartMatchingCD(true);
                }

                PlayerInfo.RefreshRank();

                CheckRankReward();
            }

            EventManager.TriggerActionOnBattleRelease();

            RoomManager.BattleRelease(isShowOpera, isExit);

            RoomManager = null;

            SaveData();
        }

        if (isShowOpera)
        {
            ControllerManager.GetController<OperaController>().ShowOperaBack(isExit);
        }
        else
        {
             SingleBase<UIManager>.getInstance.Open<UIMainView>();
        }
    }

    /// <summary>
    /// Reports true when any reward for the player's RankIndex has not been received. It reports
    /// false when all have been received or the list is empty, and the loop stops at the first one
    /// not received.
    /// </summary>
    public void CheckRankReward()
    {
        var list = DataModuleManger.GetDataModule<RankRewardDataModule>().GetRankRewardList(PlayerInfo.RankIndex);
        
        var controller = ControllerManager.GetController<RankController>();
        var noGet = false;
        for (int i = 0; i < list.Count; i++)
        {
            if (!controller.IsReceived(list[i].DataTemp.ID))
            {
                noGet = true;
                break;
            }
        }

        EventManager.TriggerActionOnRankReward(noGet);
    }

    public void CheckReonline()
    {
    }

    /// <summary>
    /// Skipped until Init has created ControllerManager.
    /// </summary>
    public void SaveData()
    {
        if (ControllerManager != null)
        {
            ControllerManager.SaveAllData();
            PlayerInfo.OnSerializable();
            MatchingManager.SaveData();
        }
    }

    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
        SaveData();
    }

    /// <summary>
    /// On pause, data is saved and GameTime is stamped for the offline check once Init is done. The
    /// PVP result is also stored: 0 for a finished win, 1 for a loss or an unfinished battle, and
    /// -1 when there is no PVP room. On resume after Init, CheckOffLine applies the time away.
    /// </summary>
    protected override void OnApplicationPause(bool isPause)
    {
        base.OnApplicationPause(isPause);

        EventManager.Call(EventManager.APPLICATION_PAUSE, isPause);

        if (!isPause)
        {
            if (isInit)
            {
                CheckOffLine();
            }

        }
        else
        {
            SaveData();
            
            if (isInit)
            {
                PlayerPrefs.SetString("OfflineTime", GameTime.ToString());
            }

            var isNeedChecKResult = RoomManager != null && RoomManager.BattleType == BattleType.PVP;

            int lastResult = -1;
            if (isNeedChecKResult)
            {
                if (RoomManager.IsBattleEnd)
                {
                    lastResult = RoomManager.GameResult == GameResult.Win ? 0 : 1;
                }
                else
                {
                    lastResult = 1;
                }
            }

            PlayerPrefsTools.SetData(PlayerPrefsKey.LastBattleResult, lastResult);
        }
    }
    #region 时间相关


    /// <summary>
    /// True between StartGame and BattleRelease; it gates server-time polling and network-state
    /// updates in Update.
    /// </summary>
    bool isStartGetSever = false;

    public DateTime LastOfflineTime { get; protected set; }

    /// <summary>
    /// A calendar clock separate from BattleManager's countdown; Update advances it and server-time
    /// replies overwrite it.
    /// </summary>
    public DateTime GameTime { get; protected set; }

    /// <summary>
    /// 开启获取服务器时间
    /// </summary>
    public void StartGetSeverTime()
    {
        isStartGetSever = true;
    }

    /// <summary>
    /// 结束获取网络时间
    /// </summary> 
    public void EndGetSeverTime()
    {
        isStartGetSever = false;
    }

    protected override void Update()
    {
        base.Update();

        if (isStartGetSever)
        {
            // Polls server time every pingTime seconds, 2 by default.
            if (Time.time - tempPingTime >= pingTime)
            {
                tempPingTime = Time.time;
                GetSeverTime();
            }

            // IsHaveNet is assigned only when its value changes, so the change event fires once
            // per switch and not every frame.
            if (Application.internetReachability == NetworkReachability.NotReachable || !canPing)
            {
                if (IsHaveNet)
                {
                    IsHaveNet = false;
                }
            }
            else if (canPing && !IsHaveNet)
            {
                IsHaveNet = true;
            }
        }

        // At most one second is added per frame and nowTime resets to now, so a 3.4-second frame
        // adds one second.
        if (Time.time - nowTime >= 1)
        {
            nowTime = Time.time;
            GameTime = GameTime.AddSeconds(1);
        }
    }

    float pingTime = 2f;
    string pingAddress = "http://www.baidu.com";
    /// <summary>
    /// PingNetAddress multiplies this by 10 to get its wait limit.
    /// </summary>
    private int pintTimeOut = 1;
    float tempPingTime;
    bool isHaveNet;

    /// <summary>
    /// The setter raises the network-change event on every assignment.
    /// </summary>
    public bool IsHaveNet
    {
        get { return isHaveNet; }
        protected set
        {
            isHaveNet = value;
            EventManager.TriggerActionOnHaveNetChange(isHaveNet);
        }
    }

    public bool IsLoginNotNetWork { get; private set; }

    /// <summary>
    /// Sets canPing from a ping to pingAddress. With pintTimeOut 1 the limit is 10, and addTime
    /// passes it on the twelfth wait, so canPing becomes false if the ping is still not done. The
    /// ping is destroyed on both paths.
    /// </summary>
    IEnumerator PingNetAddress()
    {
        Ping ping = new Ping(pingAddress);

        int requestCount = pintTimeOut * 10;
        int addTime = 0;
        while (!ping.isDone)
        {
            yield return GameConfig.WaitForSecondsByDot;

            if (addTime > requestCount)
            {
                canPing = false;
                ping.DestroyPing();
                yield break;
            }

            addTime++;
        }

        if (ping.isDone)
        {
            canPing = true;
            ping.DestroyPing();
        }
    }

    bool isFirstGetTime = true;

    /// <summary>
    /// The reply's time becomes GameTime on both paths; isGetTime only sets canPing, which Update
    /// turns into IsHaveNet.
    /// </summary>
    void GetSeverTime()
    {
        GameTool.GetServetTime((isGetTime, time) =>
        {
            if (isGetTime)
            {
                canPing = true;
                GameTime = time;

                if (isFirstGetTime)
                {
                    isFirstGetTime = false;
                }
            }
            else
            {
                GameTime = time;
                canPing = false;
            }
        });
    }
    #endregion

    #region 网络状态监测

    /// <summary>
    /// Time.time at the last one-second tick in Update.
    /// </summary>
    private float nowTime;

    /// <summary>
    /// Set by server-time replies and PingNetAddress; while it is false, Update reports no network
    /// even when reachability is fine.
    /// </summary>
    bool canPing;

    /// <summary>
    /// Reflects only the device's reachability state, not whether any host answers.
    /// </summary>
    public static bool NetAvailable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }
    #endregion

    #region 事件传递

    /// <summary>
    /// 消除大量人员 观众退场
    /// </summary>
    public void InvokeOnEliminateActor(List<int> listActor)
    {
        EventManager.TriggerActionOnEliminateActor(listActor);
    }

    /// <summary>
    /// 游戏开始 通知观众开始做表情
    /// </summary>
    public void InvokeOnStartBattle()
    {
        EventManager.TriggerActionOnStartBattle();
    }

    /// <summary>
    /// 通知是否找到正确的角色
    /// </summary>
    public void InvokeOnSelectPlayerResult(bool isSelect, int actorId)
    {
        EventManager.TriggerActionOnSelectPlayerResult(isSelect, actorId);
    }

    public void InvokeOnSelectPlayer(bool isCanSelect)
    {
        EventManager.TriggerActionOnSelectPlayer(isCanSelect);
    }
    #endregion
}
