/*
 * Thin wrappers over PlayerPrefs: reads return the given default when the key is absent, and each
 * write is flushed with Save.
 */
using UnityEngine;

/// <summary>
/// 本地存档读写（PlayerPrefs），每次写入后立即保存。
/// </summary>
public static class PlayerPrefsTools
{
    public static string GetData(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static int GetData(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetData(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 存在 key.ToString() 下，如 "LastBattleResult"
    /// </summary>
    public static void SetData(PlayerPrefsKey key, int value)
    {
        // Read it back with GetData(key.ToString(), default), since no enum-keyed getter exists
        // here.
        PlayerPrefs.SetInt(key.ToString(), value);
        PlayerPrefs.Save();
    }
}
