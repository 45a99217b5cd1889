using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 协程任务：让非 MonoBehaviour 的类也能跑协程，可暂停、继续、停止。
/// Tasks run on one component of a DontDestroyOnLoad object made on first use.
/// </summary>
public static class TaskManager
{
    /// <summary>
    /// 一个协程任务的状态
    /// </summary>
    public class TaskState
    {
        private IEnumerator coroutine;

        /// <summary>
        /// Counts starts, so a loop left over from before a Stop/Start cannot step the coroutine.
        /// </summary>
        private int runIndex;

        /// <summary>
        /// True from Start until the coroutine ends or Stop is called; stays true while paused.
        /// </summary>
        public bool IsRuning { get; private set; }

        public bool Paused { get; private set; }

        public TaskState(IEnumerator coroutine)
        {
            this.coroutine = coroutine;
        }

        public void Pause()
        {
            Paused = true;
        }

        public void Unpause()
        {
            Paused = false;
        }

        /// <summary>
        /// Runs the first step at once, as StartCoroutine does; a running task is left alone.
        /// </summary>
        public void Start()
        {
            if (IsRuning)
            {
                return;
            }

            IsRuning = true;
            runIndex++;
            Runner.StartCoroutine(Run(runIndex));
        }

        /// <summary>
        /// The coroutine is not stepped again; a Stop from inside the coroutine ends it after the
        /// current step.
        /// </summary>
        public void Stop()
        {
            IsRuning = false;
            Paused = false;
        }

        private bool IsCurrent(int index)
        {
            return IsRuning && index == runIndex;
        }

        private IEnumerator Run(int index)
        {
            while (IsCurrent(index))
            {
                // A paused task waits a frame at a time without stepping its coroutine.
                if (Paused)
                {
                    yield return null;
                    continue;
                }

                bool hasNext;
                try
                {
                    hasNext = coroutine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    hasNext = false;
                }

                if (!IsCurrent(index))
                {
                    yield break;
                }

                if (!hasNext)
                {
                    IsRuning = false;
                    yield break;
                }

                // WaitForSeconds, web requests and nested coroutines are waited on by the engine.
                yield return coroutine.Current;
            }
        }
    }

    /// <summary>
    /// Component that hosts the coroutines.
    /// </summary>
    private class TaskRunner : MonoBehaviour
    {
    }

    private static TaskRunner runner;

    /// <summary>
    /// Made again when the old one was destroyed.
    /// </summary>
    private static TaskRunner Runner
    {
        get
        {
            if (runner == null)
            {
                var go = new GameObject("TaskManager");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TaskRunner>();
            }

            return runner;
        }
    }

    /// <summary>
    /// 创建任务，autoStart 为 true 时立即开始
    /// </summary>
    public static TaskState CreateTask(IEnumerator coroutine, bool autoStart = true)
    {
        var task = new TaskState(coroutine);
        if (autoStart)
        {
            task.Start();
        }

        return task;
    }
}
