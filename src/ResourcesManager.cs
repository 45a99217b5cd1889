using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.U2D;

/// <summary>
/// 资源加载（Addressables）。键都是工程里的路径：
/// Pack 下放预制体，Textures 下放图片和图集，Sound 下放音频。
/// </summary>
public static class ResourcesManager
{
    private const string PackPath = "Assets/ResourcesTemp/Pack/";
    private const string ViewFolder = "Prefab/UI/View/";
    private const string TexturePath = "Assets/ResourcesTemp/Textures/";
    private const string AtlasPath = TexturePath + "Atlas/";
    private const string SoundPath = "Assets/ResourcesTemp/Sound/";

    /// <summary>
    /// 加载 Pack 下的资源，如 Load&lt;LevelItem&gt;("LevelItem_1", "Prefab/Level/FindItem/")。
    /// A component type is taken from the loaded prefab. A failed load (already logged) gives null.
    /// </summary>
    public static async Task<T> Load<T>(string name, string folder, string ext = ".prefab") where T : Object
    {
        return await LoadAsset<T>(PackPath + folder + name + ext);
    }

    /// <summary>
    /// 加载图片，如 GetSprite("head_1", "PlayerIcon/")
    /// </summary>
    public static async Task<Sprite> GetSprite(string name, string folder, string ext = ".png")
    {
        return await LoadAsset<Sprite>(TexturePath + folder + name + ext);
    }

    /// <summary>
    /// 加载图集，如 GetSpriteAtlas("AtlasPublic")
    /// </summary>
    public static async Task<SpriteAtlas> GetSpriteAtlas(string atlasName)
    {
        return await LoadAsset<SpriteAtlas>(AtlasPath + atlasName + ".spriteatlas");
    }

    /// <summary>
    /// 加载音频，名字即 SoundName；失败返回 null
    /// </summary>
    public static async Task<AudioClip> GetAudioClip(string soundName)
    {
        return await LoadAsset<AudioClip>(SoundPath + soundName + ".mp3");
    }

    /// <summary>
    /// 加载界面预制体（未实例化），预制体名与界面类名相同
    /// </summary>
    public static async Task<T> GetView<T>() where T : UIBase
    {
        return await LoadAsset<T>(PackPath + ViewFolder + typeof(T).Name + ".prefab");
    }

    /// <summary>
    /// 按名字加载界面预制体（未实例化）
    /// </summary>
    public static async Task<Transform> GetViewTran(string viewName)
    {
        return await LoadAsset<Transform>(PackPath + ViewFolder + viewName + ".prefab");
    }

    /// <summary>
    /// 实例化到 parent 下
    /// </summary>
    public static T Instantiate<T>(T prefab, Transform parent) where T : Object
    {
        return Object.Instantiate(prefab, parent);
    }

    /// <summary>
    /// Addressables loads prefabs as GameObjects, so a component is looked up on the loaded
    /// prefab; other assets load as their own type.
    /// </summary>
    private static async Task<T> LoadAsset<T>(string key) where T : Object
    {
        if (typeof(Component).IsAssignableFrom(typeof(T)))
        {
            GameObject prefab = await Addressables.LoadAssetAsync<GameObject>(key).Task;
            if (prefab == null)
            {
                return null;
            }

            T component = prefab.GetComponent(typeof(T)) as T;
            if (component == null)
            {
                Debug.LogError("预制体上没有组件 " + typeof(T).Name + "：" + key);
            }
            return component;
        }

        return await Addressables.LoadAssetAsync<T>(key).Task;
    }
}
