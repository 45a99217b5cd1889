/*
 * Drives a story level through the player by queuing commands on the inherited list and marking
 * each moment to inspect with Screen. Play then runs the whole list in one player process, and
 * every assert runs after the game has exited. The index Screen returns picks that moment's
 * printed screen from run.Outputs. Clock turns the round timer label into seconds; the asserts on
 * it use ranges because real playing time slips between commands. Each test starts from a fresh
 * save unless it passes an edited one into Play.
 */
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Inside a story level: the hint, misses and their penalty, running out of time, the pause menu, restart.</summary>
public class LevelTests : StoryCommands
{
    /// <summary>
    /// Path prefixes as the screen dump names the views; each ends in a slash so child names can be
    /// appended.
    /// </summary>
    private const string Battle = "UIRoot/UIBattleView(Clone)/";
    /// <summary>
    /// The picture of the level Chapter1 opens; the hint and miss asserts read marks under its
    /// TopMask and BottomMask.
    /// </summary>
    private const string Picture = Battle + "LevelRoot/LevelItem_1001(Clone)/";
    private const string Revive = "UIRoot/UIResurrectionView(Clone)/";
    private const string Setting = "UIRoot/UISettingView(Clone)/";

    /// <summary>The round clock on a screen, in seconds.</summary>
    private static int Clock(string screen)
    {
        // The label reads minutes and seconds, so "01:30" becomes 1 * 60 + 30 = 90. An empty
        // label, as seen before a special clue prompt closes, fails the assert instead of giving
        // zero.
        Match time = Regex.Match(screen, "GroupInfo/lblBattleTime  Text \"(\\d+):(\\d+)\"");
        Assert.True(time.Success, "no round clock on the screen");
        return int.Parse(time.Groups[1].Value) * 60 + int.Parse(time.Groups[2].Value);
    }

    /// <summary>
    /// Taps the top half's picture node itself rather than a mark's btnClick; the miss test reads
    /// each such tap as one miss.
    /// </summary>
    private void Miss()
    {
        commands.Add("tap " + Picture + "TopMask/Top");
    }

    /// <summary>The round's 90 seconds run out, then the resurrection view's quit is confirmed.</summary>
    private void TimeOutAndQuit()
    {
        // Waits out the whole 90-second round so the resurrection view opens, quits from it and
        // confirms on the tip's yes button; the one-second waits give each view time to change
        // before the next step.
        commands.Add("wait 90");
        commands.Add("click " + Revive + "btnQuit");
        commands.Add("wait 1");
        commands.Add("click " + Revive + "GroupTips/btnYes");
        commands.Add("wait 1");
    }

    private PlayerRun Play(string save = null)
    {
        // The quit that ends the list lets the player exit so PlayerRun.Play can read all its
        // output; a null save means a fresh save folder.
        commands.Add("quit");
        return PlayerRun.Play(save ?? PlayerRun.NewSaveFolder(), commands.ToArray());
    }

    [Fact]
    public void Hint_CostsOne_MarksAnUnfoundPair_AndCostsNothingWhileShown()
    {
        Start(Chapter1);
        commands.Add("click " + Battle + "btnProp");
        commands.Add("wait 2");
        int tipped = Screen();
        // A second press while the first hint still shows must leave the stock unchanged.
        commands.Add("click " + Battle + "btnProp");
        commands.Add("wait 2");
        int again = Screen();
        // Finds the hinted pair (top mark 1) so the third press has to pick another pair.
        commands.Add(Mark(1001, "Top", 1));
        commands.Add("click " + Battle + "btnProp");
        commands.Add("wait 2");
        int next = Screen();

        PlayerRun run = Play();

        // The first hint takes the stock to 2 and marks pair 1 on both halves of the picture, and
        // no pair 2.
        Assert.Contains(Battle + "btnProp/lblPropNum  Text \"2\"", run.Outputs[tipped]);
        Assert.Contains(Picture + "TopMask/Top/Mark1/picTip", run.Outputs[tipped]);
        Assert.Contains(Picture + "BottomMask/Bottom/Mark1/picTip", run.Outputs[tipped]);
        Assert.DoesNotContain("Mark2/picTip", run.Outputs[tipped]);
        Assert.Contains(Battle + "btnProp/lblPropNum  Text \"2\"", run.Outputs[again]);
        // Once the hinted pair is found, the next hint goes to a pair still unfound.
        Assert.Contains(Battle + "btnProp/lblPropNum  Text \"1\"", run.Outputs[next]);
        Assert.Contains(Picture + "BottomMask/Bottom/Mark2/picTip", run.Outputs[next]);
    }

