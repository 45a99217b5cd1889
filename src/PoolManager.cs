using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// 对象池：按预制体缓存实例。物体用完后自己 SetActive(false) 即回到池里，下次 Spawn 时复用。
/// </summary>
public static class PoolManager
{
    /// <summary>
    /// 预制体路径（folder + name）对应它生成过的所有实例
    /// </summary>
    private static Dictionary<string, List<Component>> dicPool = new Dictionary<string, List<Component>>();

    /// <summary>
    /// Reuses an inactive instance of the prefab, or loads and instantiates a new one; then puts it
    /// under parent at world position pos, last among its siblings, and activates it. Null when the
    /// prefab cannot be loaded.
    /// </summary>
    public static async Task<T> Spawn<T>(string prefab, string folder, Vector3 pos, Transform parent) where T : Component
    {
        string key = folder + prefab;
        if (!dicPool.TryGetValue(key, out List<Component> list))
        {
            list = new List<Component>();
            dicPool[key] = list;
        }

        // Instances destroyed with their scene are dropped.
        list.RemoveAll(item => item == null);

        T instance = null;
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].gameObject.activeSelf)
            {
                instance = list[i] as T;
                if (instance == null)
                {
                    instance = list[i].GetComponent<T>();
                }
                break;
            }
        }

        if (instance == null)
        {
            T asset = await ResourcesManager.Load<T>(prefab, folder);
            if (asset == null)
            {
                return null;
            }

            instance = Object.Instantiate(asset);
            list.Add(instance);
        }

        instance.transform.SetParent(parent, false);
        instance.transform.SetAsLastSibling();
        instance.transform.position = pos;
        instance.gameObject.SetActive(true);
        return instance;
    }
}
