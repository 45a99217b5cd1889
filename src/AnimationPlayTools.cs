/*
 * Drives an Animator's "Open" and "Close" triggers and reports when those states finish. On enable
 * it subscribes ExitEvent to every StateBehaviorEvent on the controller. ExitEvent then routes an
 * exited state to the callback stored by the matching OnPlay call, so a callback runs after its
 * animation state has been left, not when the trigger is set.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Playables;

[RequireComponent(typeof(Animator))]
public class AnimationPlayTools : MonoBehaviour
{
    private Animation _animation;
    PlayableGraph playableGraph;

    private Animator animator;
    Action openCallBack;
    Action closeCallBack;
    private void Awake()
    {
        animator = transform.GetComponent<Animator>();

    }

    private void OnEnable()
    {
        var behaviors = animator.GetBehaviours<StateBehaviorEvent>();
        foreach (var item in behaviors)
        {
            // Removing before adding keeps one subscription per behaviour when the object is
            // disabled and enabled again.
            item.ExitEvent -= ExitEvent;
            item.ExitEvent += ExitEvent;

        }
    }

    private void ExitEvent(AnimatorStateInfo stateInfo)
    {
        // States with any other name are ignored, so behaviours attached to further states raise
        // events that do nothing here.
        if (stateInfo.IsName("Close"))
        {
            closeCallBack?.Invoke();
        }
        else if (stateInfo.IsName("Open"))
        {
            openCallBack?.Invoke();
        }
    }

    public void OnPlayOpen(Action openCallBack = null)
    {
        // Each call replaces the stored callback; passing null clears it, so the next exit of
        // "Open" invokes nothing.
        this.openCallBack = openCallBack;
        animator.SetTrigger("Open");
    }
    public void OnPlayClose(Action closeCallBack = null)
    {
        this.closeCallBack = closeCallBack;
        animator.SetTrigger("Close");
    }


}
