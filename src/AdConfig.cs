/*
 * Ad switches for one app version: interstitial on/off, the minimum number of cleared levels
 * before interstitials show, and rewarded on/off.
 */
using Newtonsoft.Json;
using UnityEngine;

[JsonObject(MemberSerialization.OptOut)]
public class AdConfig
{
    //开关插屏广告
    public bool IsOpenInsertAd = false;

    //开启插屏广告最少接受通关数
    public int OpenInsertAdNum = 0;

    //开关激励广告
    public bool IsOpenRewardAd = false;

    /// <summary>
    /// With OptOut every public field is mapped. Json.NET can build this class through this sole
    /// constructor by matching parameter names.
    /// </summary>
    public AdConfig(bool isOpenInsertAd, int openInsertAdNum, bool isOpenRewardAd)
    {
        this.IsOpenInsertAd = isOpenInsertAd;
        this.OpenInsertAdNum = openInsertAdNum;
        this.IsOpenRewardAd = isOpenRewardAd;
    }
}
