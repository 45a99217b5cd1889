/*
 * Per-version cloud service settings: a switch flag plus the UMeng and Firebase keys, filled from
 * JSON or from the fallback in ChannelManager.
 */
using Newtonsoft.Json;
using UnityEngine;

[JsonObject(MemberSerialization.OptOut)]
public class CloudKeyConfig
{
    /// <summary>
    /// UMeng
    /// Firebase
    /// </summary>
    public bool IsChangeCloud = false;

    public string UMengKey = string.Empty;

    public string FirebaseKey = string.Empty;

    public CloudKeyConfig(bool isChangeCloud, string uMengKey, string firebaseKey)
    {
        IsChangeCloud = isChangeCloud;
        UMengKey = uMengKey;
        FirebaseKey = firebaseKey;
    }
}
