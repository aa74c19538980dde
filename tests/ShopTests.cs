// Through the start: shop, rewarded ad, banner and interstitial, settings, platform popup, Back.
using System.Reflection;
using System.Runtime.Loader;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;
using MellaNix;
using MellaNix.Native;
using UnityEngine;

public class ShopTests
{
    /// <summary>
    /// Waits for the start, clicks the title's button, then presses Back to leave stage select for
    /// the lobby.
    /// </summary>
    const string Lobby = "wait 10; click ContainerText/Button; wait 2; back; wait 1; ";

    // A new player's run of the start, its prefs file dropped afterwards.
    static string Play(string script)
    {
        // Each call gets a new prefs file, so every test starts as a new player and none sees
        // another's save.
        string prefs = PlayerRun.NewPrefs(), output = PlayerRun.Run(prefs, script);
        File.Delete(prefs);
        return output;
    }

    [Fact]
    public void ShopListsPricesUnpaidBuyShowsCancelAndRestoreFindsNothing()
    {
        // Buys shop_02 without payment, closes the message with Back, then tries Restore.
        string output = Play(Lobby + "click ShopBtn; wait 1; show; click shop_02/button; wait 1; show; back; wait 1; click Restore; wait 1; quit");
        Assert.Contains("[Platform] getProductListingDetails hint_pack_10,hint_pack_35,hint_pack_75,remove_ads", output);
        // The row for shop_02 must show its title, its bonus, an enabled buy button and the listed
        // price.
        Assert.Contains("shop_02/Title label \"Hints x35\"\n  Container/shop_02/Bouns label \"+5 Bonus\"\n  Container/shop_02/button button on\n  Container/shop_02/button/BtnLabel label \"$1.99\"", PlayerRun.Shown(output));
        Assert.Matches("UI_MessageBox_Panel\n  Container/Message label \"The purchase was cancelled.\"", PlayerRun.Shown(output, 1));
        Assert.Contains("[Platform] getListOwnedProducts", output);
        // With nothing owned, Restore lists owned products but never asks for purchase details.
        // Compare the paid test, where it does.
        Assert.DoesNotContain("getPurchaseListingDetails", output);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void RewardedVideoFromLobbyGrantsHintsAndStartsCountdown()
    {
        // Watches a rewarded ad from the lobby, shows the reward popup, then closes it with Back.
        string output = Play(Lobby + "click SelectStage/Ads; wait 1; show; back; wait 1; show; quit");   // Back closes it as Close does
        // Right after the ad, the Ads button is off with a countdown of just under ten minutes
        // (9:5x), and the popup grants +1.
        Assert.Matches("SelectStage/Ads button off\n  SelectStage/Ads/Label label \"9:5\\d\"(.|\n)*UI_GetItem\n.*\n  Container/item/BtnLabel label \"\\+1\"", PlayerRun.Shown(output));
        // Once the popup is closed, the hint count reads 1, the hint just granted.
        Assert.Contains("SelectStage/Position_Hint/Label label \"1\"", PlayerRun.Shown(output, 1));
    }

    [Fact]
    public void BannerAfterSignInAndInterstitialAfterClearOncePlayTimeReached()
    {
        // Enters a stage, waits 180 seconds so the play-time threshold is reached, and clears it
        // with two drags.
        string output = Play("wait 10; click ContainerText/Button; wait 2; click PlayBtn; wait 180; click ContainerText/Button; wait 2; "
            + "drag TILE_01 TileContainer_4; wait 2; drag TILE_03 TileContainer_0; wait 6; show; quit");
        // The regex fixes the order: Google sign-in, banner load, the ads-flag query, then the
        // banner being shown.
        Assert.Matches("signInGoogle False\n(.|\n)*\\[AdMob\\] LoadAd(.|\n)*getAdsFlag(.|\n)*showAD = T\n", output);
        // The interstitial comes only after the stage's first clear.
        Assert.Matches("StageFirstClear(.|\n)*\\[IronSource\\] showInterstitial\n", output);
        Assert.Contains("UI_Result", PlayerRun.Shown(output));
    }

    [Fact]
    public void MusicOffSurvivesRestart()
    {
        // The first run turns the sound toggle off. The second run, in a new process on the same
        // prefs, must still show it off, so the setting has to be written to the prefs file.
        string prefs = PlayerRun.NewPrefs();
        PlayerRun.Run(prefs, Lobby + "click SettingBtn; wait 1; click Container/Sound; wait 1; quit");
        string shown = PlayerRun.Shown(PlayerRun.Run(prefs, "wait 10; back; wait 1; click SettingBtn; wait 1; show; quit"));
        Assert.Contains("Container/Sound toggle off", shown);
        File.Delete(prefs);
    }

    [Fact]
    public void GoogleSignInFromSettingsThenPlatformPopupButtonsReachPlatform()
    {
        // The Settings Platform button signs in with Google, and its label changes from the
        // sign-in text to Sign out. GoogleBtn then opens the platform popup, whose Achievement and
        // Leaderboard buttons call the platform.
        string output = Play(Lobby + "click SettingBtn; wait 1; show; click Container/Platform; wait 1; show; click Container/Close; wait 1; "
            + "click GoogleBtn; wait 1; show; click Achievement; click Leaderboard; quit");
        Assert.Contains("Platform/BtnLabel label \"Sign in with Google\"", PlayerRun.Shown(output));
        Assert.Contains("Platform/BtnLabel label \"Sign out\"", PlayerRun.Shown(output, 1));
        Assert.Contains("UI_Platform\n  Container/Achievement button on", PlayerRun.Shown(output, 2));
        Assert.Matches("showAchievements\n(.|\n)*showLeaderboards\n", output);
    }

    [Fact]
    public void BackClosesPopupThenLobbyExitDialogEndsProgram()
    {
        // Three shows: the lobby with the attendance popup on top, the lobby after Back closes
        // that popup, and then a second Back in the lobby opens the platform exit dialog, which
        // ends the program.
        string output = Play(Lobby + "show; back; wait 1; show; back; wait 1; show; quit");
        Assert.Matches("^UI_SelectGroup\n(.|\n)*UI_Attendance", PlayerRun.Shown(output)); // stage select's Back: the lobby
        Assert.DoesNotContain("UI_Attendance", PlayerRun.Shown(output, 1));
        Assert.Contains("[Platform] showExitUIWithCallback", output);
        Assert.EndsWith("[Player] the application quit\n", output);
    }

    // The cooldown: the Ads button is off until more than ADTime (10) minutes have passed since the last ad.
    [Fact]
    public void AdButtonWaitsForCooldown()
    {
        // The save is written directly instead of playing an ad. An ad 3 minutes ago leaves about
        // 7 minutes of the 10, shown as 6:xx once the ten-second wait has passed. An ad 10.1
        // minutes ago is past the cooldown, so the button is on.
        string prefs = PlayerRun.NewPrefs();
        SaveLastAd(prefs, DateTime.Now.AddMinutes(-3));
        Assert.Matches("SelectStage/Ads button off\n  SelectStage/Ads/Label label \"6:\\d+\"", PlayerRun.Shown(PlayerRun.Run(prefs, "wait 10; show; quit")));
        SaveLastAd(prefs, DateTime.Now.AddMinutes(-10.1));
        Assert.Contains("SelectStage/Ads button on\n  SelectStage/Position_Hint", PlayerRun.Shown(PlayerRun.Run(prefs, "wait 10; show; quit")));
        File.Delete(prefs);
    }

    /// <summary>
    /// Builds a prefs file holding a PlayerInfo, serialized with BinaryFormatter, base64-encoded
    /// and stored under the key PlayerInfo in a JSON dictionary. The info carries the last-ad time
    /// and a Start_Lobby tutorial entry.
    /// </summary>
    static void SaveLastAd(string prefs, DateTime when)
    {
        // The time is stored as text through DateTime.ToString in the current culture.
        PlayerInfo info = new PlayerInfo { LastADDate = when.ToString() };
        info.tutorialState.Add("Start_Lobby", true);
        MemoryStream stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, info);
        File.WriteAllText(prefs, JsonSerializer.Serialize(new Dictionary<string, string> { ["PlayerInfo"] = Convert.ToBase64String(stream.ToArray()) }));
    }

