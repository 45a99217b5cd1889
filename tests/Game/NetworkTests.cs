using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class NetworkTests
{
    private const string Head = "click UIRoot/UIMainView(Clone)/GroupTop/picPlayerIcon";
    private const string Chest = "UIRoot/UIMainView(Clone)/ShopRoot/UIShopView(Clone)/GroupGift/UIItemShopGift(Clone)";

    /// <summary>
    /// Points the time page and the config server, as the README does, at this machine's port; the
    /// player runs on a UTC device clock.
    /// </summary>
    internal static Dictionary<string, string> MapTo(int port)
    {
        string local = "=http://127.0.0.1:" + port;
        return new Dictionary<string, string> { ["UNITY_STUB_URL_MAP"] = "https://www.hko.gov.hk" + local + ";https://config.example" + local, ["TZ"] = "UTC" };
    }

    /// <summary>A port nothing listens on: no replacement answers there.</summary>
    internal static int ClosedPort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>The pause stamp: the game clock when it went to the background.</summary>
    internal static DateTime Stamp(string save)
    {
        return DateTime.Parse(PlayerRun.Saved(save, "OfflineTime"));
    }

    [Fact]
    public void ChannelSettings_ComeFromTheReplacement_AndAreTheDefaultsWhenItFails()
    {
        string config = PlayerRun.NewSaveFolder();
        File.WriteAllText(Path.Combine(config, "CloudKeyConfig.json"), "{\"DicCloudKeyConfigs\":{\"1.0.0\":{\"IsChangeCloud\":true,\"UMengKey\":\"TEST_CHANNEL_KEY\",\"FirebaseKey\":\"\"}}}");
        File.WriteAllText(Path.Combine(config, "GameConfig.json"), "{\"DicAdConfigs\":{\"1.0.0\":{\"IsOpenInsertAd\":false,\"OpenInsertAdNum\":0,\"IsOpenRewardAd\":false}}}");
        ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Server.dll"), "--port", "0", "--config", config })
        {
            info.ArgumentList.Add(arg);
        }
        Process server = Process.Start(info);
        string save = PlayerRun.NewSaveFolder();
        int port;
        PlayerRun served;
        try
        {
            // "Listening on http://127.0.0.1:N/"
            port = int.Parse(server.StandardOutput.ReadLine().Split(':')[2].TrimEnd('/'));
            served = PlayerRun.Play(save, MapTo(port), Head, "pause", "quit");
        }
        finally
        {
            server.Kill();
            server.WaitForExit();
        }

        Assert.Contains("[UMeng] init TEST_CHANNEL_KEY", served.Start);
        // This channel's version turns reward ads off: no ad is asked for.
        Assert.DoesNotContain("AD_ClickMainPlayerHead_click", served.Outputs[0]);
        Assert.DoesNotContain("[Ad]", served.Outputs[0]);
        // The time page is the game clock, read as the code reads it (China time): 8 hours behind a UTC device.
        Assert.InRange((DateTime.UtcNow.AddHours(-8) - Stamp(save)).TotalSeconds, -60, 60);

        PlayerRun failed = PlayerRun.Play(save, MapTo(port), Head, "pause", "quit");
        Assert.Contains("[UMeng] init YOUR_UMENG_APP_KEY", failed.Start);
        Assert.Contains("[Ad] ClickMainPlayerHead", failed.Outputs[0]);
        // No time page: the device clock.
        Assert.InRange((DateTime.UtcNow - Stamp(save)).TotalSeconds, -60, 60);
    }

    [Fact]
    public void AnAdRewardedAction_LogsAClickThenASuccess_AndRunsTheRewardCallback()
    {
        PlayerRun run = PlayerRun.Play(PlayerRun.NewSaveFolder(), MapTo(ClosedPort()),
            "toggle UIRoot/UIMainView(Clone)/GroupToggle/togShop on", "click " + Chest, "screen", "quit");

        string ad = run.Outputs[1];
        int click = ad.IndexOf("[Analytics] AD_ShopGift_click");
        int shown = ad.IndexOf("[Ad] ShopGift");
        int success = ad.IndexOf("[Analytics] AD_ShopGift_success");
        Assert.True(click >= 0 && click < shown && shown < success, ad);
        // The reward: a gold chest, opened at once into 200 coins.
        Assert.Contains("PopupBoxYesUI(Clone)/lblInfo  Text \"恭喜获得200 金币\"", run.Outputs[2]);
        Assert.Contains("UIShopView(Clone)/lblGold  Text \"1200\"", run.Outputs[2]);
    }
}
