/*
 * Picks robot opponents for a match and drives their behaviour through battle events.
 * GetRobotByPlayerIndexRang builds 1–3 robots and their ActorBattleData and keeps them in
 * dicRobotInfo. Battle start (PVP only) starts them and battle end stops them. Eliminated actors
 * are stopped and removed, and release clears them. Network loss pauses the robots. Reconnecting
 * charges the offline time to the battle clock and fast-forwards them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class RobotManager
{
    //匹配机器人表
    protected MatchRobotDataModule _matchRobotDataModule;

    //机器人表
    protected RobotDataModule _robotDataModule;

    /// <summary>
    /// Keyed by the robot's actor ID, the negated table ID, which matches BattleData.ActorInfo.ID.
    /// </summary>
    protected Dictionary<int, Robot> dicRobotInfo = new Dictionary<int, Robot>();

    public RobotManager()
    {
        _matchRobotDataModule = DataModuleManger.GetDataModule<MatchRobotDataModule>();
        _robotDataModule = DataModuleManger.GetDataModule<RobotDataModule>();

        // Subscribed for the manager's lifetime. The constructor never unsubscribes.
        EventManager.ActionOnStartGame += InstanceOnActionOnStartGame;
        EventManager.ActionOnBattleEnd += InstanceOnActionOnBattleEnd;
        EventManager.ActionOnStartBattle += InstanceOnActionOnStartBattle;
        EventManager.ActionOnBattleRelease += InstanceOnActionOnBattleRelease;
        EventManager.ActionOnEliminateActor += InstanceOnActionOnEliminateActor;
        EventManager.ActionOnHaveNetChange += InstanceOnActionOnHaveNetChange;
    }

    public List<ActorBattleData> GetRobotByPlayerIndexRang(int playerIndex)
    {
        List<ActorBattleData> listData = new List<ActorBattleData>();

        // A new match discards the previous robots without stopping them.
        dicRobotInfo.Clear();

        //根据玩家下标获取机器人随机池
        MatchRobotDataItem dataItem = _matchRobotDataModule.GetDataByPlayerIndexRange(playerIndex);

        // Reseeds Unity's global generator from the clock, which also affects every later Random
        // call elsewhere.
        UnityEngine.Random.InitState((int) DateTime.Now.Ticks);
        //匹配1-3个机器人
        int randomCount = Random.Range(1, 4);

        List<int> listId = GameTool.GetRandomIdByWeight(dataItem.listRobotId, dataItem.listRobotWeight, randomCount, true);

        int randomTime = 0;
        List<RobotDataItem> listInUse = new List<RobotDataItem>();
        int indexRandom = 0;

        foreach (int id in listId)
        {
            //根据随机到的id，获取其下的机器人组
            List<RobotDataItem> listRobot = _robotDataModule.GetListRobotByLevel(id);
            
            // Up to 200 random draws are made to find a robot not already chosen.
            randomTime = 200;
            RobotDataItem dataInfo = null;
            //从机器人组中随机发人，如果发到已经发过的人，那么再随机一遍。如果次数用完，那么完成这次发牌。
            do
            {
                indexRandom = Random.Range(0, listRobot.Count);
                dataInfo = listRobot[indexRandom];
                if (!listInUse.Contains(dataInfo))
                {
                    listInUse.Add(dataInfo);
                    break;
                }

                randomTime--;
            } while (randomTime != 0);

            // Negating the table ID gives robot actors negative IDs, for example table ID 12
            // becomes actor -12.
            int actorId = -dataInfo.DataTemp.ID;
            ActorBattleData actor = new ActorBattleData(new ActorInfo(actorId, dataInfo.DataTemp.Name_China, dataInfo.DataTemp.Icon));
            listData.Add( actor );

            Robot robot = new Robot(actor, dataInfo);

            dicRobotInfo.Add(actorId, robot);
        }

        return listData;
    }

    /// <summary>
    /// 随机获取战场上左右机器人
    /// </summary>
    public int GetRandomRobotId(int myId)
    {
        // There is a 50% chance to target the player, and a lone robot always targets the player.
        if (Random.Range(0, 100) < 50 || dicRobotInfo.Count == 1)
        {
            return GameManager.Instance.PlayerInfo.ID;
        }

        List<int> listId = new List<int>();

        foreach (var keyValuePair in dicRobotInfo)
        {
            if (keyValuePair.Value.BattleData.ActorInfo.ID != myId)
            {
                listId.Add(keyValuePair.Value.BattleData.ActorInfo.ID);
            }
        }

        // For example, robots -3, -7 and -9 with myId -7 choose between -3 and -9.
        int randomIndex = Random.Range(0, listId.Count);
        return listId[randomIndex];
    }

    private void InstanceOnActionOnBattleRelease()
    {
        // The match is over: its robots no longer follow network changes.
        dicRobotInfo.Clear();
    }

    private void InstanceOnActionOnStartBattle()
    {
        // Robots only start in PVP battles.
        if (GameManager.Instance.RoomManager.BattleType == BattleType.PVP)
        {
            StartRobotThink();
        }
    }

    private void InstanceOnActionOnBattleEnd()
    {
        StopRobotThink();
    }

    private void InstanceOnActionOnStartGame()
    {
    }

    /// <summary>
    /// Left at default until the first disconnect, which is how a reconnect with no earlier drop is
    /// recognized.
    /// </summary>
    DateTime offlineTime;
    /// <summary>
    /// On reconnect during a round the robots play, offline time is charged to the battle clock and
    /// the robots are fast-forwarded. If the offline time exceeds the time left, the game ends.
    /// </summary>
    private void InstanceOnActionOnHaveNetChange(bool isHaveNet)
    {
        if (isHaveNet)
        {
            // The first connection has no drop before it, so nothing is charged.
            if (isThink && dicRobotInfo.Count > 0 && offlineTime != default(DateTime))
            {
                // For example, a drop at 100 s and a return at 130 s gives 30. With 45 s left, 30
                // is deducted and the robots advance 30. With 25 s left, the game ends.
                int offlineSeconds = (int)(GameManager.Instance.GameTime - offlineTime).TotalSeconds;
                int battleTime = GameManager.Instance.RoomManager.BattleManager.GameTime;
                if (offlineSeconds >= battleTime)
                {
                    GameManager.Instance.EndGame(true);
                }
                else
                {
                    GameManager.Instance.ControllerManager.GetController<BattleController>().BattleTimeChange(-offlineSeconds, false);
                    MoveStep(offlineSeconds);
                    ResumeRobotThink();
                }
            }
        }
        else
        {
            // Pauses even outside a round. Resume only happens on a reconnect while robots are
            // thinking.
            PauseRobotThink();
            offlineTime = GameManager.Instance.GameTime;
        }
    }

    void InstanceOnActionOnEliminateActor(List<int> listDelete)
    {
        foreach (int id in listDelete)
        {
            // Removing the entry first means later start, pause and fast-forward calls skip the
            // eliminated robot.
            if (dicRobotInfo.TryGetValue(id, out Robot robot))
            {
                dicRobotInfo.Remove(id);
                robot.StopThink();
            }
        }
    }


    //机器人是否在思考：回合开始到回合结束
    bool isThink;

    //开始机器人思考
    protected void StartRobotThink()
    {
        // Marks the round as running, so reconnect handling applies.
        isThink = true;
        foreach (var keyValuePair in dicRobotInfo)
        {
            keyValuePair.Value.StartThink();
        }
    }

    public void PauseRobotThink()
    {
        foreach (var keyValuePair in dicRobotInfo)
        {
            keyValuePair.Value.PauseThink();
        }
    }

    public void ResumeRobotThink()
    {
        foreach (var keyValuePair in dicRobotInfo)
        {
            keyValuePair.Value.ResumeThink();
        }
    }

    public void StopRobotThink()
    {
        isThink = false;
        foreach (var keyValuePair in dicRobotInfo)
        {
            keyValuePair.Value.StopThink();
        }
    }

    //快进
    public void MoveStep(float time)
    {
        foreach (var keyValuePair in dicRobotInfo)
        {
            keyValuePair.Value.MoveStep(time);
        }
    }
}
