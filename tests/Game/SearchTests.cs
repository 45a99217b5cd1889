/*
 * Plays search rounds through a game session and checks the screen dump. Targets turns the bottom
 * bar's shadow images or names into group numbers 1 to 8, and Shown maps each visible element's
 * group to its path, so Win can click the asked-for elements until seven are found. Start begins a
 * round with the search command and waits three seconds before reading the screen. The tests
 * follow two wins with their rewards and rising difficulty, then wrong taps and the time penalty
 * they bring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The search mode, started by the player's "search" command; targets are random, so play reads the screen.</summary>
public class SearchTests
{
    private const string Battle = "UIRoot/UIBattleView(Clone)/";
    private const string End = "UIRoot/UISearchLevelEndView(Clone)/";

    // SearchElement_Item rows 1 to 8: the bottom bar shows the shadow image or the name.
    private static readonly string[] Shadows = { "watch", "magnifier", "key", "candle", "hat", "letter", "pipe", "umbrella" };
    /// <summary>
    /// Same order as Shadows, so in both arrays the index plus one is the group number.
    /// </summary>
    private static readonly string[] Names = { "怀表", "放大镜", "钥匙", "烛台", "礼帽", "信封", "烟斗", "雨伞" };

    /// <summary>The groups the bottom bar asks for, in slot order.</summary>
    private static List<int> Targets(string screen)
    {
        // Image targets are added first, then text targets, so the list is in slot order only
        // within each kind; a name missing from the arrays gives group 0.
        List<int> groups = new List<int>();
        foreach (Match m in Regex.Matches(screen, "UIBottomSearchItem\\d/picIcon  Image shadow_(\\w+)"))
            groups.Add(Array.IndexOf(Shadows, m.Groups[1].Value) + 1);
        foreach (Match m in Regex.Matches(screen, "UIBottomSearchText\\d/lblName  Text \"(.+)\""))
            groups.Add(Array.IndexOf(Names, m.Groups[1].Value) + 1);
        return groups;
    }

    /// <summary>The shown elements: group to path.</summary>
    private static Dictionary<int, string> Shown(string screen)
    {
        // The group is the digit after Element; ToDictionary throws if two shown elements share a
        // group, so this relies on one shown element per group.
        return Regex.Matches(screen, "(\\S+/Drag/Element(\\d)_\\d)/btnClick")
            .ToDictionary(m => int.Parse(m.Groups[2].Value), m => m.Groups[1].Value);
    }

    private static string Start(PlayerRun.Session game)
    {
        // The three-second wait lets the round appear before the dump is read.
        game.Send("search 1");
        game.Send("wait 3");
        return game.Send("screen");
    }

    /// <summary>Finds every target, the last two together; before the last, the round has not ended.</summary>
    private static string Win(PlayerRun.Session game, string screen)
    {
        // Six passes find seven targets: five single clicks, then a last pass that clicks every
        // remaining target and moves the counter by two. Before each pass the counter must read
        // found/7 and no end view may show.
        for (int found = 0; found < 6; found++)
        {
            Assert.Contains(Battle + "Top/GroupSearch/lblFoundText  Text \"" + found + "/7\"", screen);
            Assert.DoesNotContain("UISearchLevelEndView", screen);
            List<int> targets = found < 5 ? Targets(screen).Take(1).ToList() : Targets(screen);
            // Click paths come from the current dump, so a target that is not shown makes the
            // lookup throw.
            game.Send(targets.Select(t => "click " + Shown(screen)[t] + "/btnClick").ToArray());
            game.Send("wait 3");
            screen = game.Send("screen");
        }
        return screen;
    }

    [Fact]
    public void Search_WonTwice_GivesExperienceAndRewards_AndTheDifficultyRises()
    {
        using (PlayerRun.Session game = new PlayerRun.Session(PlayerRun.NewSaveFolder()))
        {
            string first = Win(game, Start(game));
            Assert.Contains(End + "lblDes  Text \"成功！\"", first);
            Assert.Contains(End + "lblDifficult  Text \"简单\"", first);
            Assert.Contains(End + "lblSlider  Text \"50%\"", first);
            Assert.Contains(End + "GroupReward/RewardItem1/lblName  Text \"金币\"", first);
            Assert.Contains(End + "GroupReward/RewardItem1/image/lblNum  Text \"100\"", first);
            Assert.Contains(End + "GroupReward/RewardItem2/lblName  Text \"提示\"", first);
            Assert.Contains(Battle + "btnProp/lblPropNum  Text \"4\"", first);

            // Restart plays the chapter again; the second 50 reaches LevelUpExp 100.
            game.Send("click " + End + "btnRestart");
            game.Send("wait 3");
            string second = Win(game, game.Send("screen"));
            Assert.Contains(End + "lblDifficult  Text \"普通\"", second);
            Assert.Contains(End + "lblSlider  Text \"0%\"", second);

            game.Send("click " + End + "btnBack");
            string home = game.Send("screen");
            Assert.Contains("UIRoot/UIMainView(Clone)/GroupTop/lblGold  Text \"1200\"", home);
            Assert.Contains("UIRoot/UIMainView(Clone)/GroupTop/lblPower  Text \"3\"", home);
            Assert.DoesNotContain("UIBattleView", home);

            // The next round is the 90-second difficulty.
            Assert.Matches("lblSearchTIme  Text \"01:2\\d\"", Start(game));
        }
    }

    [Fact]
    public void Level_ShowsElementTotalOnePerGroup_AndAWrongTapIsAMissThatFeedsThePenalty()
    {
        using (PlayerRun.Session game = new PlayerRun.Session(PlayerRun.NewSaveFolder()))
        {
            string screen = Start(game);
            // ElementTotal 8 over 8 groups; the grades' ranges (5-6 easy, 4-5 normal) always sum past it.
            Dictionary<int, string> shown = Shown(screen);
            Assert.Equal(8, shown.Count);
            Assert.InRange(shown.Values.Count(path => path.EndsWith("_1")), 5, 6);
            Assert.Contains(Battle + "Top/GroupSearch/lblSearchTIme  Text \"01:5", screen);

            // Any shown element whose group is not asked for; clicking it plays the error sound,
            // leaves it shown and keeps the counter at 0/7, with no penalty yet.
            string other = shown.First(e => !Targets(screen).Contains(e.Key)).Value;
            Assert.Contains("[Sound] FindError", game.Send("click " + other + "/btnClick"));
            screen = game.Send("screen");
            Assert.Contains(other + "/btnClick", screen);
            Assert.Contains(Battle + "Top/GroupSearch/lblFoundText  Text \"0/7\"", screen);
            Assert.DoesNotContain("-30秒", screen);

            // Two taps on the picture itself: the third miss costs 30 seconds.
            string picture = Regex.Match(screen, "(\\S+/GroupMask/Drag)  ").Groups[1].Value;
            // Two more misses on the picture, half a second apart; the third miss shows the -30
            // penalty and cuts the timer from 01:5x to 01:2x.
            game.Send("tap " + picture);
            game.Send("wait 0.5");
            game.Send("tap " + picture);
            screen = game.Send("screen");
            Assert.Contains("UIRoot/UIPenaltyItem(Clone)/lblPenalty  Text \"-30秒\"", screen);
            Assert.Contains(Battle + "Top/GroupSearch/lblSearchTIme  Text \"01:2", screen);
        }
    }
}
