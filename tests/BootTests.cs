// Boot through the start: the intro runs its patch and sign-in, then the lobby.
public class BootTests
{
    [Fact]
    public void NewPlayerBootsToLobbyWithTutorialThenAttendanceNextTime()
    {
        string prefs = PlayerRun.NewPrefs();
        // show runs before the click, so this snapshot holds the lobby with the tutorial as a new
        // player first meets it.
        string first = PlayerRun.Shown(PlayerRun.Run(prefs, "wait 10; show; click ContainerText/Button; wait 1; quit"));
        Assert.StartsWith("UI_SelectGroup\n", first);
        Assert.Contains("Group_0/Group_Open/Total label \"0 / 40\"", first);
        Assert.Contains("Group_1 button off", first);
        Assert.Contains("starBtn/Star_Label label \"0\"", first);
        Assert.Matches("\nUI_Tutorial\n(.|\n)*ContainerText/Button button on", first);
        Assert.DoesNotContain("UI_Attendance", first);

        // The same prefs file carries the first run's progress, so the tutorial taken there is
        // gone and the attendance popup, absent on a first boot, now shows.
        string second = PlayerRun.Shown(PlayerRun.Run(prefs, "wait 10; show; quit"));
        Assert.DoesNotContain("UI_Tutorial", second);
        Assert.Matches("UI_SelectGroup\n(.|\n)*\nUI_Attendance\n", second);
        File.Delete(prefs);
    }
}
