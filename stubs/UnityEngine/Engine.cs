// Stand-in for the Unity player loop: frames, lifecycle calls, the loop's SynchronizationContext, Time, player hooks (no Unity here).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        /// <summary>Work polled once a frame until it reports done (asset loads, web requests, scene loads).</summary>
        private static readonly List<Func<bool>> operations = new List<Func<bool>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static readonly LoopContext context = new LoopContext();

        /// <summary>
        /// What Application.internetReachability reports; web requests fail at once when false. The
        /// environment variable UNITY_STUB_NET=off starts the player without network.
        /// </summary>
        public static bool NetworkReachable { get; set; } = Environment.GetEnvironmentVariable("UNITY_STUB_NET") != "off";

        private static readonly List<System.Threading.Tasks.Task> webRequests = new List<System.Threading.Tasks.Task>();

        /// <summary>True while a web request the game sent has no answer yet; the player gives it real time.</summary>
        public static bool WebRequestsOut
        {
            get
            {
                webRequests.RemoveAll(t => t.IsCompleted);
                return webRequests.Count > 0;
            }
        }

        /// <summary>True while posted continuations wait to run or async operations have not finished.</summary>
        public static bool Pending { get { return context.Count > 0 || operations.Count > 0; } }

        /// <summary>
        /// One frame: continuations posted to the loop, async operations, Start, Update, coroutines,
        /// animators, particle systems, tweens, end-of-frame coroutines, then the destroys of this frame.
        /// </summary>
        public static void Tick(float deltaTime)
        {
            EnsureContext();
            Time.Advance(deltaTime);
            context.RunQueued();
            RunOperations();
            RunStarts();
            RunUpdates();
            Coroutines.Run(false);
            Animator.UpdateAll(Time.deltaTime);
            ParticleSystem.UpdateAll(Time.deltaTime);
            DG.Tweening.DOTween.UpdateAll();
            Coroutines.Run(true);
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationPause(paused) to the scripts of the active objects.</summary>
        public static void ApplicationPause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        /// <summary>Sends OnApplicationQuit to the scripts of the active objects.</summary>
        public static void ApplicationQuit()
        {
            Broadcast("OnApplicationQuit", null);
        }

        /// <summary>
        /// For tests booting twice: destroys every object, stops coroutines, tweens and pending work,
        /// time back to 0, network back on, and the PlayerPrefs cache is dropped (re-read from its file).
        /// Registered scenes stay.
        /// </summary>
        public static void Reset()
        {
            EnsureContext();
            foreach (GameObject go in roots.ToArray())
            {
                DestroyNow(go);
            }
            roots.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            operations.Clear();
            webRequests.Clear();
            context.Clear();
            Coroutines.Clear();
            DG.Tweening.DOTween.Clear();
            Animator.Clear();
            ParticleSystem.Clear();
            Input.Clear();
            EventSystems.PointerDispatch.Clear();
            UnityEngine.AddressableAssets.Addressables.ClearCache();
            Time.Reset();
            NetworkReachable = true;
            PlayerPrefs.ClearCache();
        }

        #region pointer input

        /// <summary>A finger (or the mouse) goes down on target at a screen position.</summary>
        public static void PointerDown(GameObject target, Vector2 screenPos, int touchId = 0)
        {
            EventSystems.PointerDispatch.PointerDown(target, screenPos, touchId);
        }

        /// <summary>The finger moves: a drag for the object that handles drags above the pressed one.</summary>
        public static void PointerMove(Vector2 screenPos, int touchId = 0)
        {
            EventSystems.PointerDispatch.PointerMove(screenPos, touchId);
        }

        /// <summary>The finger lifts: pointer-up, end-drag, and a click when it did not drag away.</summary>
        public static void PointerUp(Vector2 screenPos, int touchId = 0)
        {
            EventSystems.PointerDispatch.PointerUp(screenPos, touchId);
        }

        #endregion

        #region loop internals

        internal static void EnsureContext()
        {
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>Runs an action on the loop at the start of the next frame.</summary>
        internal static void Post(Action action)
        {
            context.Post(s => action(), null);
        }

        internal static void AddWebRequest(System.Threading.Tasks.Task request)
        {
            webRequests.Add(request);
        }

        internal static void AddOperation(Func<bool> poll)
        {
            operations.Add(poll);
        }

        private static void RunOperations()
        {
            foreach (Func<bool> op in operations.ToArray())
            {
                bool done;
                try
                {
                    done = op();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                }
                if (done) operations.Remove(op);
            }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        private static void RunUpdates()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            }
        }

        private static void Broadcast(string method, object arg)
        {
            EnsureContext();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.awoken || !mb.gameObject.activeInHierarchy) continue;
                if (arg == null) Call(mb, method);
                else CallWith(mb, method, arg);
            }
        }

        #endregion

        #region objects

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go)) roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        internal static GameObject[] Roots() { return roots.ToArray(); }

        internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }

        internal static void Register(MonoBehaviour mb)
        {
            behaviours.Add(mb);
        }

        /// <summary>Awake (once) then OnEnable, as when the object becomes active.</summary>
        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        /// <summary>
        /// The scripts of the active part of the tree are gathered first, so an object that an Awake
        /// moves elsewhere still wakes, as in Unity.
        /// </summary>
        internal static void ActivateTree(GameObject go)
        {
            foreach (Component c in Gather(go))
            {
                if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy) Activate(mb);
                else if (c is ParticleSystem ps && c.gameObject.activeInHierarchy) ps.PlayOnActive();
            }
        }

        /// <summary>OnDisable for the enabled scripts; their coroutines stop, as in Unity.</summary>
        internal static void DeactivateTree(GameObject go, bool destroying = false)
        {
            foreach (Component c in Gather(go))
            {
                if (c.destroyed || !destroying && c.gameObject.activeInHierarchy) continue;
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                    if (mb.onEnableCalled)
                    {
                        mb.onEnableCalled = false;
                        Call(mb, "OnDisable");
                    }
                }
                else if (c is Animator an)
                {
                    an.ResetState();
                }
            }
        }

        /// <summary>Components of go and of its descendants that are active themselves, parents first.</summary>
        private static List<Component> Gather(GameObject go)
        {
            var list = new List<Component>();
            var stack = new Stack<GameObject>();
            stack.Push(go);
            while (stack.Count > 0)
            {
                GameObject g = stack.Pop();
                list.AddRange(g.components);
                for (int i = g.transform.children.Count - 1; i >= 0; i--)
                {
                    GameObject child = g.transform.children[i].gameObject;
                    if (child.activeSelfFlag) stack.Push(child);
                }
            }
            return list;
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (!(go is null) && go.isAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name);
                return;
            }
            destroyQueue.Add(obj);
        }

        private static void RunDestroys()
        {
            Object[] due = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object obj in due)
            {
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && go.IsLive) DeactivateTree(go, true);
                DestroyTree(go);
                if (go.transform.parentT is null) RemoveRoot(go);
                else go.transform.parentT.children.Remove(go.transform);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                    if (mb.onEnableCalled)
                    {
                        mb.onEnableCalled = false;
                        Call(mb, "OnDisable");
                    }
                    if (mb.awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        /// <summary>Objects of the current scene (not DontDestroyOnLoad) go before a scene load.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in roots.ToArray())
            {
                if (!go.dontDestroy) DestroyNow(go);
            }
        }

        #endregion

        #region calls by reflection

        /// <summary>
        /// Calls a Unity message (Awake, Update...) declared anywhere along the script's class chain;
        /// an exception is logged and the loop goes on.
        /// </summary>
        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, Type.EmptyTypes);
            if (m == null) return;
            Invoke(m, mb, null);
        }

        private static void CallWith(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Find(mb.GetType(), name, new[] { arg.GetType() });
            if (m == null) return;
            Invoke(m, mb, new[] { arg });
        }

        /// <summary>SendMessage: a method of that name with no parameter or one; true when found.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        Invoke(m, mb, null);
                        return true;
                    }
                    if (ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)))
                    {
                        Invoke(m, mb, new[] { arg });
                        return true;
                    }
                }
            }
            return false;
        }

        private static MethodInfo Find(Type type, string name, Type[] args)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + args.Length;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        internal static void Invoke(MethodInfo m, object target, object[] args)
        {
            EnsureContext();
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        #endregion

        /// <summary>
        /// Single-threaded context of the loop: every await of the game resumes on the thread that
        /// calls Tick, at the next frame.
        /// </summary>
        private sealed class LoopContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> queue = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

            public int Count { get { return queue.Count; } }

            public override void Post(SendOrPostCallback d, object state)
            {
                queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Current == this)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Post(s =>
                    {
                        try
                        {
                            d(s);
                        }
                        finally
                        {
                            done.Set();
                        }
                    }, state);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() { return this; }

            /// <summary>What was queued before this frame; work posted meanwhile waits for the next one.</summary>
            public void RunQueued()
            {
                int n = queue.Count;
                for (int i = 0; i < n && queue.TryDequeue(out var item); i++)
                {
                    try
                    {
                        item.Key(item.Value);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            public void Clear()
            {
                while (queue.TryDequeue(out _))
                {
                }
            }
        }
    }

    /// <summary>The engine keeps its clock in double, so it stays exact in long plays; scripts read it as float.</summary>
    public static class Time
    {
        internal static double clock { get; private set; }
        public static float time { get { return (float)clock; } }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            clock += dt;
        }

        internal static void Reset()
        {
            clock = 0d;
            deltaTime = 0f;
            frameCount = 0;
        }
    }
}
