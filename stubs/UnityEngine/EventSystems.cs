// Stand-in for Unity's UnityEngine.EventSystems and Input touches, fed by Engine's pointer calls (no Unity here).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Unity's TouchPhase also has Canceled, which this stub lacks.
    /// </summary>
    internal enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        internal int fingerId;
        internal TouchPhase phase;

        public Vector2 position { get; internal set; }
    }

    /// <summary>Touches follow Engine.PointerDown/Move/Up; a lifted touch is still counted until the end of the next frame.</summary>
    public static class Input
    {
        private static readonly List<Touch> touches = new List<Touch>();

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static Vector3 mousePosition { get; private set; }

        internal static void Set(int id, Vector2 pos, TouchPhase phase)
        {
            mousePosition = pos;
            int i = touches.FindIndex(t => t.fingerId == id && t.phase != TouchPhase.Ended);
            var touch = new Touch { fingerId = id, position = pos, phase = phase };
            if (i >= 0) touches[i] = touch;
            else touches.Add(touch);
        }

        internal static void EndFrame()
        {
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touches.Count; i++)
            {
                Touch t = touches[i];
                t.phase = TouchPhase.Stationary;
                touches[i] = t;
            }
        }

        internal static void Clear()
        {
            touches.Clear();
            mousePosition = Vector3.zero;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; internal set; }
        // the press as the event system tracks it
        internal GameObject pointerPress;
        internal GameObject pointerDrag;
        internal bool dragging;
        internal bool eligibleForClick;
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    /// <summary>
    /// Only three of Unity's trigger types are here, with the same numbers Unity gives them.
    /// </summary>
    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4
    }

    /// <summary>Runs its entries' callbacks for the pointer events it receives (entries come from the scene or code).</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray())
            {
                if (e.eventID == id) e.callback.Invoke(eventData);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
    }

    /// <summary>
    /// The event system's part for the pointer calls of Engine: the press goes up the hierarchy to the
    /// first object that handles it, as Unity's ExecuteEvents does. A drag taken by another object than
    /// the press cancels the click.
    /// </summary>
    internal static class PointerDispatch
    {
        private static readonly Dictionary<int, PointerEventData> pointers = new Dictionary<int, PointerEventData>();

        internal static void PointerDown(GameObject target, Vector2 pos, int id)
        {
            Engine.EnsureContext();
            Input.Set(id, pos, TouchPhase.Began);
            var data = new PointerEventData { position = pos, eligibleForClick = true };
            pointers[id] = data;
            GameObject press = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            data.pointerPress = press ?? Handler<IPointerClickHandler>(target);
            data.pointerDrag = Handler<IDragHandler>(target);
        }

        internal static void PointerMove(Vector2 pos, int id)
        {
            if (!pointers.TryGetValue(id, out PointerEventData data)) return;
            Input.Set(id, pos, TouchPhase.Moved);
            data.position = pos;
            if (data.pointerDrag is null) return;
            // Dragging starts on the first move here, while Unity's event system waits until the
            // pointer passes its drag threshold.
            if (!data.dragging)
            {
                data.dragging = true;
                if (!ReferenceEquals(data.pointerPress, data.pointerDrag))
                {
                    if (!(data.pointerPress is null)) Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                }
            }
            Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
        }

        internal static void PointerUp(Vector2 pos, int id)
        {
            if (!pointers.TryGetValue(id, out PointerEventData data)) return;
            pointers.Remove(id);
            Input.Set(id, pos, TouchPhase.Ended);
            data.position = pos;
            if (!(data.pointerPress is null))
            {
                Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                // The click goes to the press whatever is under the pointer at release; Unity
                // clicks only when the release lands over the same click handler.
                if (data.eligibleForClick) Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            }
        }

        private static GameObject Handler<T>(GameObject target)
        {
            for (Transform t = target ? target.transform : null; !(t is null); t = t.parentT)
            {
                if (Receivers<T>(t.gameObject).Count > 0) return t.gameObject;
            }
            return null;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject target, Action<T> call)
        {
            GameObject go = Handler<T>(target);
            if (!(go is null)) Execute(go, call);
            return go;
        }

        private static List<T> Receivers<T>(GameObject go)
        {
            var list = new List<T>();
            if (!go.activeInHierarchy) return list;
            foreach (Component c in go.components)
            {
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            }
            return list;
        }

        /// <summary>A handler that throws is logged, as ExecuteEvents does.</summary>
        private static void Execute<T>(GameObject go, Action<T> call)
        {
            foreach (T h in Receivers<T>(go))
            {
                try
                {
                    call(h);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Clear()
        {
            pointers.Clear();
        }
    }
}
