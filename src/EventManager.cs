/*
 * Serves as a process-wide static event hub with two mechanisms. The first is typed static events,
 * each raised by a matching Trigger method. The second is a name-keyed bus, where Add and Remove
 * fold listeners into one Action<object> per name and Call hands them an untyped value. Triggers
 * run listeners synchronously on the caller's thread, in subscription order. An exception in one
 * listener skips the rest and reaches the caller. Subscribers stay referenced until they remove
 * themselves, since all state here is static.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 全局事件：对局、资源、网络等事件及其触发方法，另有一条按名字分发的事件总线（Add/Remove/Call）。
/// </summary>
public static class EventManager
{
    #region 对局事件

    /// <summary>
    /// 对局内排名变化
    /// </summary>
    public static event Action ActionOnActorBattleRankChange;

    public static void TriggerActionOnActorBattleRankChange()
    {
        // The null-conditional call makes raising with no subscribers a no-op.
        ActionOnActorBattleRankChange?.Invoke();
    }

    /// <summary>
    /// 对局结束
    /// </summary>
    public static event Action ActionOnBattleEnd;

    public static void TriggerActionOnBattleEnd()
    {
        ActionOnBattleEnd?.Invoke();
    }

    /// <summary>
    /// 对局释放（离开房间）
    /// </summary>
    public static event Action ActionOnBattleRelease;

    public static void TriggerActionOnBattleRelease()
    {
        ActionOnBattleRelease?.Invoke();
    }

    /// <summary>
    /// 每一轮对局开始
    /// </summary>
    public static event Action ActionOnStartBattle;

    public static void TriggerActionOnStartBattle()
    {
        ActionOnStartBattle?.Invoke();
    }

    /// <summary>
    /// 游戏开始（进入房间后）
    /// </summary>
    public static event Action ActionOnStartGame;

    public static void TriggerActionOnStartGame()
    {
        ActionOnStartGame?.Invoke();
    }

    /// <summary>
    /// 角色找到不同：角色Id，关卡Id，组
    /// </summary>
    public static event Action<int, int, int> ActionOnActorFind;

    public static void TriggerActionOnActorFind(int actorId, int levelId, int groupIndex)
    {
        // Arguments go through in the order they are given, actor, level and group, so listeners
        // must read them in that order.
        ActionOnActorFind?.Invoke(actorId, levelId, groupIndex);
    }

    /// <summary>
    /// 切换到下一张图：关卡Id
    /// </summary>
    public static event Action<int> ActionOnCurLevelItemChange;

    public static void TriggerActionOnCurLevelItemChange(int levelItemId)
    {
        ActionOnCurLevelItemChange?.Invoke(levelItemId);
    }

    /// <summary>
    /// 淘汰角色：被淘汰的角色Id
    /// </summary>
    public static event Action<List<int>> ActionOnEliminateActor;

    public static void TriggerActionOnEliminateActor(List<int> listActor)
    {
        // The same List instance reaches every listener, so a change one listener makes is seen by
        // later listeners and by the caller.
        ActionOnEliminateActor?.Invoke(listActor);
    }

    /// <summary>
    /// 是否可以选择目标玩家（使用道具时）
    /// </summary>
    public static event Action<bool> ActionOnSelectPlayer;

    public static void TriggerActionOnSelectPlayer(bool isCanSelect)
    {
        ActionOnSelectPlayer?.Invoke(isCanSelect);
    }

    /// <summary>
    /// 选择目标玩家的结果：是否选中，角色Id
    /// </summary>
    public static event Action<bool, int> ActionOnSelectPlayerResult;

    public static void TriggerActionOnSelectPlayerResult(bool isSelect, int actorId)
    {
        // The bool and the actor ID are passed together. Listeners decide what the ID means when
        // nothing was selected.
        ActionOnSelectPlayerResult?.Invoke(isSelect, actorId);
    }

    /// <summary>
    /// 寻物模式找到元素：角色Id，组
    /// </summary>
    public static event Action<int, int> ActionOnSearchElement;

    public static void TriggerActionOnSearchElement(int actorId, int groupIndex)
    {
        ActionOnSearchElement?.Invoke(actorId, groupIndex);
    }

    /// <summary>
    /// 使用道具：道具Id，使用者，目标
    /// </summary>
    public static event Action<int, int, int> ActionOnUseGameItem;

    public static void TriggerActionOnUseGameItem(int itemId, int user, int target)
    {
        // The user and the target are plain ints, and nothing here checks them.
        ActionOnUseGameItem?.Invoke(itemId, user, target);
    }

    #endregion

    #region 系统事件

    /// <summary>
    /// 资源数量变化：物品Id，当前数量
    /// </summary>
    public static event Action<int, int> ActionOnResNumChanged;

    public static void TriggerActionOnResNumChanged(int itemId, int num)
    {
        // The count is the current total passed in by the caller, not a change relative to before.
        ActionOnResNumChanged?.Invoke(itemId, num);
    }

    /// <summary>
    /// 网络状态变化：是否有网
    /// </summary>
    public static event Action<bool> ActionOnHaveNetChange;

    public static void TriggerActionOnHaveNetChange(bool isHaveNet)
    {
        ActionOnHaveNetChange?.Invoke(isHaveNet);
    }

    /// <summary>
    /// 排位奖励检查：true 表示当前段位还有未领取的奖励（红点）
    /// </summary>
    public static event Action<bool> ActionOnRankReward;

    public static void TriggerActionOnRankReward(bool isHaveReward)
    {
        ActionOnRankReward?.Invoke(isHaveReward);
    }

    #endregion

    #region 事件总线

    /// <summary>
    /// 应用暂停/恢复，参数为 bool isPause
    /// </summary>
    public const string APPLICATION_PAUSE = "APPLICATION_PAUSE";

    /// <summary>
    /// Keys compare with the default ordinal, case-sensitive string comparer, and a null name
    /// throws from the dictionary. Each name holds one combined multicast delegate.
    /// </summary>
    private static Dictionary<string, Action<object>> dicEvent = new Dictionary<string, Action<object>>();

    public static void Add(string eventName, Action<object> action)
    {
        // TryGetValue leaves actions null for a new name, and null plus action gives just action.
        dicEvent.TryGetValue(eventName, out Action<object> actions);
        // Adding the same delegate twice makes it run twice per Call. A null action on a new name
        // stores a null entry.
        dicEvent[eventName] = actions + action;
    }

    public static void Remove(string eventName, Action<object> action)
    {
        if (dicEvent.TryGetValue(eventName, out Action<object> actions))
        {
            // Delegate subtraction removes the last matching occurrence. Removing one that was
            // never added leaves the chain unchanged.
            actions -= action;
            if (actions == null)
            {
                // Once the last listener is gone, the name is dropped instead of being kept with a
                // null value.
                dicEvent.Remove(eventName);
            }
            else
            {
                // The write-back is needed because delegates are immutable, and -= produced a new
                // chain held only in the local.
                dicEvent[eventName] = actions;
            }
        }
    }

    /// <summary>
    /// Calls every listener of the name with the value; a name nobody listens to is ignored.
    /// </summary>
    public static void Call(string eventName, object value = null)
    {
        if (dicEvent.TryGetValue(eventName, out Action<object> actions))
        {
            // The null check covers a name stored with a null delegate by Add. The value reaches
            // listeners as is, so each one must cast it to the type it expects.
            actions?.Invoke(value);
        }
    }

    #endregion
}
