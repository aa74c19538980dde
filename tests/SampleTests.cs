// The platform SDK sample screen (Sample.cs) through the start, on the plugin stand-in.
public class SampleTests
{
    // Each button that needs a user, and the plugin call it makes.
    static readonly string[][] Calls = ("Leaderboard=showLeaderboards;ShowAchievement=showAchievements;CustomerCenter=showCustomerCenter;"
        + "Notice Dialog=showNoticeDialog;Patch Start=logPatchStart;Patch Success=logPatchSuccess;Patch Fail=logPatchFail;"
        + "Connection Start=logConnectStart;Connection Success=logConnectSuccess;Connection Fail=logConnectFail;"
        + "Server Start=logChooseServerStart;Server Success=logChooseServerSuccess;Server Fail=logChooseServerFail;"
        + "Chracter Start=logChooseCharStart;Character Success=logChooseCharSuccess;Character Fail=logChooseCharFail;"
        + "Enter Start=logEnterStart;Enter Success=logEnterSuccess;Enter Fail=logEnterFail;"
        + "Put Purchase Log=putPurchaseLog 111 m_fixed_charge_gold 4.99 USD;Put Refund Log=putRefundLog 111 111 9.99 USD;"
        + "Show Top Banner Ads=showTopBannerAds;Show Bottom Banner Ads=showBottomBannerAds;Show Mid Banner Ads=showMidBannerAds;"
        + "Show Interstitial Ads=showInterAds;Show Reward Ads=showRewardAds ElveliaUnityObject LoadRewardAds_callback").Split(';').Select(c => c.Split('=')).ToArray();

    /// <summary>
    /// Two runs share one prefs file. The first signs in with Google through the game's own scene,
    /// so the second, on the Sample scene, starts with that sign-in already saved.
    /// </summary>
    [Fact]
    public void SampleSignsInCallsThePlatformFromEachButtonSignsOutAndExits()
    {
        string prefs = PlayerRun.NewPrefs();
        PlayerRun.Run(prefs, "wait 10; click SelectStage/GoogleBtn; wait 1; quit");   // signed in with Google in the game
        // The second script shows the screen, creates a guest, clicks every button from Calls in
        // one pass, then presses Sign Out twice, creates a guest again and exits, with a show
        // after each stage.
        string output = PlayerRun.Run(prefs, "show; click CreateELVELIAUser_Guest; wait 1; show; "
            + string.Concat(Calls.Select(c => "click " + c[0] + "; ")) + "wait 1; click Sign Out; wait 1; show; click Sign Out; wait 1; show; "
            + "click CreateELVELIAUser_Guest; wait 1; show; click Exit; wait 1; show", "Sample");
        // Before any platform user exists, the screen offers only the guest button and Exit.
        Assert.Equal("label User State :\nbutton CreateELVELIAUser_Guest\nbutton Exit\n", PlayerRun.Shown(output, 0));
        // Creating a guest when the user already exists prints Already Created and logs in
        // instead.
        Assert.Contains("Already Created\n[Platform] loginELVELIAUser\n", output);
        // After sign-in the button list grows. Only its first buttons are checked here, among them
        // three Sign Out buttons.
        Assert.StartsWith("label User State :ElveliaUser Signed In\nbutton CreateELVELIAUser_Guest\nbutton Exit\nbutton Sign Out\n"
            + "button Leaderboard\nbutton ShowAchievement\nbutton Sign Out\nbutton Sign Out\nbutton CustomerCenter\n", PlayerRun.Shown(output, 1));
        // Each button's click must be followed directly by its plugin call, with the arguments
        // listed in Calls.
        foreach (string[] call in Calls)
            Assert.Contains("> click " + call[0] + "\n[Platform] " + call[1], output);

        // The first Sign Out signs out only Google. The platform user stays signed in, and the
        // Leaderboard button disappears.
        Assert.Contains("> click Sign Out\n[Platform] signOutGoogle\n", output);   // the Google account's own Sign Out comes first
        string googleOut = PlayerRun.Shown(output, 2);
        Assert.Contains("User State :ElveliaUser Signed In\n", googleOut);
        Assert.DoesNotContain("Leaderboard", googleOut);
        // The second Sign Out logs out the platform user itself.
        Assert.Contains("> click Sign Out\n[Platform] logoutELVELIAUser\n", output);
        Assert.Contains("User State :ElveliaUser Not Signed In\n", PlayerRun.Shown(output, 3));
        // A guest created after logout first checks whether a user is authenticated.
        Assert.Contains("> click CreateELVELIAUser_Guest\n[Platform] isCurrentUserAuthenticated\n[Platform] createELVELIAUser_Guest ELVELIA Guest", output);
        Assert.Contains("User State :ElveliaUser Signed In\n", PlayerRun.Shown(output, 4));
        // Exit goes through the platform's exit dialog with a callback, and the run ends with the
        // player quitting.
        Assert.EndsWith("> click Exit\n[Platform] showExitUIWithCallback ElveliaUnityObject ShowExitFromMellaNix_callback 1\n> wait 1\n[Player] the application quit\n", output);
        Assert.DoesNotContain("Exception", output);
        File.Delete(prefs);
    }
}
