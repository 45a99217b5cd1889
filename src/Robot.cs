/*
 * Wraps one robot's ActorBattleData and creates one RobotBehaviour per behaviour row of its data
 * item. All behaviours share that battle data. Every control method passes the same call on to
 * each behaviour in list order.
 */
using System.Collections.Generic;

public class Robot
{
    protected RobotDataItem _robotDataItem;

    protected List<RobotBehaviour> listRobotBehaviour = new List<RobotBehaviour>();
    public ActorBattleData BattleData { get; protected set; }

    public Robot(ActorBattleData actorBattleData, RobotDataItem robotDataItem)
    {
        BattleData = actorBattleData;
        _robotDataItem = robotDataItem;

        // Every behaviour gets the same ActorBattleData, so finds from any behaviour add to one
        // score.
        foreach (var robotBehaverDataItem in _robotDataItem.listRobotBehaver)
        {
            RobotBehaviour robotBehaviour = new RobotBehaviour(actorBattleData, robotBehaverDataItem);
            listRobotBehaviour.Add(robotBehaviour);
        }
    }

    //快进行为
    public void MoveStep(float time)
    {
        foreach (var robotBehaviour in listRobotBehaviour)
        {
            robotBehaviour.MoveStep(time);
        }
    }

    public void StartThink()
    {
        foreach (var robotBehaviour in listRobotBehaviour)
        {
            robotBehaviour.StartThink();
        }
    }

    public void PauseThink()
    {
        foreach (var robotBehaviour in listRobotBehaviour)
        {
            robotBehaviour.PauseThink();
        }
    }

    public void ResumeThink()
    {
        foreach (var robotBehaviour in listRobotBehaviour)
        {
            robotBehaviour.ResumeThink();
        }
    }

    public void StopThink()
    {
        foreach (var robotBehaviour in listRobotBehaviour)
        {
            robotBehaviour.StopThink();
        }
    }
}
