// Stand-in for Unity's Animator, StateMachineBehaviour, Animation and the Playables graph type (no Unity here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName)
        {
            this.stateName = stateName;
        }

        public bool IsName(string name) { return stateName == name; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// <summary>
    /// SetTrigger(name) enters the state of that name and leaves it after StateLength seconds of game
    /// time, calling OnStateEnter/OnStateExit on the behaviours; the behaviours are one of each type
    /// asked for through GetBehaviours, shared by all states.
    /// </summary>
    public class Animator : Behaviour
    {
        internal const float StateLength = 0.5f;
        private static readonly List<Animator> playing = new List<Animator>();
        [NonSerialized] private List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        [NonSerialized] private string state;
        [NonSerialized] private float remaining;

        public float speed { get; set; } = 1f;

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var found = behaviours.FindAll(b => b is T);
            if (found.Count == 0)
            {
                var b = (T)Activator.CreateInstance(typeof(T), true);
                b.name = typeof(T).Name;
                behaviours.Add(b);
                found.Add(b);
            }
            return found.ConvertAll(b => (T)b).ToArray();
        }

        /// <summary>Ignored while the animator is inactive or disabled, as in Unity.</summary>
        public void SetTrigger(string name)
        {
            if (!isActiveAndEnabled || gameObject.isAsset) return;
            if (state != null) Exit();
            state = name;
            remaining = StateLength;
            if (!playing.Contains(this)) playing.Add(this);
            var info = new AnimatorStateInfo(name);
            foreach (StateMachineBehaviour b in behaviours.ToArray())
            {
                Safe(() => b.OnStateEnter(this, info, 0));
            }
        }

        private void Exit()
        {
            var info = new AnimatorStateInfo(state);
            state = null;
            playing.Remove(this);
            foreach (StateMachineBehaviour b in behaviours.ToArray())
            {
                Safe(() => b.OnStateExit(this, info, 0));
            }
        }

        private static void Safe(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Deactivation drops the current state without exit calls, as Unity rewinds the animator.</summary>
        internal void ResetState()
        {
            state = null;
            playing.Remove(this);
        }

        internal static void UpdateAll(float deltaTime)
        {
            foreach (Animator a in playing.ToArray())
            {
                if (!a || a.state == null)
                {
                    playing.Remove(a);
                    continue;
                }
                if (!a.isActiveAndEnabled) continue;
                a.remaining -= deltaTime * a.speed;
                if (a.remaining <= 0f) a.Exit();
            }
        }

        internal static void Clear()
        {
            playing.Clear();
        }
    }

    /// <summary>The legacy animation component; the code only holds a field of this type.</summary>
    public sealed class Animation : Behaviour
    {
    }
}

namespace UnityEngine.Playables
{
    /// <summary>The code only holds a field of this type.</summary>
    public struct PlayableGraph
    {
    }
}
