/*
 * Plays the profile, settings, sign-in and guide screens through PlayerRun, each test on a fresh
 * save folder. A command's output is read by its index in the command list. Whether a change is
 * kept is checked by starting the player again on the same folder, each start its own process. The
 * sign-in test also edits the saved sign-in data between starts through MoveSignInBackADay, so a
 * new day comes without waiting.
 */
using System;
using System.Globalization;
using Xunit;

/// <summary>Profile, settings and sound, the seven-day sign-in and the new-player guide, played from the player.</summary>
public class ProfileTests
{
    /// <summary>
    /// Path prefixes of the views in the screen dump; the command strings below join a verb, a path
    /// and, for toggles, a state.
    /// </summary>
    private const string Main = "UIRoot/UIMainView(Clone)/GroupTop/";
    private const string Info = "UIRoot/UIPlayerInfo(Clone)/";
    private const string Heads = "UIRoot/UISelectHeadView(Clone)/";
    private const string HeadItem = Heads + "Scroll View/List/UISelectHeadItem(Clone)";
    private const string SevenDay = "UIRoot/UISevenDayView(Clone)/";
    private const string Guide = "UIRoot/UIGuideView(Clone)/";
    /// <summary>
    /// Tapping the head icon opens the profile view whose paths start with Info.
    /// </summary>
    private const string OpenProfile = "click " + Main + "picPlayerIcon";
    private const string SettingsTab = "toggle " + Info + "GroupTab/togSetting on";

    [Fact]
    public void RenameAndHeadChange_ReachTheMainMenu_AndAreKept()
    {
        string save = PlayerRun.NewSaveFolder();
        PlayerRun run = PlayerRun.Play(save,
            OpenProfile,
            "click " + Info + "GroupInfo/btnChangeName",
            "type " + Info + "GroupInfo/InputName 小明",
            "click " + Info + "GroupInfo/btnChangeHead",
            "click " + HeadItem + "#4/btnHead",
            "screen",
            "click " + HeadItem + "#2/btnHead",
            "click " + Heads + "btnSelect",
            "screen",
            "quit");

        // A locked head only shows the tip and cannot be chosen.
        string locked = run.Outputs[5];
        Assert.Contains("PopupBoxTipUI(Clone)/lblText  Text \"该头像尚未解锁\"", locked);
        Assert.Contains(HeadItem + "#4/picLock", locked);
        Assert.Contains(Heads + "btnSelect  Button (disabled)", locked);

        // Outputs[8] is the screen after head #2 is selected: the head view has closed, and both
        // the main menu and the profile show the new name and head_02.
        string chosen = run.Outputs[8];
        Assert.DoesNotContain("UISelectHeadView", chosen);
        Assert.Contains(Main + "lblPlayerName  Text \"小明\"", chosen);
        Assert.Contains(Main + "picPlayerIcon  Button  Image head_02", chosen);
        Assert.Contains(Info + "GroupInfo/picHead  Image head_02", chosen);

        // A second start on the same save must still show them.
        string again = PlayerRun.Play(save, "screen", "quit").Outputs[0];
        Assert.Contains(Main + "lblPlayerName  Text \"小明\"", again);
        Assert.Contains(Main + "picPlayerIcon  Button  Image head_02", again);
    }

    [Fact]
    public void MusicOff_IsKeptOverARestart_AndNoClipPlays()
    {
        string save = PlayerRun.NewSaveFolder();
        // Outputs 2 and 3 are the music toggle and the close: the toggle pauses the music, and
        // closing plays no sound.
        PlayerRun first = PlayerRun.Play(save,
            OpenProfile,
            SettingsTab,
            "toggle " + Info + "GroupSetting/togMusic off",
            "click " + Info + "btnClose",
            "quit");
        Assert.Contains("[Sound] play BGM", first.Start);
        Assert.Contains("[Sound] pause BGM", first.Outputs[2]);
        Assert.DoesNotContain("[Sound]", first.Outputs[3]);

        // On the next start the off setting holds: no sound at start or when the profile opens,
        // Outputs[2] shows music off with vibrate left on, and turning music on starts it.
        PlayerRun second = PlayerRun.Play(save,
            OpenProfile,
            SettingsTab,
            "screen",
            "toggle " + Info + "GroupSetting/togMusic on",
            "quit");
        Assert.DoesNotContain("[Sound]", second.Start);
        Assert.DoesNotContain("[Sound]", second.Outputs[0]);
        Assert.Contains(Info + "GroupSetting/togMusic  Toggle off", second.Outputs[2]);
        Assert.Contains(Info + "GroupSetting/togVibrate  Toggle on", second.Outputs[2]);
        Assert.Contains("[Sound] play BGM", second.Outputs[3]);
    }

