/*
 * Persistent MonoBehaviour that bridges Unity to the Android activity for ads and event logging.
 * Calls go out through AndroidJavaClass. Ad results come back into OnAdCallback, which looks up
 * the callback stored by CreateAd for that ad position. Each bridge call catches and logs its own
 * exceptions, so off Android or on failure nothing is thrown to the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LorbetraSdkUtil : MonoBehaviour
{
    /// <summary>
    /// This is the GameObject's name and is passed to Java together with the OnAdCallback method
    /// name as the reply target, so renaming either breaks ad results.
    /// </summary>
    public const string CALLBACK_OBJ = "LorbetraSdkUtil";

    private static LorbetraSdkUtil instance;
    /// <summary>
    /// AddComponent runs Awake at once, and Awake sets instance, so the value returned right after
    /// creation is non-null.
    /// </summary>
    public static LorbetraSdkUtil GetInstance()
    {
        if (instance == null)
        {
            new GameObject(CALLBACK_OBJ).AddComponent<LorbetraSdkUtil>();
        }
        return instance;
    }

    void Awake()
    {
        // Keeps the callback target alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    //广告回调
    public void OnAdCallback(string positionAdResult)
    {
        // Expects "position|code". For example "reward|0" passes true, "reward|3" passes false,
        // and "reward" with no code counts as "0" and passes true.
        string[] result = positionAdResult.Split('|');
        string positionName = result[0];

        string resultCode = result.Length > 1 ? result[1] : "0";

        if (callbackMap.ContainsKey(positionName) && callbackMap[positionName] != null)
        {
            callbackMap[positionName](resultCode == "0");
        }
    }

    #region Map
    private Dictionary<string, Action<bool>> callbackMap = new Dictionary<string, Action<bool>>();

    #endregion

    #region Ad Function
    /// <summary>
    /// 创建广告
    /// </summary>
    /// <param name="postionName"></param>
    public void CreateAd(string adPostionName, Action<bool> callback = null)
    {
        // Stored before the native call so an immediate reply finds it. It replaces any earlier
        // callback for this position and stays registered after it fires.
        callbackMap[adPostionName] = callback;
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("unityShowAd", adPostionName, CALLBACK_OBJ, "OnAdCallback");
            }
        }
        catch (Exception e)
        {
            // When the call throws, the stored callback is never invoked.
            Debug.LogError("Unity-ShowAD:" + e);
        }
    }

    /// <summary>
    /// Returns false when the bridge call throws.
    /// </summary>
    public bool IsEnabledAd(string adPostionName)
    {
        bool result = false;
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                result = jo.Call<bool>("unityIsEnabledAd", adPostionName);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Unity-IsEnabledAd:" + e);
        }
        return result;
    }
    #endregion

    #region LogEvent
    public void LogEvent(string key, string value = "")
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("unityLogEvent", new object[2] { key, value });
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Unity-LogEvent:" + e);
        }
    }

    public void LogEvent(string key, Dictionary<string, string> dic)
    {

        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                // The activity supplies a map object. Each pair is put into it, and then it is
                // logged under the key.
                AndroidJavaObject jsonObj = jo.Call<AndroidJavaObject>("unityLogEventMap");
                foreach (var item in dic)
                {
                    jsonObj.Call("put", item.Key, item.Value);
                }
                jo.Call("unityLogEvent", new object[2] { key, jsonObj });
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Unity-LogEvent:" + e);
        }
    }
    #endregion

}