    [Fact]
    public void Hint_WithNoneInStock_IsBoughtForCoins_ThenUsed()
    {
        // Sets the saved package count under key "3" to 0, leaving no hint in stock, so the first
        // press opens the purchase popup.
        string save = EditedSave("PlayerInfoDataJson", info => info["dicPlayerPackge"]["3"] = 0);
        Start(Chapter1);
        commands.Add("click " + Battle + "btnProp");
        int offer = Screen();
        // Confirming buys one hint and uses it at once, so the stock label reads 0 again while
        // pair 1 is tipped.
        commands.Add("click UIRoot/PopupBoxRoot(Clone)/PopupBoxYesOrNoUI(Clone)/btnYes");
        commands.Add("wait 2");
        int tipped = Screen();
        // Leaves through the pause menu's back button to reach the main menu, where gold shows
        // 1000 - 100 = 900; 1000 is what the loss test sees with nothing spent.
        commands.Add("click " + Battle + "Top/btnSetting");
        commands.Add("click " + Setting + "btnBack");
        commands.Add("wait 2");
        int home = Screen();

        PlayerRun run = Play(save);

        Assert.Contains("PopupBoxYesOrNoUI(Clone)/lblInfo  Text \"是否花费100金币购买提示\"", run.Outputs[offer]);
        Assert.Contains(Battle + "btnProp/lblPropNum  Text \"0\"", run.Outputs[tipped]);
        Assert.Contains(Picture + "TopMask/Top/Mark1/picTip", run.Outputs[tipped]);
        Assert.Contains(Main + "lblGold  Text \"900\"", run.Outputs[home]);
    }

    [Fact]
    public void ThreeQuickMisses_Cost30Seconds_AndSlowOnesDrainAway()
    {
        Start(Chapter1);
        int before = Screen();
        // Three misses 4 seconds apart; at this pace the meter drains between taps and no
        // 30-second penalty falls.
        for (int i = 0; i < 3; i++)
        {
            Miss();
            commands.Add("wait 4");
        }
        int slow = Screen();
        // Ten more seconds let the meter drain before the quick burst.
        commands.Add("wait 10");
        int drained = Screen();
        // Each tap waits out the picture's 0.3 s tap cooldown, no more, so the meter has little time to drain.
        Miss();
        commands.Add("wait 0.35");
        Miss();
        commands.Add("wait 0.35");
        Miss();
        int quick = Screen();

        PlayerRun run = Play();

        // The three 4-second waits take 12 seconds off the clock; the top of 20 leaves room for
        // slack but not for a 30-second penalty.
        Assert.InRange(Clock(run.Outputs[before]) - Clock(run.Outputs[slow]), 12, 20);
        // Each miss mark hides itself, and a later miss takes a hidden one again.
        Assert.DoesNotContain("UIClickErrorItem", run.Outputs[slow]);
        Assert.Contains("UIRoot/UIClickErrorItem(Clone)", run.Outputs[quick]);
        Assert.DoesNotContain("UIRoot/UIClickErrorItem(Clone)#3", run.Outputs[quick]);
        Assert.DoesNotContain("UIPenaltyItem", run.Outputs[slow]);
        // The quick burst takes about 0.7 seconds plus the 30-second penalty, so the clock drops
        // 30 to 35 seconds from drained to quick.
        Assert.InRange(Clock(run.Outputs[drained]) - Clock(run.Outputs[quick]), 30, 35);
    }

