using UnityEngine;

/// <summary>
/// Raises ExitEvent whenever the animator leaves a state that has this behaviour attached.
/// </summary>
public class StateBehaviorEvent : StateMachineBehaviour
{
    public event System.Action<AnimatorStateInfo> ExitEvent;
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // This calls the base enter method rather than the base exit method.
        base.OnStateEnter(animator, stateInfo, layerIndex);
        ExitEvent?.Invoke(stateInfo);
    }
}
