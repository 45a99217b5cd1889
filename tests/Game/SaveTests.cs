using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

public class SaveTests
{
    private const string Main = "UIRoot/UIMainView(Clone)/GroupTop/";
    private const string Tip = "UIRoot/UIMainView(Clone)/ShopRoot/UIShopView(Clone)/GroupItem/UIItemShop(Clone)#4";

    /// <summary>No replacement answers: the device clock is the game clock.</summary>
    private static readonly Dictionary<string, string> Offline = NetworkTests.MapTo(NetworkTests.ClosedPort());

    /// <summary>A number inside one saved JSON text, e.g. ("MatchingDataJson", "MatchingCD").</summary>
    private static int Saved(string save, string key, params string[] path)
    {
        JsonNode node = JsonNode.Parse(PlayerRun.Saved(save, key));
        foreach (string name in path)
        {
            node = node[name];
        }
        return (int)node;
    }

    /// <summary>
    /// Edits the save as a device left it: the pause stamp moved back by secondsAway (in place of a
    /// real wait), the stamina, the matching cooldown and the last PVP result.
    /// </summary>
    private static void LeaveFor(string save, int secondsAway, int power, int cooldown, int lastResult)
    {
        PlayerRun.SetSaved(save, "OfflineTime", DateTime.UtcNow.AddSeconds(-secondsAway).ToString());
        PlayerRun.EditSave(save, "PlayerInfoDataJson", player => player["dicPlayerPackge"]["0"] = power);
        PlayerRun.SetSaved(save, "MatchingDataJson", "{\"MatchingCD\":" + cooldown + "}");
        PlayerRun.SetSaved(save, "LastBattleResult", lastResult, "Ints");
    }

    [Fact]
    public void APause_SavesWhatARestartRestores()
    {
        string save = PlayerRun.NewSaveFolder();
        // The app is left in the background and never quits: the pause alone saves.
        PlayerRun.Play(save, Offline, "click UIRoot/UISevenDayView(Clone)/GroupDay1/btnDay", "click UIRoot/UIGuideView(Clone)/btnNext",
            "click UIRoot/UIGuideView(Clone)/btnNext", "click UIRoot/UIGuideView(Clone)/btnSkip",
            "toggle UIRoot/UIMainView(Clone)/GroupToggle/togShop on", "click " + Tip,
            "click UIRoot/PopupBoxRoot(Clone)/PopupBoxYesOrNoUI(Clone)/btnYes", "pause");

        PlayerRun back = PlayerRun.Play(save, Offline, "screen", "quit");
        // 1000 coins, 200 from day 1, 100 for a tip.
        Assert.Contains(Main + "lblGold  Text \"1100\"", back.Outputs[0]);
        Assert.DoesNotContain("UISevenDayView", back.Outputs[0]);
        Assert.DoesNotContain("UIGuideView", back.Outputs[0]);
        Assert.Equal(4, Saved(save, "PlayerInfoDataJson", "dicPlayerPackge", "3"));
        Assert.Equal(1, Saved(save, "ShopController", "dicBuyCount", "7"));
    }

    [Fact]
    public void TimeAway_AddsTheStaminaItEarned_AndRunsTheCooldownDown()
    {
        string save = PlayerRun.NewSaveFolder();
        // A plain quit leaves the stamp, as a phone's close does.
        PlayerRun.Play(save, Offline, "quit");
        Assert.InRange((DateTime.UtcNow - NetworkTests.Stamp(save)).TotalSeconds, -60, 60);

        LeaveFor(save, 4000, 2, 0, -1);
        PlayerRun back = PlayerRun.Play(save, Offline, "screen", "quit");
        // A point each 30 minutes: two, and 400 s toward the next (30:00 less 6:40).
        Assert.Contains(Main + "lblPower  Text \"4\"", back.Outputs[0]);
        Assert.Contains(Main + "lblPowerTime  Text \"23:", back.Outputs[0]);

        LeaveFor(save, 20, 2, 50, -1);
        PlayerRun.Play(save, Offline, "quit");
        // 20 s off the saved cooldown and the stamina timer kept, less or plus the seconds played.
        Assert.InRange(Saved(save, "MatchingDataJson", "MatchingCD"), 20, 30);
        Assert.InRange(Saved(save, "PowerAddController", "powerAddTime"), 420, 450);
    }

    [Fact]
    public void TheCooldown_IsRebuiltAfterALostOrUnfinishedPvpRound_AndClearedAfterAWin()
    {
        string save = PlayerRun.NewSaveFolder();
        PlayerRun.Play(save, Offline, "pause", "quit");

        LeaveFor(save, 25, 5, 0, 1);
        PlayerRun.Play(save, Offline, "quit");
        Assert.InRange(Saved(save, "MatchingDataJson", "MatchingCD"), 25, 35);

        LeaveFor(save, 25, 5, 40, 0);
        PlayerRun.Play(save, Offline, "quit");
        Assert.Equal(0, Saved(save, "MatchingDataJson", "MatchingCD"));
    }

    [Fact]
    public void AGameClockAheadOfTheDevice_CountsAsNoTimeAwayOnResume()
    {
        string save = PlayerRun.NewSaveFolder();
        PlayerRun.Play(save, Offline, "pause", "quit");
        LeaveFor(save, 0, 2, 0, -1);

        // At full speed 100 s of play take far less on the device clock, so the pause stamp is ahead of it.
        using (PlayerRun.Session player = new PlayerRun.Session(save, Offline))
        {
            player.Send("wait 100", "pause");
            DateTime stamp = NetworkTests.Stamp(save);
            Assert.True(stamp > DateTime.UtcNow.AddSeconds(60), stamp.ToString());
            player.Send("resume");
        }
        Assert.InRange(Saved(save, "PowerAddController", "powerAddTime"), 100, 110);
    }

    [Fact]
    public void ASaveThatFailsToParse_StartsFresh()
    {
        string save = PlayerRun.NewSaveFolder();
        string broken = "\"{not json\"";
        File.WriteAllText(Path.Combine(save, "PlayerPrefs.json"), "{\"Ints\":{},\"Strings\":{\"PlayerInfoDataJson\":" + broken +
            ",\"MatchingDataJson\":" + broken + ",\"RankingDataJson\":" + broken + ",\"SevenDayController\":" + broken + "}}");

        PlayerRun run = PlayerRun.Play(save, Offline, "screen", "quit");
        Assert.Contains("[Error] 控制器存档读取失败：SevenDayController", run.Start);
        // A fresh player, without the starting coins and stamina a first start gives (as the code says).
        Assert.Contains(Main + "lblPlayerName  Text \"名侦探\"", run.Outputs[0]);
        Assert.Contains(Main + "lblGold  Text \"0\"", run.Outputs[0]);
        Assert.Contains(Main + "lblPower  Text \"0\"", run.Outputs[0]);
        Assert.Contains("UISevenDayView(Clone)/GroupDay1/picCanGet", run.Outputs[0]);
        Assert.Equal(0, Saved(save, "MatchingDataJson", "MatchingCD"));
    }
}
