/*
 * Raises ExitEvent with the exited state's info each time the Animator leaves a state this
 * behaviour is attached to.
 */
using UnityEngine;

public class StateBehaviorEvent : StateMachineBehaviour
{
    public event System.Action<AnimatorStateInfo> ExitEvent;
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        ExitEvent?.Invoke(stateInfo);
    }
}
