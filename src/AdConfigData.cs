/*
 * Maps version strings to ad settings, as read from downloaded JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

[JsonObject(MemberSerialization.OptOut)]
public class AdConfigData
{
    /// <summary>
    /// Returns null for a version with no entry. The version must not be null, because
    /// Dictionary.TryGetValue throws on a null key.
    /// </summary>
    public AdConfig GetConfig(string version)
    {
        if (DicAdConfigs.TryGetValue(version, out AdConfig result))
        {
            return result;
        }
        return null;

    }

    /// <summary>
    /// version---AdConfig
    /// </summary>
    public Dictionary<string, AdConfig> DicAdConfigs = new Dictionary<string, AdConfig>();
}
