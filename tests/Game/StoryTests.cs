/*
 * Each test fills the inherited commands list with the StoryCommands helpers and keeps the index
 * that Screen() returns for each dump it checks. It then plays the whole list once on a fresh save
 * folder. xUnit builds a new instance for each test, so the list starts empty every time. Levels
 * 1001 and 1002 are chapter 1's two games; Start and Leave wrap a game and skip its dialogues.
 */
using Xunit;

/// <summary>The story: a chapter's dialogue, its levels, the level end and the chapter's end, played through the player.</summary>
public class StoryTests : StoryCommands
{
    [Fact]
    public void Chapter1_PlayedToItsEnd_RewardsOnce_AndOpensChapter2()
    {
        commands.Add("click " + Chapter1 + "/GroupFind/btnStart");
        // Taken right after the tap and before the wait, so the chapter loading view is still up.
        int loading = Screen();
        commands.Add("wait 3");
        // Next shows the typing line whole, then moves on to the next line.
        for (int i = 0; i < 3; i++) commands.Add("click " + Opera + "btnNext");
        int dialogue = Screen();
        commands.Add("click " + Opera + "btnSkip");
        commands.Add("wait 2");
        int battle = Screen();
        FindAll(1001);
        int levelEnd = Screen();
        Leave("btnNext");
        // Leave skips only the dialogue after a game, so the second game's opening dialogue needs
        // its own skip.
        commands.Add("click " + Opera + "btnSkip");
        commands.Add("wait 2");
        FindAll(1002);
        Leave("btnNext");
        // After the second game, the chapter end view appears instead of the home screen.
        int storyEnd = Screen();
        commands.Add("click UIRoot/UIStoryEndView(Clone)/btnOk");
        int home = Screen();
        // A chapter done asks first: no closes, yes starts it again; a replayed game gives nothing.
        commands.Add("click " + Chapter1 + "/GroupFind/btnStart");
        int ask = Screen();
        commands.Add("click UIRoot/UIChapterTrueView(Clone)/btnNo");
        int asked = Screen();
        // Yes leads into the game without a captured loading screen; the same wait and skip as
        // Start follow.
        commands.Add("click " + Chapter1 + "/GroupFind/btnStart");
        commands.Add("click UIRoot/UIChapterTrueView(Clone)/btnYes");
        commands.Add("wait 3");
        commands.Add("click " + Opera + "btnSkip");
        commands.Add("wait 2");
        FindAll(1001);
        int replayEnd = Screen();
        Leave("btnHome");
        int replayHome = Screen();
        commands.Add("quit");

        PlayerRun run = PlayerRun.Play(PlayerRun.NewSaveFolder(), commands.ToArray());

        Assert.Contains("UIOpearLoadingView(Clone)/lblChapterName  Text \"雾中古宅\"", run.Outputs[loading]);
        Assert.Contains("UIOpearLoadingView(Clone)/lblChapterGameName  Text \"第1节\"", run.Outputs[loading]);
        Assert.Contains(Opera + "picTalk/lblName  Text \"管家\"", run.Outputs[dialogue]);
        Assert.Contains(Opera + "picTalk/lblTalk  Text \"名侦探，您终于来了！主人的书房被人翻得乱七八糟。\"", run.Outputs[dialogue]);
        // Only the prefix is checked, so any time from 01:20 to 01:29 passes.
        Assert.Contains("GroupInfo/lblBattleTime  Text \"01:2", run.Outputs[battle]);
        Assert.Contains("GroupChapter/lblChapterName  Text \"雾中古宅\"", run.Outputs[battle]);
        Assert.Contains(LevelEnd + "lblResult  Text \"成功！\"", run.Outputs[levelEnd]);
        Assert.Contains(LevelEnd + "GroupFind/lblFindCount  Text \"3/3\"", run.Outputs[levelEnd]);
        Assert.Contains(LevelEnd + "GroupReward/UIItemShopGiftReward(Clone)/lblNum  Text \"X100\"", run.Outputs[levelEnd]);
        Assert.Contains("UIRoot/UIStoryEndView(Clone)/lblRewardState  Text \"章节完成奖励\"", run.Outputs[storyEnd]);
        Assert.Contains("UIRoot/UIStoryEndView(Clone)/lblUnlock  Text \"解锁新章节：消失的怀表\"", run.Outputs[storyEnd]);

        // 1000 gold, two games of 100 and the chapter's 300; two games of one stamina each.
        Assert.Contains(Main + "lblGold  Text \"1500\"", run.Outputs[home]);
        Assert.Contains(Main + "lblPower  Text \"3\"", run.Outputs[home]);
        Assert.Contains(Chapter1 + "/picComplate", run.Outputs[home]);
        Assert.Contains(Chapter1 + "/GroupFind/lblStoryProgress  Text \"2/2\"", run.Outputs[home]);
        Assert.Contains(Chapter2 + "/GroupFind/btnStart  Button", run.Outputs[home]);
        Assert.DoesNotContain(Chapter2 + "/picMask", run.Outputs[home]);

        Assert.Contains("UIRoot/UIChapterTrueView(Clone)/btnYes", run.Outputs[ask]);
        Assert.DoesNotContain("UIChapterTrueView", run.Outputs[asked]);
        Assert.Contains(LevelEnd + "lblRewardGot", run.Outputs[replayEnd]);
        Assert.DoesNotContain(LevelEnd + "GroupReward/", run.Outputs[replayEnd]);
        // The replay costs one stamina (3 to 2) but pays no gold, and the progress shows 1/2
        // again.
        Assert.Contains(Main + "lblGold  Text \"1500\"", run.Outputs[replayHome]);
        Assert.Contains(Main + "lblPower  Text \"2\"", run.Outputs[replayHome]);
        Assert.Contains(Chapter1 + "/GroupFind/lblStoryProgress  Text \"1/2\"", run.Outputs[replayHome]);
    }

