using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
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

    /// <summary>Starts the replacement server (stubs/Server) on that port, 0 for a free one, and returns it with its port.</summary>
    internal static Process Serve(out int port, int at = 0, string config = null)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Server.dll"), "--port", at.ToString() })
        {
            info.ArgumentList.Add(arg);
        }
        if (config != null)
        {
            info.ArgumentList.Add("--config");
            info.ArgumentList.Add(config);
        }
        Process server = Process.Start(info);
        // "Listening on http://127.0.0.1:N/"
        port = int.Parse(server.StandardOutput.ReadLine().Split(':')[2].TrimEnd('/'));
        return server;
    }

    internal static void Stop(Process server)
    {
        server.Kill();
        server.WaitForExit();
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
        Process server = Serve(out int port, config: config);
        string save = PlayerRun.NewSaveFolder();
        PlayerRun served;
        try
        {
            served = PlayerRun.Play(save, MapTo(port), Head, "pause", "quit");
        }
        finally
        {
            Stop(server);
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

    private const string NoNet = "UIRoot/UIMainView(Clone)/PVPRoot/UIRankView(Clone)/GroupNet";

    /// <summary>The round's seconds left, as its clock shows them.</summary>
    private static int Left(string screen)
    {
        string[] clock = PvpTests.Text(screen, PvpTests.Battle + "Top/GroupInfo/lblBattleTime").Split(':');
        return int.Parse(clock[0]) * 60 + int.Parse(clock[1]);
    }

    private static Dictionary<string, int> RobotScores(string screen)
    {
        return PvpTests.Slots(screen).Where(p => p.Name != PvpTests.Self).ToDictionary(p => p.Name, p => p.Score);
    }

    /// <summary>The screens that one Send printed, in order.</summary>
    private static string[] Screens(string output)
    {
        return output.Split("> screen").Skip(1).ToArray();
    }

    [Fact]
    public void ARoundHoldsItsClockAndRobotsThroughANetworkDrop_ThenIsChargedTheTimeAway_AndTheRobotsCatchUp()
    {
        Process server = Serve(out int port);
        try
        {
            using (PlayerRun.Session player = new PlayerRun.Session(PlayerRun.NewSaveFolder(), MapTo(port)))
            {
                player.Send(PvpTests.Tab);
                PvpTests.Match(player);
                // The clock runs: the robots are in the first of their ten 18-second slots.
                PvpTests.WaitFor(player, s => Left(s) < 180);
                string[] off = Screens(player.Send("net off", "screen", "wait 40", "screen"));
                Assert.Equal(Left(off[0]), Left(off[1]));
                Assert.Equal(RobotScores(off[0]), RobotScores(off[1]));

                // Two slots away and more: each robot replays them at once, and every finding row
                // marks one of slots 1 and 2 and one of slots 2 and 3.
                Thread.Sleep(39000);
                string on = Screens(player.Send("net on", "wait 3", "screen"))[0];
                Assert.InRange(Left(off[1]) - Left(on), 37, 50);
                foreach (KeyValuePair<string, int> robot in RobotScores(on))
                {
                    Assert.True(robot.Value > RobotScores(off[1])[robot.Key], robot.Key + " did not catch up");
                }

                // Time in the background is charged on resume.
                player.Send("pause");
                Thread.Sleep(6000);
                Assert.InRange(Left(on) - Left(Screens(player.Send("resume", "screen"))[0]), 4, 10);

                // After the match the robots are gone, and the PVP tab follows the network again.
                PvpTests.WaitFor(player, s => s.Contains("UIMatchEndViewLose(Clone)/btnClose"), 200);
                // A drop on the match's end charges nothing and does not end the round again.
                Assert.DoesNotContain(PvpTests.RoundEnd, player.Send("net off", "wait 3", "net on", "wait 3", "screen"));
                Assert.Contains(PvpTests.Rank + "btnStart  Button  Image", player.Send("click UIRoot/UIMatchEndViewLose(Clone)/btnClose", "net off", "wait 3", "net on", "wait 3", "screen"));
            }
        }
        finally
        {
            Stop(server);
        }
    }

    [Fact]
    public void TheTimePageFirstAnsweringDuringARound_RaisesTheNetworkFlag_AndTheRoundGoesOn()
    {
        int port = ClosedPort();
        using (PlayerRun.Session player = new PlayerRun.Session(PlayerRun.NewSaveFolder(), MapTo(port)))
        {
            player.Send(PvpTests.Tab);
            PvpTests.Match(player);
            Process server = Serve(out port, port);
            try
            {
                string answered = player.Send("wait 3", "screen");
                Assert.DoesNotContain(PvpTests.RoundEnd, answered);
                Assert.InRange(Left(answered), 150, 178);
                // The flag is up: a drop holds the clock.
                string[] off = Screens(player.Send("net off", "screen", "wait 5", "screen"));
                Assert.Equal(Left(off[0]), Left(off[1]));
            }
            finally
            {
                Stop(server);
            }
        }
    }

    [Fact]
    public void ALoginWithoutNetwork_HidesThePvpListAndStart_TillTheFlagRises_AndADropStopsMatching()
    {
        Process server = Serve(out int port);
        try
        {
            Dictionary<string, string> environment = MapTo(port);
            environment["UNITY_STUB_NET"] = "off";
            using (PlayerRun.Session player = new PlayerRun.Session(PlayerRun.NewSaveFolder(), environment))
            {
                string login = player.Send(PvpTests.Tab, "screen");
                Assert.Contains(NoNet, login);
                Assert.DoesNotContain(PvpTests.Rank + "btnStart", login);
                Assert.DoesNotContain(PvpTests.Rank + "ListRank/Content/", login);

                string on = player.Send("net on", "wait 3", "screen");
                Assert.DoesNotContain(NoNet, on);
                Assert.Contains(PvpTests.Rank + "ListRank/Content/", on);
                Assert.Contains(PvpTests.Rank + "GroupMatching", player.Send(PvpTests.Start, "screen"));

                string[] off = Screens(player.Send("net off", "screen", "wait 15", "screen"));
                Assert.Contains(NoNet, off[0]);
                Assert.Contains(PvpTests.Rank + "btnStart  Button (disabled)", off[0]);
                Assert.DoesNotContain("GroupMatching", off[0]);
                Assert.DoesNotContain("UIMatchingResultView", off[1]);
                Assert.DoesNotContain(PvpTests.Battle, off[1]);
            }
        }
        finally
        {
            Stop(server);
        }
    }
}
