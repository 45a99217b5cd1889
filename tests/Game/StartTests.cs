/*
 * Checks a first start on a new save folder: the start-up log, the main menu's top bar, the first
 * two story cells and the seven-day reward. A second start on the same folder then shows what the
 * save kept.
 */
using Xunit;

public class StartTests
{
    private const string Main = "UIRoot/UIMainView(Clone)/GroupTop/";
    private const string Story = "UIRoot/UIMainView(Clone)/StoryRoot/UIMainStoryView(Clone)/Viewport/Content/UIItemMainStory(Clone)";
    private const string SevenDay = "UIRoot/UISevenDayView(Clone)/";

    [Fact]
    public void Start_ShowsTheMainMenu_AndASecondStartBringsThePlayerBack()
    {
        string save = PlayerRun.NewSaveFolder();
        // Screens sit at command indices 0, 2 and 4, around the day-1 claim and the PvpTests.Tab
        // command.
        PlayerRun first = PlayerRun.Play(save, "screen", "click " + SevenDay + "GroupDay1/btnDay", "screen", PvpTests.Tab, "screen", "quit");

        Assert.Contains("[Analytics] GameStart", first.Start);
        string screen = first.Outputs[0];
        // The first screen is taken with no wait, yet the loading view is already gone.
        Assert.DoesNotContain("UILoadingView", screen);
        Assert.Contains(Main + "lblGold  Text \"1000\"", screen);
        Assert.Contains(Main + "lblPower  Text \"5\"", screen);
        Assert.Contains(Main + "lblPowerTime  Text \"全满\"", screen);
        Assert.Contains(Main + "lblPlayerName  Text \"名侦探\"", screen);
        Assert.Contains(Main + "picPlayerIcon  Button  Image head_01", screen);

        Assert.Contains(Story + "/lblIndex  Text \"第1章\"", screen);
        Assert.Contains(Story + "/lblTitle  Text \"雾中古宅\"", screen);
        // Chapter 1 is open with 0 of its 2 games done; chapter 2 stays masked, with no start
        // button, until chapter 1 is complete.
        Assert.Contains(Story + "/GroupFind/lblStoryProgress  Text \"0/2\"", screen);
        Assert.Contains(Story + "/GroupFind/btnStart  Button", screen);
        Assert.Contains(Story + "/btnInfo  Button", screen);
        Assert.Contains(Story + "#2/lblIndex  Text \"第2章\"", screen);
        Assert.Contains(Story + "#2/picMask", screen);
        Assert.DoesNotContain(Story + "#2/GroupFind/btnStart", screen);
        // The story tab is selected, so another tab takes its place.
        Assert.Contains("UIRoot/UIMainView(Clone)/GroupToggle/togStory  Toggle on", screen);
        Assert.DoesNotContain("StoryRoot/", first.Outputs[4]);
        // After the PvpTests.Tab command, the rank view takes the story root's place.
        Assert.Contains("PVPRoot/UIRankView(Clone)", first.Outputs[4]);

        // Day 1 is claimable (its mark shows); the later days are not.
        Assert.Contains(SevenDay + "GroupDay1/picCanGet", screen);
        Assert.DoesNotContain(SevenDay + "GroupDay2/picCanGet", screen);
        // Claiming day 1 adds 200 coins: 1000 becomes 1200.
        Assert.Contains(Main + "lblGold  Text \"1200\"", first.Outputs[2]);

        PlayerRun second = PlayerRun.Play(save, "screen", "quit");
        // The claimed gold is read back from the save, and the seven-day view does not open again.
        Assert.Contains(Main + "lblGold  Text \"1200\"", second.Outputs[0]);
        Assert.Contains(Main + "lblPlayerName  Text \"名侦探\"", second.Outputs[0]);
        Assert.DoesNotContain("UISevenDayView", second.Outputs[0]);
    }
}
