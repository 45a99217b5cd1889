/*
 * Static front for ads and analytics events. Ad calls check the current version's ad config from
 * ChannelManager, log a click, then ask LorbetraSdkUtil for an ad and log success or failure under
 * "AD_" plus the trigger name. Event calls forward names and key/value parameters to the same SDK.
 * Init only starts a config download through ChannelManager.
 */
using UnityEngine;

public static class SDKManager
{
    public static void Init()
    {
        SingleBase<ChannelManager>.getInstance.DownLoadConfig();
    }

    /// <summary>
    /// Cleared and refilled on each call with parameters rather than allocated anew.
    /// </summary>
    static System.Collections.Generic.Dictionary<string, string> dicValue = new System.Collections.Generic.Dictionary<string, string>();
    static System.Collections.Generic.Dictionary<string, object> dicFBValue = new System.Collections.Generic.Dictionary<string, object>();


    /// <summary>
    /// Interstitial path: when insert ads are off nothing is logged or shown, otherwise ShowVideo
    /// logs the click and the result under the same trigger.
    /// </summary>
    public static void ShowInsertVideo()
    {
        if (SingleBase<ChannelManager>.getInstance.GetCurVersionAdConfig.IsOpenInsertAd == false)
        {
            return;
        }

        ShowVideo(ADTrigger.InsertVideo);
    }


    public static void ShowVideo(ADTrigger aDTrigger, System.Action VideoCallBack = null)
    {
        // Both interstitial and rewarded requests pass this check, so turning reward ads off also
        // stops interstitials.
        if (SingleBase<ChannelManager>.getInstance.GetCurVersionAdConfig.IsOpenRewardAd == false)
        {
            return;
        }
        // The click is logged before the SDK call, so every request that passes the config check
        // counts as a click, whatever its outcome.
        OnAdLogEvent(aDTrigger, ADEvent.Click);

        LorbetraSdkUtil.GetInstance().CreateAd(GetTriggerName(aDTrigger), result =>
        {
            if (result)
            {
                OnAdLogEvent(aDTrigger, ADEvent.Success);
                // The caller's callback runs only on success; a failure is just logged.
                VideoCallBack?.Invoke();
            }
            else
            {
                OnAdLogEvent(aDTrigger, ADEvent.Fail);
            }
        });
    }
    static void OnAdLogEvent(ADTrigger adTrigger, ADEvent adEvent)
    {
        switch (adEvent)
        {
            case ADEvent.Click:
                // Example: ADTrigger.InsertVideo with Click logs "AD_InsertVideo_click".
                LogEvent(GetTriggerPointName(adTrigger) + "_click");
                break;
            case ADEvent.Fail:
                LogEvent(GetTriggerPointName(adTrigger) + "_fail");
                break;
            case ADEvent.Success:
                LogEvent(GetTriggerPointName(adTrigger) + "_success");
                break;
            default:
                break;
        }
    }


    public static void ShowBanner(bool isShow = true)
    {
    }

    /// <summary>
    /// 是否生效
    /// </summary>
    /// <param name="aDTrigger"></param>
    /// <returns></returns>
    public static bool IsEnabledAd(ADTrigger aDTrigger)
    {
        // The SDK is asked with the bare trigger name, the same placement name CreateAd receives.
        return LorbetraSdkUtil.GetInstance().IsEnabledAd(GetTriggerName(aDTrigger));
    }


    /// <summary>
    /// 事件上传 无参数
    /// </summary>
    /// <param name="pointName"></param>
    /// <param name="value"></param>
    public static void LogEvent(string pointName, string value = "")
    {
        // Name and value are joined with no separator for the console only; the SDK receives them
        // separately.
        Debug.Log(pointName + value);

        LorbetraSdkUtil.GetInstance().LogEvent(pointName, value);

    }

    /// <summary>
    /// 事件上传 有参数
    /// </summary>
    /// <param name="pointName"></param>
    /// <param name="value"></param>
    public static void LogEvent(string pointName, params LogEventParams[] value)
    {
        string str = "";
        for (int i = 0; i < value.Length; i++)
        {
            str += string.Format("Param-{0}: Key = {1},Value = {2}", (i + 1), value[i].Key, value[i].Value);
        }

        dicValue.Clear();
        for (int i = 0; i < value.Length; i++)
        {
            // A repeated key keeps its last value: parameters (level, 3) and (level, 5) send level
            // = 5.
            dicValue[value[i].Key] = value[i].Value;
        }

        dicFBValue.Clear();
        for (int i = 0; i < value.Length; i++)
        {
            dicFBValue[value[i].Key] = value[i].Value;
        }
       

        LorbetraSdkUtil.GetInstance().LogEvent(pointName, dicValue);

    }
    /// <summary>
    /// 获取插点_名字
    /// </summary>
    /// <param name="aDTrigger"></param>
    /// <returns></returns>
    public static string GetTriggerPointName(ADTrigger aDTrigger)
    {
        // Event names get the "AD_" prefix, while GetTriggerName gives the bare enum name used as
        // the SDK placement.
        return "AD_" + aDTrigger.ToString();
    }

    public static string GetTriggerName(ADTrigger adTrigger)
    {
        return adTrigger.ToString();
    }
}
/// <summary>
/// Key/value pair for events with parameters; the setters are private, so a pair cannot change
/// after construction, and the value defaults to an empty string.
/// </summary>
public class LogEventParams
{
    string key;
    string value;
    public string Key { get => key; private set => key = value; }
    public string Value { get => value; private set => this.value = value; }

    public LogEventParams(string key, string value = "")
    {
        this.Key = key;
        this.Value = value;
    }
}