    [Fact]
    public void TimeOut_ThenAClockFromTheAd_AddsItsSeconds_AndTheRoundGoesOn()
    {
        Start(Chapter1);
        // The full round runs out, leaving the clock at 0 and the resurrection view open.
        commands.Add("wait 90");
        int timeOut = Screen();
        // Buying first puts one clock in stock and switches the prompt to its use text; using it
        // then closes the view.
        commands.Add("click " + Revive + "GroupInfo/btnBuy");
        int bought = Screen();
        commands.Add("click " + Revive + "GroupInfo/btnUse");
        int used = Screen();
        commands.Add("wait 3");
        int running = Screen();

        PlayerRun run = Play();

        Assert.Equal(0, Clock(run.Outputs[timeOut]));
        Assert.Contains(Revive + "GroupInfo/lblPrompt  Text \"购买一个时钟\"", run.Outputs[timeOut]);
        Assert.Contains(Revive + "GroupInfo/lblPrompt  Text \"使用一个时钟\"", run.Outputs[bought]);
        Assert.Contains(Revive + "GroupInfo/lblNum  Text \"库存：1\"", run.Outputs[bought]);
        Assert.DoesNotContain("UIResurrectionView", run.Outputs[used]);
        // A used clock sets the timer back to about 30 seconds; three more seconds of play bring
        // it to 24 to 27.
        Assert.InRange(Clock(run.Outputs[used]), 28, 30);
        Assert.InRange(Clock(run.Outputs[running]), 24, 27);
    }

    [Fact]
    public void TimeOut_ThenQuit_IsALoss_WithNoReward_AndTheGameStaysUndone()
    {
        Start(Chapter1);
        // One pair is found before time runs out, so the end screen counts 1 of 3.
        commands.Add(Mark(1001, "Top", 1));
        TimeOutAndQuit();
        int end = Screen();
        commands.Add("click " + LevelEnd + "GroupLose/btnBack");
        commands.Add("wait 2");
        int home = Screen();

        PlayerRun run = Play();

        Assert.Contains(LevelEnd + "lblResult  Text \"失败！\"", run.Outputs[end]);
        Assert.Contains(LevelEnd + "GroupFind/lblFindCount  Text \"1/3\"", run.Outputs[end]);
        Assert.Contains(LevelEnd + "GroupLose/btnRestart", run.Outputs[end]);
        Assert.DoesNotContain(LevelEnd + "GroupReward/", run.Outputs[end]);
        // A loss pays nothing: back home the gold stays at 1000, the chapter's progress stays 0/2
        // and it shows no complete mark.
        Assert.DoesNotContain("UIBattleView", run.Outputs[home]);
        Assert.Contains(Main + "lblGold  Text \"1000\"", run.Outputs[home]);
        Assert.Contains(Chapter1 + "/GroupFind/lblStoryProgress  Text \"0/2\"", run.Outputs[home]);
        Assert.DoesNotContain(Chapter1 + "/picComplate", run.Outputs[home]);
    }

    [Fact]
    public void PauseMenu_StopsTheClock_ContinueResumesIt_AndBackLeavesTheRound()
    {
        Start(Chapter1);
        commands.Add("click " + Battle + "Top/btnSetting");
        int paused = Screen();
        // Five seconds inside the pause menu must not change the clock.
        commands.Add("wait 5");
        int stillPaused = Screen();
        commands.Add("click " + Setting + "btnContinue");
        commands.Add("wait 3");
        int resumed = Screen();
        commands.Add("click " + Battle + "Top/btnSetting");
        commands.Add("click " + Setting + "btnBack");
        commands.Add("wait 2");
        int home = Screen();

        PlayerRun run = Play();

        Assert.Contains(Setting + "btnContinue", run.Outputs[paused]);
        Assert.Equal(Clock(run.Outputs[paused]), Clock(run.Outputs[stillPaused]));
        Assert.DoesNotContain("UISettingView", run.Outputs[resumed]);
        // After continue, three seconds run; the upper bound allows for the clicks' own time.
        Assert.InRange(Clock(run.Outputs[stillPaused]) - Clock(run.Outputs[resumed]), 3, 6);
        Assert.DoesNotContain("UIBattleView", run.Outputs[home]);
        Assert.DoesNotContain("UILevelEndView", run.Outputs[home]);
        Assert.Contains(Chapter1 + "/GroupFind/lblStoryProgress  Text \"0/2\"", run.Outputs[home]);
    }

