// Stand-in for Unity's coroutines and yield instructions (no Unity here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        // what the coroutine waits for
        internal int resumeFrame;
        internal double resumeTime = -1d;
        internal bool endOfFrame;
        internal Coroutine waitCoroutine;
        internal AsyncOperation waitOperation;
    }

    /// <summary>A coroutine yielding it waits until it is done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only isDone is given here; Unity's AsyncOperation also has progress, priority,
        /// allowSceneActivation and a completed event.
        /// </summary>
        public bool isDone { get; private set; }

        internal void Complete()
        {
            isDone = true;
        }
    }

    /// <summary>The scheduler behind MonoBehaviour.StartCoroutine.</summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        /// <summary>Runs at once up to the first yield, as StartCoroutine does.</summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            co.finished = true;
            running.Remove(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (ReferenceEquals(co.owner, owner)) Stop(co);
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine co in running) co.finished = true;
            running.Clear();
        }

        /// <summary>endOfFrame false: after Update; true: the WaitForEndOfFrame pass.</summary>
        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.finished) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy)
                {
                    Stop(co);
                    continue;
                }
                if (co.endOfFrame != endOfFrame) continue;
                if (Ready(co)) Step(co);
            }
        }

        private static bool Ready(Coroutine co)
        {
            if (co.endOfFrame) return true;
            if (co.waitCoroutine != null) return co.waitCoroutine.finished;
            if (co.waitOperation != null) return co.waitOperation.isDone;
            if (co.resumeTime >= 0d) return Time.clock + 1e-4d >= co.resumeTime;
            return Time.frameCount >= co.resumeFrame;
        }

        private static void Step(Coroutine co)
        {
            co.endOfFrame = false;
            co.waitCoroutine = null;
            co.waitOperation = null;
            co.resumeTime = -1d;
            while (!co.finished)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(co);
                    return;
                }
                if (co.finished) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Stop(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds ws) co.resumeTime = Time.clock + ws.seconds;
                else if (y is WaitForEndOfFrame) co.endOfFrame = true;
                else if (y is Coroutine other) co.waitCoroutine = other;
                else if (y is AsyncOperation op) co.waitOperation = op;
                else co.resumeFrame = Time.frameCount + 1;
                return;
            }
        }
    }
}
