// Stand-in for Unity's Object.Instantiate: deep copy of a hierarchy with references remapped (no Unity here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies every GameObject, component and field (public and private, the whole class chain).
    /// References to objects inside the copied hierarchy point to the copies, others stay. Arrays,
    /// lists, dictionaries and [Serializable] classes are copied; other plain objects are shared.
    /// Delegates, UnityEvents and [NonSerialized] fields keep the fresh component's own (listeners are
    /// not copied, as in Unity).
    /// </summary>
    internal static class Cloner
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // Unity also instantiates other Objects, such as ScriptableObjects, where this stub
            // throws.
            if (srcGo is null) throw new NotSupportedException("The stand-in copies GameObjects and components only: " + original.name);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject go = CopyTree(srcGo, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            }
            go.name = srcGo.name + "(Clone)";
            if (parent)
            {
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            else
            {
                Engine.AddRoot(go);
            }
            foreach (object o in map.Values)
            {
                if (o is MonoBehaviour mb) Engine.Register(mb);
            }
            if (go.activeInHierarchy) Engine.ActivateTree(go);
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false);
            go.activeSelfFlag = src.activeSelfFlag;
            go.tag = src.tag;
            if (src.transform is RectTransform) go.EnsureRectTransform();
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentT = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Members))
                {
                    // Private fields without [SerializeField] are copied too; Unity copies only
                    // serialized fields and leaves the rest as the new component's initializers
                    // set them.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.DeclaringType == typeof(Transform) && (f.Name == "parentT" || f.Name == "children")) continue;
                    object value = f.GetValue(src);
                    if (Fresh(value)) continue;
                    f.SetValue(dst, Copy(value, map));
                }
            }
        }

        /// <summary>Values the copy keeps from its own constructor.</summary>
        private static bool Fresh(object value)
        {
            return value is Delegate || value is Events.UnityEventBase;
        }

        private static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object uo) return map.TryGetValue(uo, out object mapped) ? mapped : uo;
            Type t = value.GetType();
            if (t.IsValueType || value is string || Fresh(value)) return value;
            if (map.TryGetValue(value, out object done)) return done;
            if (value is Array arr)
            {
                Array a = (Array)arr.Clone();
                map[value] = a;
                for (int i = 0; i < a.Length; i++) a.SetValue(Copy(arr.GetValue(i), map), i);
                return a;
            }
            if (t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null)
            {
                Type def = t.GetGenericTypeDefinition();
                if (def == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(t);
                    map[value] = list;
                    foreach (object item in (IList)value) list.Add(Copy(item, map));
                    return list;
                }
                // Unity does not serialize dictionaries, so its copy keeps the fresh component's
                // own, while this stub copies them.
                if (def == typeof(Dictionary<,>))
                {
                    var dict = (IDictionary)Activator.CreateInstance(t);
                    map[value] = dict;
                    foreach (DictionaryEntry e in (IDictionary)value) dict[Copy(e.Key, map)] = Copy(e.Value, map);
                    return dict;
                }
            }
            bool system = t.Namespace != null && t.Namespace.StartsWith("System");
            if (t.IsDefined(typeof(SerializableAttribute), false) && !system)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                map[value] = copy;
                for (Type ct = t; ct != null && ct != typeof(object); ct = ct.BaseType)
                {
                    foreach (FieldInfo f in ct.GetFields(Members))
                    {
                        f.SetValue(copy, Copy(f.GetValue(value), map));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
