using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The PVP tab's leaderboard, the season's countdown and the rank rewards, played from the player.</summary>
public class RankTests
{
    private const string Tab = "toggle UIRoot/UIMainView(Clone)/GroupToggle/togPVP on";
    private const string Rank = "UIRoot/UIMainView(Clone)/PVPRoot/UIRankView(Clone)/GroupInfo/";
    private const string Self = Rank + "SelfRank/";
    private const string OpenRewards = "click " + Rank + "btnReward";
    /// <summary>The first reward row: the lowest segment's 100 gold, earned from the start.</summary>
    private const string FirstReward = "UIRoot/UIRankRewardView(Clone)/Content/UIRankRewardItem(Clone)/";
    private const string Gold = "UIRoot/UIMainView(Clone)/GroupTop/lblGold  Text ";

    private static string Text(string screen, string path)
    {
        Match m = Regex.Match(screen, "^" + Regex.Escape(path) + "  Text \"(.*)\"$", RegexOptions.Multiline);
        return m.Success ? m.Groups[1].Value : null;
    }

    /// <summary>A save after a first start (the season and rank saved), with the player's cumulative score set.</summary>
    private static string SaveWithScore(int score)
    {
        string save = PlayerRun.NewSaveFolder();
        PlayerRun.Play(save, "quit");
        PlayerRun.EditSave(save, "PlayerInfoDataJson", player => player["CumulativeScore"] = score);
        return save;
    }

    [Fact]
    public void Leaderboard_ListsByScore_AndScrollsToThePlayersNewPlace_AfterAScoreChange()
    {
        // 1300 lies between the ranked players' 1400 and 1200; the player was last (16th) before.
        string screen = PlayerRun.Play(SaveWithScore(1300), Tab, "wait 2", "screen", "quit").Outputs[2];

        Assert.Equal("6", Text(screen, Self + "lblSelfRank"));
        Assert.Equal("1300", Text(screen, Self + "lblSelfScore"));
        Assert.Equal("名侦探", Text(screen, Self + "lblSelfRankName"));
        Assert.Contains(Self + "picSelfSegmentIcon  Image segment_3", screen);

        // The rows shown after the scroll: consecutive ranks, scores going down, the player's row marked at 6.
        var rows = Regex.Matches(screen, @"UIItemRank\(Clone\)(#\d+)?/lblRankIndex  Text ""(\d+)""")
            .Select(m => new { Cell = "ListRank/Content/UIItemRank(Clone)" + m.Groups[1].Value + "/", Rank = int.Parse(m.Groups[2].Value) })
            .Select(r => new { r.Rank, r.Cell, Name = Text(screen, Rank + r.Cell + "lblRankName"), Score = int.Parse(Text(screen, Rank + r.Cell + "lblRankScore")) })
            .ToList();
        Assert.Contains(rows, r => r.Rank == 6 && r.Name == "名侦探" && r.Score == 1300 && screen.Contains(Rank + r.Cell + "picRankSelf"));
        Assert.Single(rows, r => screen.Contains(Rank + r.Cell + "picRankSelf"));
        Assert.Equal(Enumerable.Range(rows[0].Rank, rows.Count), rows.Select(r => r.Rank));
        Assert.Equal(rows.Select(r => r.Score).OrderByDescending(s => s), rows.Select(r => r.Score));
        Assert.Contains(rows, r => r.Rank == 5 && r.Score == 1400);
        Assert.Contains(rows, r => r.Rank == 7 && r.Score == 1200);
        Assert.DoesNotContain(Rank + "picRankDragMask", screen);
    }

