/*
 * Plays one scripted robot behaviour over a battle. The game time is split into ListBehavior.Count
 * equal windows. A TaskManager coroutine fires ThinkStep once at a random tick inside each window.
 * A step acts only when its list entry equals CommonBool.True, and the task stops once the list is
 * used up. MoveStep fast-forwards by running the steps that elapsed time covers.
 */
using System.Collections;
using UnityEngine;

public class RobotBehaviour
{
    protected RobotBehaverDataItem _robotBehaverDataItem;
    protected ActorBattleData _battleData;
    /// <summary>
    /// StopThink stops this task but keeps the reference, and StartThink stops it again before
    /// replacing it.
    /// </summary>
    TaskManager.TaskState taskState;

    //总行为
    int timeGame;
    int timeStep;
    int indexBehaver;

    public RobotBehaviour(ActorBattleData actorBattleData, RobotBehaverDataItem robotBehaverDataItem)
    {
        _robotBehaverDataItem = robotBehaverDataItem;
        _battleData = actorBattleData;
    }

    public void StartThink()
    {

        if (taskState != null)
        {
            taskState.Stop();
            taskState = null;
        }
        indexBehaver = 0;
        timeGame = GameManager.Instance.RoomManager.BattleManager.AllGameTime;
        // Integer division. For example, AllGameTime 180 with 6 entries gives windows of 30 ticks.
        timeStep = timeGame / _robotBehaverDataItem.ListBehavior.Count;
        taskState = TaskManager.CreateTask(Think(), true);
    }

    public void PauseThink()
    {
        if (taskState != null && taskState.IsRuning)
        {
            taskState.Pause();
        }
    }

    public void ResumeThink()
    {
        if (taskState != null && taskState.Paused)
        {
            taskState.Unpause();
        }
    }

    public void StopThink()
    {
        if (taskState != null)
        {
            taskState.Stop();
        }
    }

    IEnumerator Think()
    {
        while (true)
        {
            // Picks one tick in [0, timeStep) for this window, so exactly one step fires per full
            // window.
            int randomTime = Random.Range(0, timeStep);

            for (int i = 0; i < timeStep; i++)
            {
                if (randomTime == i)
                {
                    ThinkStep();
                }

                yield return GameConfig.WaitForSecondsByOne;
            }
        }
    }

    protected void ThinkStep()
    {
        if (indexBehaver < _robotBehaverDataItem.ListBehavior.Count)
        {
            // An entry not equal to CommonBool.True makes this window idle.
            if (_robotBehaverDataItem.ListBehavior[indexBehaver] == (int)CommonBool.True)
            {
                switch (_robotBehaverDataItem.BehaverType)
                {
                    case RobotBehaverType.FindDiffrece:
                        //处理找到不同
                        _battleData.AddFindCount(1);
                        break;
                    case RobotBehaverType.UseItem:
                        //处理使用道具
                        GameManager.Instance.RobotManager.GetRandomRobotId(_battleData.ActorInfo.ID);
                        break;
                    default:
                        Debug.LogError("没有找到合适的机器人行为类型，跳过");
                        break;
                }
            }
            // Advances even for idle entries, so the list index tracks elapsed windows.
            indexBehaver++;
        }
        else
        {
            // After the last entry the coroutine is stopped rather than left idling.
            StopThink();
        }
    }

    /// <summary>
    /// 快进机器人行为
    /// </summary>
    /// <param name="moveTime"></param>
    public void MoveStep(float moveTime)
    {
        // Truncates to whole windows. For example, 95 with windows of 30 runs 3 steps. The
        // coroutine's current window is not reset.
        int curIndex = (int) (moveTime / timeStep);
        for (int i = 0; i < curIndex; i++)
        {
            ThinkStep();
        }
    }
}
