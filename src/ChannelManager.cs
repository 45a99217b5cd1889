/*
 * Downloads the per-version cloud-key and ad settings as JSON and answers lookups for the running
 * app version. Each lookup falls back to a built-in default. DownLoadConfig starts two independent
 * requests whose callbacks may finish in either order. Until a callback has run, or after it
 * fails, lookups return the default. The cloud-key callback starts the UMeng SDK on every path,
 * success or failure.
 */
using Newtonsoft.Json;
using UnityEngine;

public class ChannelManager : SingleBase<ChannelManager>
{
    /// <summary>
    /// Static, but assigned by every constructor call through InitAddress.
    /// </summary>
    private static string CloudKeyConfigAddress = "";
    private static string AdConfigAddress = "";
    private CloudKeyConfig _defultCloudKeyConfig;
    /// <summary>
    /// Built on first use and then returned as the same instance for every version without a
    /// downloaded entry.
    /// </summary>
    private CloudKeyConfig defultCloudKeyConfig
    {
        get
        {
            if (_defultCloudKeyConfig == null)
            {
                _defultCloudKeyConfig = new CloudKeyConfig(false, "YOUR_UMENG_APP_KEY", "");
            }
            return _defultCloudKeyConfig;
        }
    }
    private AdConfig _defultAdConfig;
    private AdConfig defultAdConfig
    {
        get
        {
            if (_defultAdConfig == null)  
            {
                _defultAdConfig = new AdConfig(isOpenInsertAd: false, openInsertAdNum: 0, isOpenRewardAd: true);
            }
            return _defultAdConfig;
        }
    }



    /// <summary>
    /// Null until the matching download callback runs. While null, lookups go straight to the
    /// default.
    /// </summary>
    private CloudKeyConfigData _cloudKeyConfig = null;
    private AdConfigData _adConfig = null;

    //初始化加载配置文件地址
    public ChannelManager()
    {
        InitAddress();
    }

    /// <summary>
    /// 初始化加载配置文件地址
    /// </summary>
    private void InitAddress()
    {
        CloudKeyConfigAddress = "https://config.example/raw/master/CloudKeyConfig";
        AdConfigAddress = "https://config.example/raw/master/GameConfig";
    }

    /// <summary>
    /// 从文件获取配置
    /// </summary>
    public void DownLoadConfig()
    {
        DownLoadCloudKeyConfig();
        DownLoadAdConfig();

    }

    /// <summary>
    /// 获取当前版本的云端配置
    /// </summary>
    public CloudKeyConfig GetCurVersionCloudKeyConfig
    {
        get
        {
            return GetCloudKeyConfig(UnityEngine.Application.version);
        }
    }

    /// <summary>
    /// 获取当前版本的广告配置
    /// </summary>
    public AdConfig GetCurVersionAdConfig
    {
        get
        {
            return GetADConfig(UnityEngine.Application.version);
        }
    }

    /// <summary>
    /// Resolution order: downloaded entry for the version, then the default. The result is never
    /// null.
    /// </summary>
    public CloudKeyConfig GetCloudKeyConfig(string version)
    {
        CloudKeyConfig ret = null;
        if (string.IsNullOrEmpty(version))
        {
            ret = null;
        }

        if (_cloudKeyConfig != null)
        {
            ret = _cloudKeyConfig.GetConfig(version);
        }

        if (ret == null)
        {
            ret = defultCloudKeyConfig;
        }
        return ret;
    }

    public AdConfig GetADConfig(string version)
    {
        AdConfig ret = null;
        if (string.IsNullOrEmpty(version))
        {
            ret = null;
        }

        if (_adConfig != null)
        {
            ret = _adConfig.GetConfig(version);
        }

        if (ret == null)
        {
            ret = defultAdConfig;
        }
        return ret;
    }

    #region CloudKey

    private void DownLoadCloudKeyConfig()
    {
        DownloadManager.getInstance.GetAddressJson(CloudKeyConfigAddress, DownLoadCloudKeyConfigCallBack);
    }

    /// <summary>
    /// A failed request or unparsable JSON leaves an empty data object, so later lookups use the
    /// default instead of throwing.
    /// </summary>
    private void DownLoadCloudKeyConfigCallBack(bool isComplete, string json)
    {
        if (isComplete)
        {
            try
            {
                _cloudKeyConfig = JsonConvert.DeserializeObject<CloudKeyConfigData>(json);
            }
            catch
            {
                _cloudKeyConfig = new CloudKeyConfigData();
            }
        }
        else
        {
            _cloudKeyConfig = new CloudKeyConfigData();
        }
        // The UMeng key is the channel's, so the SDK starts once the channel settings are known.
        UMengSDK.Instance.InitSdk();
    }
    #endregion

    #region AdConfig

    private void DownLoadAdConfig()
    {
        DownloadManager.getInstance.GetAddressJson(AdConfigAddress, DownLoadAdConfigCallBack);
    }

    /// <summary>
    /// Follows the same fallback pattern as the cloud-key callback, with no SDK step.
    /// </summary>
    private void DownLoadAdConfigCallBack(bool isComplete, string json)
    {
        if (isComplete)
        {
            try
            {
                _adConfig = JsonConvert.DeserializeObject<AdConfigData>(json);
            }
            catch
            {
                _adConfig = new AdConfigData();
            }
        }
        else
        {
            _adConfig = new AdConfigData();
        }
    }

    #endregion
}