    [Fact]
    public void Restart_AfterALoss_ReplaysTheLevel_WithNoHintLeftShowing()
    {
        Start(Chapter1);
        // A hint used before the loss, so the replay can show that no tip carries over.
        commands.Add("click " + Battle + "btnProp");
        commands.Add("wait 2");
        TimeOutAndQuit();
        commands.Add("click " + LevelEnd + "GroupLose/btnRestart");
        commands.Add("wait 2");
        int again = Screen();
        commands.Add("click " + Battle + "btnProp");
        commands.Add("wait 2");
        int hinted = Screen();
        FindAll(1001);
        int won = Screen();
        // The main menu stays open under the replay; the chapter's end still refreshes it.
        Leave("btnNext");
        // Skips the scene shown between the chapter's levels so level 1002 can be played.
        commands.Add("click " + Opera + "btnSkip");
        commands.Add("wait 2");
        FindAll(1002);
        Leave("btnNext");
        commands.Add("click UIRoot/UIStoryEndView(Clone)/btnOk");
        int home = Screen();

        PlayerRun run = Play();

        Assert.DoesNotContain("UILevelEndView", run.Outputs[again]);
        Assert.DoesNotContain("UIResurrectionView", run.Outputs[again]);
        Assert.Contains(Picture + "TopMask/Top/Mark1/btnClick", run.Outputs[again]);
        // The replay starts a fresh 90-second round; the 2-second wait and slack leave 84 to 89.
        Assert.InRange(Clock(run.Outputs[again]), 84, 89);
        // The replay costs its stamina again.
        Assert.Contains(Main + "lblPower  Text \"3\"", run.Outputs[again]);
        Assert.DoesNotContain("picTip", run.Outputs[again]);
        Assert.Contains(Picture + "TopMask/Top/Mark1/picTip", run.Outputs[hinted]);
        // The hint before the loss left 2 in stock, as in the hint test; this one leaves 1, so
        // hint stock carries across the restart.
        Assert.Contains(Battle + "btnProp/lblPropNum  Text \"1\"", run.Outputs[hinted]);
        Assert.Contains(LevelEnd + "lblResult  Text \"成功！\"", run.Outputs[won]);
        Assert.Contains(LevelEnd + "GroupFind/lblFindCount  Text \"3/3\"", run.Outputs[won]);
        // Winning both levels completes the chapter, and Chapter2 no longer shows its mask.
        Assert.Contains(Chapter1 + "/GroupFind/lblStoryProgress  Text \"2/2\"", run.Outputs[home]);
        Assert.DoesNotContain(Chapter2 + "/picMask", run.Outputs[home]);
    }

    [Fact]
    public void SpecialClues_ArePromptedFirst_AndTheClockStartsWithTheLevel()
    {
        string save = EditedSave("StoryController", story =>
        {
            // Writes the story map and marks story 1 complete so Chapter2 can be opened from this
            // save.
            story["dicStory"] = JsonNode.Parse("{\"1\": [1, 2], \"2\": [3]}");
            story["listComplateStory"] = JsonNode.Parse("[1]");
        });
        Start(Chapter2);
        int prompt = Screen();
        commands.Add("click UIRoot/UISpecialCluesPromptView(Clone)/btnStart");
        commands.Add("wait 2");
        int started = Screen();

        PlayerRun run = Play(save);

        Assert.Contains("UISpecialCluesPromptView(Clone)/lblDes  Text \"这张图里藏着1个特殊线索，找到它们吧！\"", run.Outputs[prompt]);
        Assert.Contains("UISpecialCluesPromptView(Clone)/GroupClue/picClueIcon(Clone)  Image clue_letter", run.Outputs[prompt]);
        // Before the prompt is closed the timer label is empty, which Clock would reject, so the
        // raw text is checked here.
        Assert.Contains("GroupInfo/lblBattleTime  Text \"\"", run.Outputs[prompt]);
        Assert.DoesNotContain("UISpecialCluesPromptView", run.Outputs[started]);
        Assert.Contains("LevelItem_1004(Clone)/TopMask/Top/Mark1/btnClick", run.Outputs[started]);
        // The clock starts only with the level: after start and a 2-second wait it reads 84 to 89.
        Assert.InRange(Clock(run.Outputs[started]), 84, 89);
    }
}