    [Fact]
    public void AutoPlay_ANextTapDuringItsWait_TypesTheNextLineWhole_AndAutoPlayGoesOn()
    {
        commands.Add("click " + Chapter1 + "/GroupFind/btnStart");
        commands.Add("wait 3");
        commands.Add("click " + Opera + "btnNext");
        // Auto on: line 2 types in 2.4 s, then auto waits a second; next is tapped in that wait.
        commands.Add("toggle " + Opera + "togAuto on");
        commands.Add("wait 3");
        commands.Add("click " + Opera + "btnNext");
        commands.Add("wait 0.6");
        // At 0.6 s into the tapped line, its opening is on screen but its end is not, so it is
        // still typing.
        int typing = Screen();
        commands.Add("wait 6");
        // Six more seconds with auto on close the dialogue and bring up level 1001's marks.
        int level = Screen();
        commands.Add("quit");

        PlayerRun run = PlayerRun.Play(PlayerRun.NewSaveFolder(), commands.ToArray());

        Assert.Contains(Opera + "picTalk/lblTalk  Text \"别急，我们先看", run.Outputs[typing]);
        Assert.DoesNotContain("什么不同。\"", run.Outputs[typing]);
        Assert.DoesNotContain("UIOperaView", run.Outputs[level]);
        Assert.Contains("LevelItem_1001(Clone)/TopMask/Top/Mark1/btnClick", run.Outputs[level]);
    }

    [Fact]
    public void Level_CountsOneFindPerGroup_AndEndsOnlyWhenEveryGroupIsFound()
    {
        Start(Chapter1);
        // Top 1 and Bottom 1 belong to the same group, so these three taps find groups 1 and 2
        // only.
        commands.Add(Mark(1001, "Top", 1));
        commands.Add(Mark(1001, "Bottom", 1));
        commands.Add(Mark(1001, "Bottom", 2));
        commands.Add("wait 2");
        int twoOfThree = Screen();
        commands.Add(Mark(1001, "Top", 3));
        commands.Add("wait 2");
        int all = Screen();
        commands.Add("quit");

        PlayerRun run = PlayerRun.Play(PlayerRun.NewSaveFolder(), commands.ToArray());

        string bar = "UIRoot/UIBattleView(Clone)/GroupMaker/UIBottomMarkItem(Clone)";
        Assert.DoesNotContain("UILevelEndView", run.Outputs[twoOfThree]);
        Assert.Contains(bar + "/picFindFlag", run.Outputs[twoOfThree]);
        Assert.Contains(bar + "#2/picFindFlag", run.Outputs[twoOfThree]);
        // The third bottom-bar item still shows its unfound background.
        Assert.Contains(bar + "#3/picBg2", run.Outputs[twoOfThree]);
        Assert.Contains(LevelEnd + "GroupFind/lblFindCount  Text \"3/3\"", run.Outputs[all]);
    }

    [Fact]
    public void Chapter_IsNotCompleteAfterOneOfItsGames()
    {
        Start(Chapter1);
        // One game followed by home leaves chapter 1 at 1 of 2, so chapter 2 stays masked.
        FindAll(1001);
        Leave("btnHome");
        int home = Screen();
        commands.Add("quit");

        PlayerRun run = PlayerRun.Play(PlayerRun.NewSaveFolder(), commands.ToArray());

        Assert.Contains(Chapter1 + "/GroupFind/lblStoryProgress  Text \"1/2\"", run.Outputs[home]);
        Assert.DoesNotContain(Chapter1 + "/picComplate", run.Outputs[home]);
        Assert.Contains(Chapter2 + "/picMask", run.Outputs[home]);
    }

    [Fact]
    public void Start_WithTooLittleStamina_OpensAddPower_AndMakesNoRoom()
    {
        // Key "0" of the bag is the stamina shown in lblPower; setting it to 0 in the save makes
        // the start fail.
        string save = EditedSave("PlayerInfoDataJson", info => info["dicPlayerPackge"]["0"] = 0);

        // Outputs[2] is taken after the three-second wait: the add-power view is up, and neither
        // the loading view nor the dialogue view opened.
        PlayerRun run = PlayerRun.Play(save, "click " + Chapter1 + "/GroupFind/btnStart", "wait 3", "screen", "quit");

        Assert.Contains("UIRoot/UIAddPowerView(Clone)/GroupInfo/lblTitle  Text \"您的体力不足\"", run.Outputs[2]);
        Assert.DoesNotContain("UIOpearLoadingView", run.Outputs[2]);
        Assert.DoesNotContain("UIOperaView", run.Outputs[2]);
        Assert.Contains(Main + "lblPower  Text \"0\"", run.Outputs[2]);
    }
}
