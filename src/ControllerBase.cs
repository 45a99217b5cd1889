using System;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 控制器基类。只有标了 [JsonProperty] 的成员会存档；带 [SaveController(key)] 的控制器存在
/// PlayerPrefs 的 key 下。
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public abstract class ControllerBase
{
    private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
    {
        // Saved collections replace the ones the constructor made instead of being appended to them.
        ObjectCreationHandling = ObjectCreationHandling.Replace
    };

    /// <summary>
    /// The subclass's field initialisers have run before this, its constructor body runs after, so
    /// start-up work done there (GuideController picks its first guide) already sees the save.
    /// </summary>
    protected ControllerBase()
    {
        LoadData();
    }

    /// <summary>
    /// 存档键，不存档的控制器为 null
    /// </summary>
    public string SaveKey
    {
        get
        {
            var attribute = GetType().GetCustomAttribute<SaveControllerAttribute>();
            return attribute != null ? attribute.Key : null;
        }
    }

    /// <summary>
    /// Fills the saved members from PlayerPrefs. A save that fails to parse is logged and the
    /// defaults stay.
    /// </summary>
    public void LoadData()
    {
        var key = SaveKey;
        if (key == null)
        {
            return;
        }

        string json = PlayerPrefsTools.GetData(key, "");
        if (string.IsNullOrEmpty(json))
        {
            return;
        }

        try
        {
            JsonConvert.PopulateObject(json, this, jsonSettings);
        }
        catch (Exception e)
        {
            Debug.LogError("控制器存档读取失败：" + key + " " + e.Message);
        }
    }

    /// <summary>
    /// Writes the saved members as JSON under the save key; does nothing for unsaved controllers.
    /// </summary>
    public void SaveData()
    {
        var key = SaveKey;
        if (key == null)
        {
            return;
        }

        PlayerPrefsTools.SetData(key, JsonConvert.SerializeObject(this));
    }
}
