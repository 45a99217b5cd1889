/*
 * Drives the game through PlayerRun with text commands on a fresh save folder, then checks the
 * screen dumps and the saved JSON. Each command is an action word plus a UI path built from the
 * constants, and a "#n" suffix names the n-th clone of that path. Outputs is indexed by command
 * position, so Outputs[k] is the dump of the "screen" command at index k of the argument list.
 * Count and BuyCounts read the save after a run: the player's item bag and the shop's per-row
 * purchase counts.
 */
using System;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class ShopTests
{
    private const string Main = "UIRoot/UIMainView(Clone)/";
    private const string Shop = Main + "ShopRoot/UIShopView(Clone)/";
    private const string Ask = "UIRoot/PopupBoxRoot(Clone)/PopupBoxYesOrNoUI(Clone)/";
    private const string Got = "UIRoot/PopupBoxRoot(Clone)/PopupBoxYesUI(Clone)/";
    private const string OpenShop = "toggle " + Main + "GroupToggle/togShop on";
    private const string Hint = "click " + Shop + "GroupItem/UIItemShop(Clone)#4";
    private const string Stamina = "click " + Shop + "GroupItem/UIItemShop(Clone)#3";
    private const string Yes = "click " + Ask + "btnYes";
    private const string Ok = "click " + Got + "btnYes";
    private const string StartStory = "click " + Main + "StoryRoot/UIMainStoryView(Clone)/Viewport/Content/UIItemMainStory(Clone)/GroupFind/btnStart";

    private static int Count(string save, string item)
    {
        // Returns one entry of dicPlayerPackge from the saved player JSON; key "3" starts at 3 in
        // a fresh save and goes up by one per hint bought.
        return (int)JsonNode.Parse(PlayerRun.Saved(save, "PlayerInfoDataJson"))["dicPlayerPackge"][item];
    }

    private static JsonNode BuyCounts(string save)
    {
        return JsonNode.Parse(PlayerRun.Saved(save, "ShopController"))["dicBuyCount"];
    }

    [Fact]
    public void BuyingAHintWithCoins_TakesThePrice_AddsTheHint_AndCountsTheBuy()
    {
        string save = PlayerRun.NewSaveFolder();
        PlayerRun run = PlayerRun.Play(save, OpenShop, "wait 1", Hint, "screen", Yes, "screen", "quit");

        // Index 3 is the screen right after tapping the hint row, so the yes/no box asking about
        // the 100-coin price is up.
        Assert.Contains(Ask + "lblInfo  Text \"是否花费100金币购买提示？\"", run.Outputs[3]);
        // After yes, 1000 - 100 = 900 coins, and the confirm-only box reports one hint.
        Assert.Contains(Shop + "lblGold  Text \"900\"", run.Outputs[5]);
        Assert.Contains(Got + "lblInfo  Text \"恭喜获得1 提示\"", run.Outputs[5]);
        // Key "3" goes from 3 to 4, and the shop records this purchase under row key "7".
        Assert.Equal(4, Count(save, "3"));
        Assert.Equal(1, (int)BuyCounts(save)["7"]);
    }

    [Fact]
    public void TooFewCoins_GrantsTheSmallestCoinPackThatCoversTheGap()
    {
        string save = PlayerRun.NewSaveFolder();
        // Five stamina rows at 200 spend all 1000 coins; a hint at 100 is then 100 short.
        PlayerRun run = PlayerRun.Play(save, OpenShop, "wait 1",
            Stamina, Yes, Ok, Stamina, Yes, Ok, Stamina, Yes, Ok, Stamina, Yes, Ok, Stamina, Yes, Ok,
            "screen", Hint, Yes, "screen", "quit");

        // The fifteen buy commands sit at indices 2 to 16, three per stamina row, so the screen at
        // 17 shows all coins spent.
        Assert.Contains(Shop + "lblGold  Text \"0\"", run.Outputs[17]);
        // With 0 coins the hint is not bought: a 1000-coin pack is granted instead, which is why
        // the hint count below stays at 3.
        Assert.Contains(Shop + "lblGold  Text \"1000\"", run.Outputs[20]);
        Assert.Contains(Got + "lblInfo  Text \"恭喜获得1000 金币\"", run.Outputs[20]);
        Assert.Equal(3, Count(save, "3"));
    }

    [Fact]
    public void ALimitedRow_StaysHiddenOnceBought_AndPackagesOpenIntoTheirContents()
    {
        string save = PlayerRun.NewSaveFolder();
        // The starter gift (package: 2000 coins, 5 hints, 3 clocks) may be bought once; the free
        // chest (200 coins, 1 hint) then opens after its ad and rebuilds the list.
        PlayerRun first = PlayerRun.Play(save, OpenShop, "wait 1", "screen",
            "click " + Shop + "GroupGift/UIItemShopGift(Clone)#2", "screen",
            "click " + Shop + "GroupGift/UIItemShopGift(Clone)", "screen", "quit");

        // Index 2 comes before any purchase, so the newbie gift row is listed with its original
        // price label.
        Assert.Contains("icon_gift_newbie", first.Outputs[2]);
        Assert.Contains(Shop + "GroupGift/UIItemShopGift(Clone)#2/GroupOriginalPrice/lblOriginalPrice  Text \"$5.99\"", first.Outputs[2]);
        Assert.DoesNotContain("icon_gift_newbie", first.Outputs[4]);
        Assert.Contains(Got + "lblInfo  Text \"恭喜获得2000 金币\"", first.Outputs[4]);
        Assert.Contains("[Ad] ShopGift", first.Outputs[5]);
        // 1000 + 2000 from the gift + 200 from the chest = 3200; hints are 3 + 5 + 1 = 9, and key
        // "4" holds the 3 clocks.
        Assert.Contains(Shop + "lblGold  Text \"3200\"", first.Outputs[6]);
        Assert.DoesNotContain("icon_gift_newbie", first.Outputs[6]);
        Assert.Equal(9, Count(save, "3"));
        Assert.Equal(3, Count(save, "4"));
        Assert.Equal(1, (int)BuyCounts(save)["2"]);

        // A second run on the same folder shows that the hidden row is restored from the save.
        PlayerRun second = PlayerRun.Play(save, OpenShop, "wait 1", "screen", "quit");
        Assert.DoesNotContain("icon_gift_newbie", second.Outputs[2]);
    }

    [Fact]
    public void Stamina_RefillsEveryHalfHourUpToFive_AndTimeAwayIsCappedAtFive()
    {
        string save = PlayerRun.NewSaveFolder();
        // This run spends one point on a story start, leaving 4 of 5 in the save.
        PlayerRun.Play(save, StartStory, "quit");

        // Each 1900-second wait is longer than the 1800-second refill period; the second wait
        // shows a full bar stays at 5, and the closing story start drops it to 4 again.
        PlayerRun clock = PlayerRun.Play(save, "screen", "wait 1900", "screen", "wait 1900", "screen", StartStory, "quit");
        Assert.Contains(Main + "GroupTop/lblPower  Text \"4\"", clock.Outputs[0]);
        // The countdown may already have ticked before the first screen, so any 29:xx is accepted.
        Assert.Matches(new Regex("lblPowerTime  Text \"(30:00|29:[0-9]{2})\""), clock.Outputs[0]);
        Assert.Contains(Main + "GroupTop/lblPower  Text \"5\"", clock.Outputs[2]);
        Assert.Contains(Main + "GroupTop/lblPowerTime  Text \"全满\"", clock.Outputs[2]);
        Assert.Contains(Main + "GroupTop/lblPower  Text \"5\"", clock.Outputs[4]);

        // Two hours away earn four points; with four left, only one fits.
        PlayerRun.SetSaved(save, "OfflineTime", DateTime.Now.AddHours(-2).ToString());
        PlayerRun back = PlayerRun.Play(save, "wait 1", "screen", "quit");
        Assert.Contains(Main + "GroupTop/lblPower  Text \"5\"", back.Outputs[1]);
        Assert.Contains(Main + "GroupTop/lblPowerTime  Text \"全满\"", back.Outputs[1]);
    }
}
