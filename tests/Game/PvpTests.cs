/*
 * Drives a running game session through PVP matches and checks what its screen dump shows. Text
 * pulls one label's value by its path, Players, Slots and Rows turn up to four numbered slot or
 * row items into Player records, and WaitFor advances game time one second at a time until a check
 * on the screen holds. Match presses start and waits for the round, and FindAll taps the marks of
 * both pictures. Table reads shipped tab-separated data so the robot test can compare the score
 * rises it sees with each robot's configured timing. Each test opens its own Session on a fresh
 * save folder and disposes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// PVP from the main menu's PVP tab: matching, rounds against the robots, elimination, the match's
/// end and the cooldown. The robots are drawn at random, so the tests read the screen as they play.
/// </summary>
public class PvpTests
{
    /// <summary>
    /// Sent to the session as a command; the path constants below are prefixes that get joined with
    /// child names to address labels in the screen dump.
    /// </summary>
    internal const string Tab = "toggle UIRoot/UIMainView(Clone)/GroupToggle/togPVP on";
    internal const string Rank = "UIRoot/UIMainView(Clone)/PVPRoot/UIRankView(Clone)/GroupInfo/";
    internal const string Start = "click " + Rank + "btnStart";
    internal const string Battle = "UIRoot/UIBattleView(Clone)/";
    /// <summary>
    /// Players appends a slot number from 1 to 4 and a slash to this prefix.
    /// </summary>
    private const string Slot = Battle + "Top/GroupPlayer/UIPlayerItem";
    internal const string RoundEnd = "UIRoot/UIRoundEndView(Clone)/";
    private const string Row = RoundEnd + "GroupInfo/List/MatchEndPlayerItem";
    /// <summary>
    /// The player's own name as slots and rows show it; the tests tell the player from the robots
    /// by it.
    /// </summary>
    internal const string Self = "名侦探";
    /// <summary>Two pictures of 90 seconds (Level_Item).</summary>
    private const int RoundSeconds = 180;

    /// <summary>
    /// One parsed slot or row; Rank and Score come from int.Parse, so a label that is not a number
    /// throws.
    /// </summary>
    internal class Player
    {
        public string Name;
        public int Rank;
        public int Score;
    }

    /// <summary>
    /// Anchored with Multiline to one dump line that starts with the escaped path, then two spaces
    /// and Text; the greedy group takes everything from the first quote to the line's last quote.
    /// It returns null when no line matches, which callers treat as not shown.
    /// </summary>
    internal static string Text(string screen, string path)
    {
        Match m = Regex.Match(screen, "^" + Regex.Escape(path) + "  Text \"(.*)\"$", RegexOptions.Multiline);
        return m.Success ? m.Groups[1].Value : null;
    }

    /// <summary>The battle's player slots, or the round end's rows, that the screen shows.</summary>
    private static List<Player> Players(string screen, string item, string name, string rank, string score)
    {
        List<Player> players = new List<Player>();
        // Numbers that are missing are skipped rather than ending the loop, so gaps are allowed
        // and the list keeps slot order.
        for (int i = 1; i <= 4; i++)
        {
            string prefix = item + i + "/";
            // A slot counts as absent only when it has no name label; once the name is there, the
            // rank and score labels must exist too, or int.Parse of null throws.
            if (Text(screen, prefix + name) == null) continue;
            players.Add(new Player
            {
                Name = Text(screen, prefix + name),
                Rank = int.Parse(Text(screen, prefix + rank)),
                Score = int.Parse(Text(screen, prefix + score)),
            });
        }
        return players;
    }

    internal static List<Player> Slots(string screen)
    {
        return Players(screen, Slot, "lblPlayerName", "lblPlayerRank", "lblPlayerScore");
    }

    /// <summary>
    /// Round end rows keep the rank under a nested icon path, unlike the battle slots.
    /// </summary>
    private static List<Player> Rows(string screen)
    {
        return Players(screen, Row, "lblName", "PIcNum/LblNum", "lblAllScore");
    }

    /// <summary>Seconds of game time, one by one (the code's real-time waits finish within each), until the screen shows what is asked.</summary>
    internal static string WaitFor(PlayerRun.Session player, Func<string, bool> shown, int seconds = 40)
    {
        // Each pass sends one second of game time and reads the screen in the same Send, so the
        // check sees the state after that second. With the default of 40, a screen that first
        // appears after 40 waited seconds fails the test.
        for (int i = 0; i < seconds; i++)
        {
            string screen = player.Send("wait 1", "screen");
            if (shown(screen)) return screen;
        }
        throw new Xunit.Sdk.XunitException("not shown within " + seconds + " s");
    }

    /// <summary>Starts matching on the PVP tab and waits for the round's screen.</summary>
    internal static string Match(PlayerRun.Session player)
    {
        // No screen is read with the start press, so the first check comes after one waited
        // second.
        player.Send(Start);
        // Slot 1's name marks a round under way; ruling out the round end view keeps a results
        // screen that is still up from counting as the new round.
        return WaitFor(player, s => s.Contains(Slot + "1/lblPlayerName") && !s.Contains(RoundEnd));
    }

    /// <summary>Taps every mark of the round's pictures (the second shows when the first is done).</summary>
    private static string FindAll(PlayerRun.Session player, string screen)
    {
        // Two passes: the first taps the marks of the picture on screen, and the dump read in that
        // same Send shows the second picture, whose marks the next pass taps.
        for (int pass = 0; pass < 2; pass++)
        {
            // Distinct sends each mark path as one click even if the dump lists it more than once.
            List<string> taps = Regex.Matches(screen, @"LevelRoot/(LevelItem_\d+\(Clone\))/TopMask/Top/Mark\d/btnClick")
                .Select(m => "click " + Battle + m.Value).Distinct().ToList();
            // Ending the batch with screen makes this Send return the dump taken after the taps.
            taps.Add("screen");
            screen = player.Send(taps.ToArray());
        }
        return screen;
    }

    [Fact]
    public void WonMatch_KeepsTheTwoBestAfterRoundOne_AndAddsTheSummedRoundScores()
    {
        // Only a match of three or four takes the elimination round: match again until one is drawn.
        for (int attempt = 0; attempt < 12; attempt++)
        {
            // Each attempt gets a fresh save, so every attempt starts from the same rank.
            using (PlayerRun.Session player = new PlayerRun.Session(PlayerRun.NewSaveFolder()))
            {
                string tab = player.Send(Tab, "screen");
                int rankBefore = int.Parse(Text(tab, Rank + "SelfRank/lblSelfRank"));
                string round = Match(player);
                // With fewer than three players there is no elimination round; continue leaves the
                // using block, which disposes this session before the next attempt.
                if (Slots(round).Count < 3) continue;

                // Ranks follow the scores as they change.
                List<Player> found = Slots(FindAll(player, round));
                // Once every mark is found, the ranks must be exactly 1 to n with no ties or gaps,
                // any higher score must hold a lower rank number, and the player must rank first.
                Assert.Equal(Enumerable.Range(1, found.Count), found.Select(p => p.Rank).OrderBy(r => r));
                foreach (Player a in found)
                    foreach (Player b in found)
                        if (a.Score > b.Score) Assert.True(a.Rank < b.Rank, a.Name + " outscores " + b.Name);
                Assert.Equal(1, found.Single(p => p.Name == Self).Rank);

                // The round end view's timer label shows that the round is over.
                string end1 = WaitFor(player, s => s.Contains(RoundEnd + "lblTimer"));
                Assert.Equal("回合：1/2", Text(end1, RoundEnd + "lblRound"));
                List<Player> rows = Rows(end1);
                Assert.Equal(found.Count, rows.Count);
                Assert.Equal(1, rows.Single(p => p.Name == Self).Rank);
                // The player holds rank 1, so rank 2 is the one robot expected to go on with the
                // player.
                string second = rows.Single(p => p.Rank == 2).Name;

                // The two best go on; the rest are out.
                string round2 = WaitFor(player, s => s.Contains(Slot + "1/lblPlayerName") && !s.Contains(RoundEnd));
                // Names are compared sorted because the slots' order is not fixed.
                Assert.Equal(new[] { second, Self }.OrderBy(n => n), Slots(round2).Select(p => p.Name).OrderBy(n => n));

                FindAll(player, round2);
                string end2 = WaitFor(player, s => s.Contains(RoundEnd + "lblTimer"));
                Assert.Equal("回合：2/2", Text(end2, RoundEnd + "lblRound"));
                // Round one's score comes from the rows read at the first round end, before round
                // two.
                int score1 = rows.Single(p => p.Name == Self).Score;
                int score2 = Rows(end2).Single(p => p.Name == Self).Score;

                string won = WaitFor(player, s => s.Contains("UIRoot/UIMatchEndView(Clone)/lblAllScore"));
                Assert.Equal(score1.ToString(), Text(won, "UIRoot/UIMatchEndView(Clone)/GroupRound1/lblRound1Score"));
                Assert.Equal(score2.ToString(), Text(won, "UIRoot/UIMatchEndView(Clone)/GroupRound2/lblRound2Score"));
                Assert.Equal((score1 + score2).ToString(), Text(won, "UIRoot/UIMatchEndView(Clone)/lblAllScore"));
                Assert.Contains("UIRoot/UIMatchEndView(Clone)/btnContinue", won);

                player.Send("click UIRoot/UIMatchEndView(Clone)/btnClose");
                // Waits until the main menu is back and the battle view is gone; the tab is
                // toggled again to read the refreshed rank.
                WaitFor(player, s => s.Contains("UIRoot/UIMainView(Clone)/GroupToggle") && !s.Contains(Battle));
                string after = player.Send(Tab, "screen");
                Assert.Equal((score1 + score2).ToString(), Text(after, Rank + "SelfRank/lblSelfScore"));
                // A rank number gets smaller as the player climbs.
                Assert.True(int.Parse(Text(after, Rank + "SelfRank/lblSelfRank")) < rankBefore, "the rank goes up");
                Assert.Equal("开始匹配", Text(after, Rank + "btnStart/lblStartMatchingText"));
                return;
            }
        }
        // Reached only when all 12 attempts drew fewer than three players.
        Assert.Fail("no match of three or more was drawn");
    }

    [Fact]
    public void LostMatch_StartsA60SecondCooldown_AndAStartMeanwhileOpensTheCooldownView()
    {
        using (PlayerRun.Session player = new PlayerRun.Session(PlayerRun.NewSaveFolder()))
        {
            player.Send(Tab);
            Match(player);
            // No find: every robot outscores the player, who is out after this round.
            player.Send("wait " + (RoundSeconds - 15));
            // The earlier 165-second wait leaves the round's last 15 seconds and the move to the
            // end view to fall within this 60-second wait.
            string lost = WaitFor(player, s => s.Contains("UIRoot/UIMatchEndViewLose(Clone)/lblAllScore"), 60);
            // A lost match shows no continue button and no second round group, and its total
            // equals round one's score.
            Assert.DoesNotContain("btnContinue", lost);
            Assert.DoesNotContain("GroupRound2", lost);
            Assert.Equal(Text(lost, "UIRoot/UIMatchEndViewLose(Clone)/GroupRound1/lblRound1Score"), Text(lost, "UIRoot/UIMatchEndViewLose(Clone)/lblAllScore"));

            string back = player.Send("click UIRoot/UIMatchEndViewLose(Clone)/btnClose", "screen");
            Assert.DoesNotContain(Battle, back);
            // The start label shows the cooldown; 01:00 or 00:59 allows for the part of a second
            // that passed after the close.
            Assert.Matches("^(01:00|00:59)$", Text(back, Rank + "btnStart/lblStartMatchingText"));

            // Five seconds later a start opens the cooldown view rather than matching; the range
            // 00:53 to 00:55 allows for rounding and settling.
            string refused = player.Send("wait 5", Start, "screen");
            Assert.Matches("^00:5[3-5]$", Text(refused, "UIRoot/UIMatchingCDView(Clone)/lblPrompt"));
            Assert.DoesNotContain("GroupMatching", refused);

            // The output is split on the echoed screen command: index 1 is the dump after
            // confirming and waiting 58 seconds, past the 60-second cooldown, and index 2 is the
            // dump after pressing start again.
            string[] screens = player.Send("click UIRoot/UIMatchingCDView(Clone)/btnTrue", "wait 58", "screen", Start, "screen").Split("> screen");
            Assert.Equal("开始匹配", Text(screens[1], Rank + "btnStart/lblStartMatchingText"));
            Assert.DoesNotContain("UIMatchingCDView", screens[2]);
            // The matching duration label shows that matching began.
            Assert.Contains(Rank + "GroupMatching/lblMatchDuration", screens[2]);

            // A second match in the same start plays its first round once.
            WaitFor(player, s => s.Contains(Slot + "1/lblPlayerName") && !s.Contains(RoundEnd));
            player.Send("wait " + (RoundSeconds - 15));
            // Same timing as the first lost round: a 165-second wait, then up to 60 seconds for
            // the round end.
            string end = WaitFor(player, s => s.Contains(RoundEnd + "lblTimer"), 60);
            Assert.Equal("回合：1/2", Text(end, RoundEnd + "lblRound"));
        }
    }

    /// <summary>
    /// Presses start until the tip shows. A tip stays 0.75 s, and a press may settle for up to a
    /// second of game time while the PVP tab's time request is out, so a press may go unseen.
    /// </summary>
    private static string StartShowsTip(PlayerRun.Session player, string tip)
    {
        // At most three presses; the tip has to show on the dump read right after a press.
        for (int press = 0; press < 3; press++)
        {
            string screen = player.Send(Start, "screen");
            // Matches the tip as the whole quoted value on the tip label's line.
            if (screen.Contains("PopupBoxTipUI(Clone)/lblText  Text \"" + tip + "\"")) return screen;
        }
        throw new Xunit.Sdk.XunitException("no tip " + tip);
    }

    [Fact]
    public void Start_WhileMatching_OrOnceMatched_OnlyShowsATip()
    {
        using (PlayerRun.Session player = new PlayerRun.Session(PlayerRun.NewSaveFolder()))
        {
            // The first start begins matching, so the press inside StartShowsTip should only raise
            // the tip.
            player.Send(Tab, Start);
            string matching = StartShowsTip(player, "当前正在匹配中···");
            Assert.Contains(Rank + "GroupMatching/lblMatchDuration", matching);

            // The matching result view shows once opponents are found; a start from then on gives
            // the other tip.
            WaitFor(player, s => s.Contains("UIRoot/UIMatchingResultView(Clone)/lblTime"));
            StartShowsTip(player, "当前正在游戏中···");
        }
    }

    /// <summary>Rows of a shipped table (ExcelData/name.bytes), by column name.</summary>
    private static List<Dictionary<string, string>> Table(string name)
    {
        // Path under the test output folder; the first line is the header, and blank lines are
        // dropped.
        string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Assets/ResourcesTemp/Pack/ExcelData", name + ".bytes"));
        string[] head = lines[0].Split('\t');
        // Zip pairs headers and values by position and stops at the shorter, so a short row has no
        // keys for its trailing columns; a repeated header would make ToDictionary throw.
        return lines.Skip(1).Where(l => l.Length > 0)
            .Select(l => head.Zip(l.Split('\t'), (h, v) => new { h, v }).ToDictionary(x => x.h, x => x.v)).ToList();
    }

    [Fact]
    public void Robots_FindOncePerSlotMarkedOne_OfTenEqualSlotsOfTheRound()
    {
        // Keyed by ID and by name, so a repeated ID or name in a table throws here.
        var behaviours = Table("RobotBehaver_Item").ToDictionary(r => r["ID"]);
        var robots = Table("Robot_Item").ToDictionary(r => r["Name_China"]);
        using (PlayerRun.Session player = new PlayerRun.Session(PlayerRun.NewSaveFolder()))
        {
            player.Send(Tab);
            string screen = Match(player);
            // Each robot's finding row (behaviour type 1); the first picture holds three differences.
            var rows = Slots(screen).Where(p => p.Name != Self).ToDictionary(p => p.Name,
                p => robots[p.Name]["Behaver"].Split(',').Select(id => behaviours[id]).Single(b => b["BehaverType"] == "1")["Behavior"].Split(',').Select(int.Parse).ToList());
            var finds = rows.Keys.ToDictionary(n => n, n => new List<int>());
            var scores = rows.Keys.ToDictionary(n => n, n => 0);
            int elapsed;
            while (true)
            {
                // The battle timer reads mm:ss left; 02:35 left gives 180 - 155 = 25 seconds
                // elapsed.
                string[] left = Text(screen, Battle + "Top/GroupInfo/lblBattleTime").Split(':');
                elapsed = RoundSeconds - (int.Parse(left[0]) * 60 + int.Parse(left[1]));
                foreach (Player p in Slots(screen).Where(p => p.Name != Self))
                {
                    // A score higher than the last reading counts as one find at the current
                    // second, so several finds within one second count once.
                    if (p.Score > scores[p.Name]) finds[p.Name].Add(elapsed);
                    scores[p.Name] = p.Score;
                }
                // Sampling stops at 150 seconds elapsed, before the round ends.
                if (elapsed >= RoundSeconds - 30) break;
                screen = player.Send("wait 1", "screen");
            }

            // 18 seconds per tenth: slot i runs from i*18 to (i+1)*18.
            int slot = RoundSeconds / 10;
            foreach (var robot in rows)
            {
                List<int> marked = Enumerable.Range(0, 10).Where(i => robot.Value[i] == 1).ToList();
                // A marked slot that ended at least two seconds before the last reading must
                // already have its find, and one begun by a second after it may have one, both
                // capped at the three differences. With slots 0, 3 and 7 marked and 150 elapsed,
                // ends 18, 72 and 144 are at most 148, so exactly three finds are expected.
                int done = marked.Count(i => (i + 1) * slot <= elapsed - 2);
                int begun = marked.Count(i => i * slot <= elapsed + 1);
                List<int> times = finds[robot.Key];
                Assert.InRange(times.Count, Math.Min(3, done), Math.Min(3, begun));
                for (int j = 0; j < times.Count; j++)
                {
                    // The j-th find must fall in the j-th marked slot, with one second of slack
                    // before and two after for the one-second sampling; slot 3 allows 53 to 74.
                    Assert.InRange(times[j], marked[j] * slot - 1, (marked[j] + 1) * slot + 2);
                }
            }
        }
    }
}
