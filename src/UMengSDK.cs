/*
 * Lazily created singleton that calls methods on the current Android activity through the Java
 * bridge. InitSdk passes an app key, and LogEvent sends events with or without a value. The key
 * comes from the constant unless the channel's cloud-key config sets IsChangeCloud, in which case
 * the configured key is used.
 */
using UnityEngine;

public class UMengSDK : MonoBehaviour
{
    public const string UmengKey = "YOUR_UMENG_APP_KEY";

    private static UMengSDK instance;

    public static UMengSDK Instance
    {
        get
        {
            // The first access creates a new GameObject carrying this component when none is
            // stored.
            if (instance == null)
                instance = new GameObject("UMengSDK").AddComponent<UMengSDK>();
            return instance;
        }
    }

    public void InitSdk()
    {
        string key = UmengKey;
        if (ChannelManager.getInstance.GetCurVersionCloudKeyConfig.IsChangeCloud)
        {
            key = ChannelManager.getInstance.GetCurVersionCloudKeyConfig.UMengKey;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            // InitSdk has no try/catch, so a failure in the Java call propagates to the caller.
            jc.GetStatic<AndroidJavaObject>("currentActivity").Call("InitUmengSDK", key);
        }
    }
    public void LogEvent(string key, string value = "")
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // An empty value calls the one-argument activity method; otherwise key and value
                // are both passed.
                if (value == "")
                {
                    jo.Call("UMengEvent", key);
                }
                else
                {
                    jo.Call("UMengEvent", key, value);
                }
            }
        }
        catch (System.Exception e)
        {
            // Bridge errors are logged rather than thrown, so a failed event does not interrupt
            // the caller.
            Debug.LogError("Unity-ShowAD:" + e);
        }
    }
}
