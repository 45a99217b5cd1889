// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour (no Unity here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object compares equal to null and is false as a bool, as in Unity.
    /// </summary>
    public class Object
    {
        private static int nextId;
        private readonly int instanceId = Interlocked.Increment(ref nextId);
        private string objectName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && !(c.gameObject is null) ? c.gameObject.objectName : objectName; }
            set
            {
                if (this is Component c && !(c.gameObject is null)) c.gameObject.objectName = value;
                else objectName = value;
            }
        }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a;
            bool bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other is null) return !this;
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Takes effect at the end of the current frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go) return;
            go.transform.root.gameObject.dontDestroy = true;
        }

        /// <summary>A GameObject, or a component (its object is copied; the copy's component is returned).</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null);
        }

        /// <summary>The copy keeps its local position, rotation and scale under parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        /// <summary>A loaded prefab asset: never awake, never updated.</summary>
        internal bool isAsset;
        internal bool dontDestroy;
        private Transform tr;

        public GameObject(string name) : this(name, false)
        {
            Engine.AddRoot(this);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tr = new Transform();
            tr.gameObject = this;
            components.Add(tr);
        }

        public Transform transform { get { return tr; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = tr; !(t is null); t = t.parentT)
                {
                    if (!t.gameObject.activeSelfFlag) return false;
                }
                return true;
            }
        }

        internal bool IsLive { get { return !isAsset && !destroyed; } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            ActivityChanged(was);
        }

        /// <summary>Runs Awake/OnEnable or OnDisable after the object's activity in the hierarchy changed.</summary>
        internal void ActivityChanged(bool wasActive)
        {
            if (!IsLive) return;
            bool now = activeInHierarchy;
            if (!wasActive && now) Engine.ActivateTree(this);
            else if (wasActive && !now) Engine.DeactivateTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform)) return EnsureRectTransform();
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: " + type + " is not a component that can be added.");
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in req.Types)
                {
                    if (needed != null && GetComponent(needed) is null) AddComponent(needed);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && IsLive)
            {
                Engine.Register(mb);
                if (activeInHierarchy) Engine.Activate(mb);
            }
            return c;
        }

        /// <summary>UI objects carry a RectTransform; the plain Transform is swapped for one, keeping its place.</summary>
        internal RectTransform EnsureRectTransform()
        {
            if (tr is RectTransform rt) return rt;
            var n = new RectTransform();
            n.gameObject = this;
            n.parentT = tr.parentT;
            n.children.AddRange(tr.children);
            n.localPosition = tr.localPosition;
            n.localRotation = tr.localRotation;
            n.localScale = tr.localScale;
            if (!(tr.parentT is null))
            {
                int i = tr.parentT.children.IndexOf(tr);
                tr.parentT.children[i] = n;
            }
            foreach (Transform child in n.children)
            {
                child.parentT = n;
            }
            components[components.IndexOf(tr)] = n;
            tr.destroyed = true;
            tr = n;
            return n;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy) CollectTree(list, includeInactive);
            return list.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = tr; !(t is null); t = t.parentT)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                object c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)c;
            }
            return default(T);
        }

        private void Collect<T>(List<T> list)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) list.Add(t);
            }
        }

        private void CollectTree<T>(List<T> list, bool includeInactive)
        {
            Collect(list);
            foreach (Transform child in tr.children)
            {
                if (includeInactive || child.gameObject.activeSelfFlag) child.gameObject.CollectTree(list, includeInactive);
            }
        }

        /// <summary>First active live object of that name (or path "a/b"), searched from the roots.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Engine.Roots())
            {
                GameObject found = FindIn(root, parts);
                if (found) return found;
            }
            return null;
        }

        private static GameObject FindIn(GameObject go, string[] parts)
        {
            if (!go.activeSelfFlag) return null;
            if (go.name == parts[0])
            {
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && !(t is null); i++)
                {
                    t = t.FindDirect(parts[i]);
                }
                if (!(t is null) && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                GameObject found = FindIn(child.gameObject, parts);
                if (found) return found;
            }
            return null;
        }

        /// <summary>Calls the method of that name (no or one argument) on every script of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    received |= Engine.CallMessage(mb, methodName, value);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return gameObject.GetComponentInParent<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                EnabledChanged();
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && !destroyed && gameObject.activeInHierarchy; } }

        internal virtual void EnabledChanged()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnableCalled;
        internal bool started;

        internal override void EnabledChanged()
        {
            if (!gameObject.IsLive || !awoken || !gameObject.activeInHierarchy) return;
            if (enabledFlag && !onEnableCalled)
            {
                onEnableCalled = true;
                Engine.Call(this, "OnEnable");
            }
            else if (!enabledFlag && onEnableCalled)
            {
                onEnableCalled = false;
                Engine.Call(this, "OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) Coroutines.Stop(routine);
        }

    }
}