    // The bridge routes each reply to the handler registered under its callback number, and only to a handler of its type.
    [Fact]
    public void BridgeRoutesRepliesByHandlerNumber()
    {
        // Drives the bridge directly in the test process, without the start.
        MellaNixAndroid bridge = new GameObject("Bridge").AddComponent<MellaNixAndroid>();
        IENPNativeBridge native = bridge;
        List<string> got = new List<string>();
        // Handler numbers come from a counter that starts at 0 and rises by one per call, giving
        // 0, 1, 2 and 3.
        int flag = native.getHandlerNum(), exit = native.getHandlerNum(), success = native.getHandlerNum(), failed = native.getHandlerNum();
        Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { flag, exit, success, failed });
        native.mHandlerMap().Add(flag, (ELVELIAManager.GetAdsFlagDelegate)(f => got.Add("flag " + f)));
        native.mHandlerMap().Add(exit, (ELVELIAManager.ExitDelegate)(r => got.Add("exit " + r)));
        native.mHandlerMap().Add(success, (ELVELIAManager.PurchaseSuccessDelegate)((s, r) => got.Add("paid " + s)));
        native.mHandlerMap().Add(failed, (ELVELIAManager.PurchaseFailedExitDelegate)(c => got.Add("failed " + c)));

        // Number 1 belongs to the exit handler, so the ads-flag reply finds a handler of the wrong
        // type and nothing is recorded.
        bridge.GetAdsFlag_callback("{\"callback_num\":1,\"result\":\"T\"}"); // the exit handler's number: not an ads-flag handler
        Assert.Empty(got);
        bridge.ShowExitFromMellaNix_callback("{\"callback_num\":1,\"result\":0}");
        bridge.GetAdsFlag_callback("{\"callback_num\":0,\"result\":\"F\"}");
        // A failed purchase reply carries both numbers, and errorCode 1 arrives as user-cancelled.
        bridge.PurchaseProduct_Failed_Callback("{\"success_callback_num\":2,\"failed_callback_num\":3,\"errorCode\":1}");
        Assert.Equal(new[] { "exit ExitOK", "flag F", "failed BILLING_RESPONSE_RESULT_USER_CANCELED" }, got);
        // The map ends empty: each handler that answered is removed, and the failed purchase also
        // removes the success handler it never called.
        Assert.Empty(native.mHandlerMap()); // a failed purchase clears its success handler too
        native.onSignOutDelegate += u => got.Add("out " + u.ELVELIAUserID);
        // A logout reply with an empty id still raises the sign-out delegate, with an empty user
        // id.
        bridge.LogoutELVELIAUser_callback("{\"id\":\"\"}");
        Assert.Equal("out ", got.Last());
    }
}