    /// <summary>The forced start guide's steps act on their targets; the guide chained to it can be skipped.</summary>
    [Fact]
    public void Guide_StepsThenChainsToASkippableGuide_AndIsKeptComplete()
    {
        string save = PlayerRun.NewSaveFolder();
        // Outputs[0] is the forced guide, with next but no skip; after two next taps, Outputs[3]
        // shows the chained guide over the profile's settings tab, now with a skip button.
        PlayerRun run = PlayerRun.Play(save,
            "screen",
            "click " + Guide + "btnNext",
            "click " + Guide + "btnNext",
            "screen",
            "click " + Guide + "btnSkip",
            "screen",
            "quit");
        Assert.Contains(Guide + "btnNext", run.Outputs[0]);
        Assert.DoesNotContain(Guide + "btnSkip", run.Outputs[0]);
        string chained = run.Outputs[3];
        Assert.Contains(Info + "GroupTab/togSetting  Toggle on", chained);
        Assert.Contains(Guide + "btnSkip", chained);
        Assert.DoesNotContain("UIGuideView", run.Outputs[5]);

        // A new start on the save shows no guide, so its completion was saved.
        Assert.DoesNotContain("UIGuideView", PlayerRun.Play(save, "screen", "quit").Outputs[0]);
    }

    [Fact]
    public void SignIn_ADayIsClaimedOnce_AndTheNextDayFollowsTheSavedDate()
    {
        string save = PlayerRun.NewSaveFolder();
        // The first start only saves the sign-in's start date and quits.
        PlayerRun.Play(save, "quit");
        // Day 1 was left unclaimed; a day later days 1 and 2 are claimable.
        MoveSignInBackADay(save);
        // Day 1 is tapped twice; gold of 1200 in Outputs[2], from the 1000 seen at start in the
        // level tests, shows that only one claim was paid.
        PlayerRun second = PlayerRun.Play(save,
            "click " + SevenDay + "GroupDay1/btnDay",
            "click " + SevenDay + "GroupDay1/btnDay",
            "screen",
            "click " + SevenDay + "btnGetAll",
            "screen",
            "quit");
        string oneClaimed = second.Outputs[2];
        Assert.Contains(Main + "lblGold  Text \"1200\"", oneClaimed);
        Assert.Contains(SevenDay + "GroupDay1/picIsGet", oneClaimed);
        // The claimable mark shows on the days that can be claimed, and only there.
        Assert.DoesNotContain(SevenDay + "GroupDay1/picCanGet", oneClaimed);
        Assert.Contains(SevenDay + "GroupDay2/picCanGet", oneClaimed);
        Assert.DoesNotContain(SevenDay + "GroupDay3/picCanGet", oneClaimed);
        // Claim all takes day 2, leaves gold at 1200, brings stamina to 7 and closes the view.
        string allClaimed = second.Outputs[4];
        Assert.Contains(Main + "lblGold  Text \"1200\"", allClaimed);
        Assert.Contains(Main + "lblPower  Text \"7\"", allClaimed);
        Assert.DoesNotContain("UISevenDayView", allClaimed);

        // Moving the date back once more shows day 2 claimed and day 3 as the only next claimable
        // day.
        MoveSignInBackADay(save);
        string third = PlayerRun.Play(save, "screen", "quit").Outputs[0];
        Assert.Contains(SevenDay + "GroupDay2/picIsGet", third);
        Assert.Contains(SevenDay + "GroupDay3/picCanGet", third);
        Assert.DoesNotContain(SevenDay + "GroupDay4/picCanGet", third);
    }

    /// <summary>Sets the sign-in's saved start date to the day before the one the game saved.</summary>
    private static void MoveSignInBackADay(string save)
    {
        PlayerRun.EditSave(save, "SevenDayController", sevenDay =>
        {
            // Parsing and writing with the invariant culture keeps the stored text in one format,
            // whatever the test machine's culture.
            DateTime saved = DateTime.Parse((string)sevenDay["lastStartGameTime"], CultureInfo.InvariantCulture);
            sevenDay["lastStartGameTime"] = saved.AddDays(-1).ToString(CultureInfo.InvariantCulture);
        });
    }
}
