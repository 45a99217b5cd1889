/*
 * Maps version strings to cloud-key settings deserialized from the downloaded JSON. GetConfig
 * returns null when no entry matches.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

[JsonObject(MemberSerialization.OptOut)]
public class CloudKeyConfigData
{
    public CloudKeyConfig GetConfig(string version)
    {
        if (DicCloudKeyConfigs.TryGetValue(version, out CloudKeyConfig result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// version---CloudKeyConfig
    /// </summary>
    public Dictionary<string, CloudKeyConfig> DicCloudKeyConfigs = new Dictionary<string, CloudKeyConfig>();
}
