// Stand-in for Unity's Addressables, the scene registry and the loaded asset types (no Unity here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        /// <summary>UTF-8, without a byte order mark.</summary>
        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
    }

    /// <summary>Blank art: only the name, taken from the file name.</summary>
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        /// <summary>A blank sprite of that name.</summary>
        public Sprite GetSprite(string name)
        {
            return new Sprite { name = name };
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Stand-in hook: the player registers what building a scene of that name means.</summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>Objects not kept by DontDestroyOnLoad go, then the scene's build runs.</summary>
        internal static bool Load(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return false;
            }
            Engine.UnloadScene();
            build();
            return true;
        }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }

    internal sealed class LoadOperation<TObject>
    {
        internal readonly TaskCompletionSource<TObject> tcs = new TaskCompletionSource<TObject>();
        internal TObject result;
        internal AsyncOperationStatus status;
        internal bool done;
        /// <summary>The load itself; run by the frame loop, or at once by WaitForCompletion.</summary>
        internal Action run;

        /// <summary>A failed load still completes its task, with a null result, as Addressables does.</summary>
        internal void Finish(bool ok, TObject value)
        {
            result = value;
            status = ok ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
            done = true;
            tcs.TrySetResult(value);
        }
    }

    public struct AsyncOperationHandle<TObject>
    {
        private readonly LoadOperation<TObject> op;

        internal AsyncOperationHandle(LoadOperation<TObject> op)
        {
            this.op = op;
        }

        public Task<TObject> Task { get { return op.tcs.Task; } }
        public TObject Result { get { return op.result; } }
        public bool IsDone { get { return op.done; } }
        public AsyncOperationStatus Status { get { return op.status; } }

        /// <summary>Finishes the load now and returns its result.</summary>
        public TObject WaitForCompletion()
        {
            if (!op.done) op.run();
            return op.result;
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    /// <summary>
    /// Keys are paths under the output folder. A load finishes on a later frame of Engine.Tick; a key
    /// already loaded gives a finished handle at once, as Addressables returns its cached operation.
    /// </summary>
    public static class Addressables
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            var op = new LoadOperation<TObject>();
            string k = key as string ?? key?.ToString();
            op.run = () =>
            {
                Object asset = Load(k, typeof(TObject));
                if (asset is TObject value) op.Finish(true, value);
                else op.Finish(false, default(TObject));
            };
            if (k != null && cache.ContainsKey(CacheKey(k, typeof(TObject))))
            {
                op.run();
                return new AsyncOperationHandle<TObject>(op);
            }
            return Schedule(op);
        }

        /// <summary>On a later frame: the current scene's objects go and the registered build runs.</summary>
        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key)
        {
            var op = new LoadOperation<SceneInstance>();
            op.run = () => op.Finish(SceneManager.Load(key?.ToString()), new SceneInstance());
            return Schedule(op);
        }

        /// <summary>Runs on the first frame after this one.</summary>
        private static AsyncOperationHandle<T> Schedule<T>(LoadOperation<T> op)
        {
            int frame = Time.frameCount;
            Engine.AddOperation(() =>
            {
                if (op.done) return true;
                if (Time.frameCount <= frame) return false;
                op.run();
                return true;
            });
            return new AsyncOperationHandle<T>(op);
        }

        /// <summary>Assets stay cached; nothing to free here.</summary>
        public static void Release<TObject>(TObject obj)
        {
        }

        internal static void ClearCache()
        {
            cache.Clear();
        }

        private static Object Load(string key, Type type)
        {
            if (string.IsNullOrEmpty(key)) return Fail(key, type, "empty key");
            string path = Path.Combine(AppContext.BaseDirectory, key);
            bool isPrefab = IsPrefab(type);
            string cacheKey = CacheKey(key, type);
            if (!cache.TryGetValue(cacheKey, out Object asset))
            {
                string assetName = Path.GetFileNameWithoutExtension(key);
                if (isPrefab || type == typeof(TextAsset))
                {
                    if (!File.Exists(path)) return Fail(key, type, "no file " + path);
                    if (isPrefab)
                    {
                        try
                        {
                            asset = PrefabLoader.Load(path, assetName);
                        }
                        catch (Exception e)
                        {
                            return Fail(key, type, "bad prefab: " + e.Message);
                        }
                    }
                    else
                    {
                        asset = new TextAsset(assetName, File.ReadAllBytes(path));
                    }
                }
                else if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(U2D.SpriteAtlas))
                {
                    asset = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
                    asset.name = assetName;
                }
                else
                {
                    return Fail(key, type, "no provider for this type");
                }
                cache[cacheKey] = asset;
            }
            if (type == typeof(GameObject) || !isPrefab) return asset;
            Component c = ((GameObject)asset).GetComponent(type);
            return c ? c : Fail(key, type, "the prefab has no " + type.Name);
        }

        private static bool IsPrefab(Type type)
        {
            return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
        }

        private static string CacheKey(string key, Type type)
        {
            return (IsPrefab(type) ? "prefab:" : type.Name + ":") + key;
        }

        private static Object Fail(string key, Type type, string why)
        {
            Debug.LogError("UnityEngine.AddressableAssets.InvalidKeyException: No Location found for Key=" + key + ", Type=" + type.FullName + " (" + why + ")");
            return null;
        }
    }
}
