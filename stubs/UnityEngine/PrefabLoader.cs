// Stand-in for Unity's prefab assets: builds a prefab from its JSON form, described below (no Unity here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// {"name", "active", "components": ["Type" | {"type", "fields": {...}}], "children": [...]}.
    /// A field value is a number, string, bool, array, object, or "@Child/Path" for a GameObject,
    /// Transform or component inside the prefab. The result is an asset: never awake, never updated.
    /// </summary>
    internal static class PrefabLoader
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Load(string path, string assetName)
        {
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), options))
            {
                var pending = new List<KeyValuePair<object, JsonElement>>();
                GameObject root = Build(doc.RootElement, null, pending, assetName);
                foreach (var p in pending)
                {
                    ApplyFields(p.Key, p.Value, root);
                }
                return root;
            }
        }

        private static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<object, JsonElement>> pending, string defaultName)
        {
            string name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
            var go = new GameObject(name, true);
            if (e.TryGetProperty("active", out JsonElement active)) go.activeSelfFlag = active.GetBoolean();
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (!(parent is null))
            {
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            if (e.TryGetProperty("components", out JsonElement comps))
            {
                var listed = new HashSet<Component>();
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = c.ValueKind == JsonValueKind.String ? c.GetString() : c.GetProperty("type").GetString();
                    Component comp = AddListed(go, typeName, listed);
                    if (c.ValueKind == JsonValueKind.Object && c.TryGetProperty("fields", out JsonElement fields))
                    {
                        pending.Add(new KeyValuePair<object, JsonElement>(comp, fields));
                    }
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, go.transform, pending, "GameObject");
                }
            }
            return go;
        }

        /// <summary>A component already added through RequireComponent is taken instead of a second one.</summary>
        private static Component AddListed(GameObject go, string typeName, HashSet<Component> listed)
        {
            Component comp;
            if (typeName == "Transform") comp = go.transform;
            else if (typeName == "RectTransform") comp = go.EnsureRectTransform();
            else
            {
                Type type = FindType(typeName);
                comp = go.components.Find(x => x.GetType() == type && !listed.Contains(x)) ?? go.AddComponent(type);
            }
            listed.Add(comp);
            return comp;
        }

        internal static Type FindType(string typeName)
        {
            if (types.TryGetValue(typeName, out Type found)) return found;
            var matches = new List<Type>();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try
                {
                    all = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    all = Array.FindAll(ex.Types, t => t != null);
                }
                foreach (Type t in all)
                {
                    if (t.IsAbstract || !typeof(Component).IsAssignableFrom(t)) continue;
                    if (t.FullName == typeName) matches.Insert(0, t);
                    else if (t.Name == typeName) matches.Add(t);
                }
            }
            if (matches.Count == 0) throw new InvalidDataException("no component type named " + typeName);
            types[typeName] = matches[0];
            return matches[0];
        }

        private static void ApplyFields(object target, JsonElement fields, GameObject root)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                bool set = false;
                for (Type t = target.GetType(); t != null && !set; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(p.Name, Members);
                    if (f != null)
                    {
                        f.SetValue(target, Convert(p.Value, f.FieldType, root));
                        set = true;
                        break;
                    }
                    PropertyInfo prop = t.GetProperty(p.Name, Members);
                    if (prop != null && prop.CanWrite)
                    {
                        prop.SetValue(target, Convert(p.Value, prop.PropertyType, root));
                        set = true;
                    }
                }
                if (!set) throw new InvalidDataException(target.GetType().Name + " has no field " + p.Name);
            }
        }

        private static object Convert(JsonElement v, Type t, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (v.ValueKind == JsonValueKind.String)
            {
                string s = v.GetString();
                if (s.StartsWith("@") && typeof(Object).IsAssignableFrom(t)) return Reference(s.Substring(1), t, root);
                if (t == typeof(string)) return s;
                if (t.IsEnum) return Enum.Parse(t, s, true);
                if (typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
                {
                    // Art referenced by name: a blank asset of that name.
                    var asset = (Object)Activator.CreateInstance(t == typeof(Texture) ? typeof(Texture2D) : t, true);
                    asset.name = s;
                    return asset;
                }
                return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            }
            if (v.ValueKind == JsonValueKind.Number)
            {
                if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
                if (t == typeof(string)) return v.GetRawText();
                return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) return v.GetBoolean();
            if (v.ValueKind == JsonValueKind.Array)
            {
                if (t.IsArray)
                {
                    Array arr = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
                    int i = 0;
                    foreach (JsonElement item in v.EnumerateArray()) arr.SetValue(Convert(item, t.GetElementType(), root), i++);
                    return arr;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, t.GetGenericArguments()[0], root));
                    return list;
                }
                // Vector2/3/4, Color, Rect, Quaternion as [x, y, ...]: their fields in order.
                object boxed = Activator.CreateInstance(t);
                FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
                int k = 0;
                foreach (JsonElement item in v.EnumerateArray())
                {
                    fs[k].SetValue(boxed, Convert(item, fs[k].FieldType, root));
                    k++;
                }
                return boxed;
            }
            // An object: a struct or plain class filled by field name.
            object obj = t.IsValueType ? Activator.CreateInstance(t) : (t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t));
            ApplyFields(obj, v, root);
            return obj;
        }

        /// <summary>Path from the prefab root ("" is the root); the root's own name may lead the path.</summary>
        private static object Reference(string path, Type t, GameObject root)
        {
            Transform target = path.Length == 0 || path == "." ? root.transform : root.transform.Find(path);
            if (target is null && path.StartsWith(root.name + "/")) target = root.transform.Find(path.Substring(root.name.Length + 1));
            if (target is null) throw new InvalidDataException("no object at @" + path);
            if (t == typeof(GameObject) || t == typeof(Object)) return target.gameObject;
            Component c = target.gameObject.GetComponent(t);
            if (c is null) throw new InvalidDataException("@" + path + " has no " + t.Name);
            return c;
        }
    }
}