/// <summary>
/// Runs this collection apart from all others, since its test swaps the process-wide Console.In and
/// Console.Out.
/// </summary>
[CollectionDefinition("InProcessGame", DisableParallelization = true)]
public class InProcessGame { }

// The paid path: the start's own loop (Program.Main) in this process, so that this test's own call makes the stand-in pay.
// The game keeps static state: it runs in a load context of its own, with fresh statics.
[Collection("InProcessGame")]
public class ShopPaidTests
{
    [Fact]
    public void PaidItemsAreConsumedAndGrantHintsNoAdsRemovesBanner()
    {
        string prefs = PlayerRun.NewPrefs();
        // The test's own console reader and writer are kept so that finally can restore them.
        TextReader input = Console.In;
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // The context loads Game, Stubs and Player anew. Statics must be set on that context's
        // types, found by reflection, not on the copies this test assembly sees.
        PlayerRun.OwnGame game = new PlayerRun.OwnGame();
        try
        {
            game.Get("Stubs", "UnityEngine.EngineHost").GetField("ResourcesRoot").SetValue(null, Path.Combine(PlayerRun.Root, "Resources"));
            game.Get("Stubs", "AndroidPluginStandIn").GetField("PayForTests").SetValue(null, true);
            // The script uses the same "; "-to-newline form that PlayerRun.Run feeds a child
            // process.
            Console.SetIn(new StringReader(("wait 10; click ContainerText/Button; wait 2; back; wait 1; click ShopBtn; wait 1; click shop_02/button; wait 1; show; "
                + "click Container/Button; wait 1; click shop_04/button; wait 1; show; click Restore; wait 1; quit").Replace("; ", "\n")));
            Console.SetOut(output);
            game.Get("Player", "Program").GetMethod("Main").Invoke(null, new object[] { new[] { "--prefs", prefs } });
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(console);
            // Restoring the console and unloading the collectible context happen in finally, so
            // they also happen if Main throws.
            game.Unload();
        }
        string text = output.ToString();
        Assert.Contains("[Platform] consumePurchaseProduct hint_pack_35", text);
        // The first show, after buying shop_02, shows the grant of 35 hints.
        Assert.Contains("UI_GetItem\n  Container/Message label \"You got hints!\"\n  Container/item/BtnLabel label \"+35\"", PlayerRun.Shown(text));
        string noAds = PlayerRun.Shown(text, 1);
        // The second show, after buying the no-ads item, has the 35 hints in the lobby and the
        // shop_04 button turned off.
        Assert.Contains("SelectStage/Position_Hint/Label label \"35\"", noAds);
        Assert.Contains("Container/shop_04/button button off", noAds);
        // The banner is hidden right after the remove_ads purchase.
        Assert.Matches("purchaseProduct remove_ads.*\n\\[AdMob\\] Hide", text);
        Assert.Contains("[Platform] getPurchaseListingDetails remove_ads", text); // Restore
        Assert.DoesNotContain("Exception", text);

        // Started again: no banner now, and Restore handles the owned no-ads item once more.
        text = PlayerRun.Run(prefs, "wait 10; click ShopBtn; wait 1; click Restore; wait 1; quit");
        Assert.DoesNotContain("BannerView", text);
        Assert.Contains("[Platform] getPurchaseListingDetails remove_ads", text);
        Assert.DoesNotContain("Exception", text);
        File.Delete(prefs);
    }
}