    [Fact]
    public void Reward_IsClaimedOncePerSeason_AndAddsItsItems()
    {
        string save = PlayerRun.NewSaveFolder();
        PlayerRun first = PlayerRun.Play(save, Tab, OpenRewards, "screen", "click " + FirstReward + "btnGet", "screen", "quit");
        Assert.Contains(FirstReward + "btnGet", first.Outputs[2]);
        Assert.Contains(Gold + "\"1000\"", first.Outputs[2]);
        string claimed = first.Outputs[4];
        Assert.Contains(Gold + "\"1100\"", claimed);
        Assert.Contains("PopupBoxTipUI(Clone)/lblText  Text \"领取成功\"", claimed);
        Assert.Contains(FirstReward + "picReceived", claimed);
        Assert.DoesNotContain(FirstReward + "btnGet", claimed);
        // A reward not reached has no button either.
        Assert.Contains("UIRankRewardItem(Clone)#2/lblNotReach", claimed);

        string again = PlayerRun.Play(save, Tab, OpenRewards, "screen", "quit").Outputs[2];
        Assert.Contains(FirstReward + "picReceived", again);
        Assert.DoesNotContain(FirstReward + "btnGet", again);
        Assert.Contains(Gold + "\"1100\"", again);

        // The claim belonged to the season before: this season's reward can be claimed again.
        PlayerRun.EditSave(save, "RankController", rank =>
        {
            string season = ((JsonObject)rank["dicReceived"]).Single().Key;
            rank["dicReceived"] = new JsonObject { [(int.Parse(season) - 1).ToString()] = new JsonArray(1) };
        });
        string next = PlayerRun.Play(save, Tab, OpenRewards, "screen", "quit").Outputs[2];
        Assert.Contains(FirstReward + "btnGet", next);
        Assert.DoesNotContain(FirstReward + "picReceived", next);
    }

    [Fact]
    public void ANewSeason_ClearsTheScoreAndRank_TheSameSeasonKeepsThem()
    {
        // The device clock lies in season 2; the save says the score was made in season 1.
        string save = SaveWithScore(1300);
        Assert.Equal(2, (int)JsonNode.Parse(PlayerRun.Saved(save, "RankController"))["LastCompetitionSeasonId"]);
        PlayerRun.EditSave(save, "RankController", rank => rank["LastCompetitionSeasonId"] = 1);

        string cleared = PlayerRun.Play(save, Tab, "screen", "quit").Outputs[1];
        Assert.Equal("0", Text(cleared, Self + "lblSelfScore"));
        Assert.Equal("16", Text(cleared, Self + "lblSelfRank"));
        Assert.Contains(Self + "picSelfSegmentIcon  Image segment_1", cleared);
        Assert.Equal(2, (int)JsonNode.Parse(PlayerRun.Saved(save, "RankController"))["LastCompetitionSeasonId"]);
        Assert.Equal(0, (int)JsonNode.Parse(PlayerRun.Saved(save, "PlayerInfoDataJson"))["CumulativeScore"]);
    }

    [Fact]
    public void Countdown_ShowsTheSeasonsTimeLeft_AndMovesWithGameTime()
    {
        // The time page two hours before season 2 ends (2036-01-01 00:00); the code reads the page
        // as China time, 8 hours behind on the UTC device clock.
        ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Server.dll"));
        info.ArgumentList.Add("--port");
        info.ArgumentList.Add("0");
        info.ArgumentList.Add("--time");
        info.ArgumentList.Add("2036-01-01T06:00:00Z");
        Process server = Process.Start(info);
        PlayerRun run;
        try
        {
            int port = int.Parse(server.StandardOutput.ReadLine().Split(':')[2].TrimEnd('/'));
            run = PlayerRun.Play(PlayerRun.NewSaveFolder(), NetworkTests.MapTo(port), Tab, "screen", "wait 10", "screen", "quit");
        }
        finally
        {
            server.Kill();
            server.WaitForExit();
        }

        int before = (int)TimeSpan.Parse(Text(run.Outputs[1], Rank + "lblRefreshRewardTime")).TotalSeconds;
        int after = (int)TimeSpan.Parse(Text(run.Outputs[3], Rank + "lblRefreshRewardTime")).TotalSeconds;
        Assert.InRange(before, 7200 - 60, 7200);
        Assert.InRange(before - after, 8, 10);
    }
}
