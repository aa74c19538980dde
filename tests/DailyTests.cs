/*
 * Scripted tests feed semicolon-separated commands such as wait, click, drag, show, back and quit
 * through PlayerRun.Run or a Session, which keeps one Player.dll process alive between scripts,
 * and check the snapshots that show prints; the other tests change GameManager.Get directly and
 * read popups built in this process. Saved prepares a prefs file through the game's own save
 * before a scripted run loads it. Drops gives the stored answer of a fixed board, while Solve
 * works out a random daily board's answer from the shown example picture and the tables under
 * tools/boards. Each test that creates a prefs file deletes it at its end.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using db;
using UnityEngine;

// Daily missions, attendance and the rate prompt through the start, and the rules they rest on.
[Collection("InProcessGame")]   // players are saved, and the rules run, through the game in this process
public class DailyTests
{
    // A returning player with the starter tutorials done, saved through the game's own save.
    static string Saved(int starter, Action<PlayerInfo> more)
    {
        string prefs = PlayerRun.NewPrefs();
        PlayerRun.Fresh(prefs);
        PlayerInfo info = GameManager.Get.playerInfo;
        foreach (TutorialID id in Enum.GetValues<TutorialID>().Where(id => id != TutorialID.Starter_Stage_40)) info.tutorialState[id.ToString()] = true;
        // One star per cleared Starter stage: starter 19 gives stages 1 to 19 and 19 stars,
        // leaving stage 20 as the next one to play.
        info.stageClearList["Stage_Group_11"] = Enumerable.Range(1, starter).ToList();
        info.getStarCount = starter;
        info.DailyMission_Open_Popup.AddRange(Enum.GetNames<DailyMissionType>());   // no "new daily mission" boxes
        // more runs after these defaults, so it can undo them, as the lobby test does by clearing
        // DailyMission_Open_Popup to bring the announcements back.
        more(info);
        GameManager.Get.SavePlayerInfo();
        return prefs;
    }

    /// <summary>
    /// Finds the board's row in boards.txt, skips its first three fields and turns each remaining
    /// field into one drag from its first and third words, block and target cell: a field whose
    /// words are X, its image and 12 gives "drag X TileContainer_12; wait 1; ".
    /// </summary>
    static string Drops(string board) => string.Concat(Rows("boards.txt").First(r => r[0] == board).Skip(3).Select(f => f.Split(' ')).Select(f => $"drag {f[0]} TileContainer_{f[2]}; wait 1; "));

    static T Popup<T>(string name) where T : UIPopup => UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UIPopups/" + name)).GetComponent<T>();

    // The start kept running between commands: a player looks at `show` before the next move (the daily answer is random).
    sealed class Session(string prefs) : IDisposable
    {
        readonly Process process = Process.Start(new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), "--prefs", prefs })
            { WorkingDirectory = PlayerRun.Root, RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false });
        // Runs the commands; their output, up to the echo of a closing `wait 0`.
        public string Send(string script)
        {
            // Each "; " becomes a line break so every command sits on its own line, and the
            // trailing wait 0 is the marker the read loop stops at; the first echo of wait 0 ends
            // the reply.
            process.StandardInput.Write(script.Replace("; ", "\n") + "\nwait 0\n");
            process.StandardInput.Flush();
            string output = "", line;
            while ((line = process.StandardOutput.ReadLine()) != null && line != "> wait 0") output += line + "\n";
            return output;
        }
        public void Dispose() { process.StandardInput.Close(); process.WaitForExit(60000); process.Dispose(); }
    }

    static List<string[]> Rows(string file) => File.ReadAllLines(Path.Combine(PlayerRun.Root, "tools", "boards", file))
        .Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split('\t')).ToList();

    // The drops that rebuild the example picture shown: for each grid the cell sprites' checkerboard allows, the block
    // (in tray order, as the game drew the answer) and the cell its pivot goes to, found among pivots showing its image.
    static List<List<string>> Solve(string shown)
    {
        // Each match is one example tile: group 1 the board name before /Example, group 2 the tile
        // index, group 3 the checkerboard back digit, group 4 the AnswerTile sprite, which must
        // sit on the very next line because . stops at line breaks.
        MatchCollection cells = Regex.Matches(shown, @"(\w+)/Example/AnimationField/Example_Tile_(\d+) sprite back_block02_0(\d)\n.*AnswerTile sprite (\w+)");
        string[] picture = cells.Select(m => m.Groups[4].Value).ToArray();
        int n = picture.Length;
        // Block name to its cell offsets as column,row pairs: a second field "0,0 1,0 0,1" gives
        // {0,0}, {1,0} and {0,1}.
        Dictionary<string, int[][]> shapes = Rows("blocks.txt").ToDictionary(r => r[0], r => r[1].Split(' ').Select(o => o.Split(',').Select(int.Parse).ToArray()).ToArray());
        var blocks = Rows("boards.txt").First(r => r[0] == cells[0].Groups[1].Value).Skip(3).Select(f => f.Split(' ')).ToList();
        var answers = new List<List<string>>();
        // The snapshot does not give the grid's width, so every width from 3 to 9 is tried, and
        // each width that fits adds its own answer.
        for (int columns = 3; columns <= 9; columns++)
        {
            // A width is kept only if it divides n into 3 to 6 rows and each tile's back digit
            // equals 1 + (row + column) % 2: with 4 columns, tile 5 is row 1, column 1 and must
            // show back_block02_01, while tile 4 must show back_block02_02.
            if (n % columns != 0 || n / columns < 3 || n / columns > 6 || cells.Any(m => int.Parse(m.Groups[3].Value) != 1 + (int.Parse(m.Groups[2].Value) / columns + int.Parse(m.Groups[2].Value) % columns) % 2)) continue;
            // An offset that runs past the row's right edge gives n, which the c < n test below
            // rejects: with 4 columns and pivot 3, offset 1,0 gives n and offset 0,1 gives 7.
            int[] Cover(string block, int pivot) => shapes[block].Select(o => pivot % columns + o[0] < columns ? pivot + o[1] * columns + o[0] : n).ToArray();
            // For each block in tray order, the pivots that keep it on the board and put it over
            // at least one cell showing its image; this prunes the search in Fits.
            var choices = blocks.Select(b => Enumerable.Range(0, n).Where(p => Cover(b[0], p).All(c => c < n) && Cover(b[0], p).Any(c => picture[c] == b[1])).ToArray()).ToList();
            int[] pick = new int[blocks.Count];
            // Depth-first search over the blocks in order: it tries each of block i's pivots and
            // recurses, and the first full set that rebuilds the picture stays in pick and ends
            // the search for this width.
            bool Fits(int i)
            {
                if (i == blocks.Count)
                {
                    // Each cell stacks the images of the blocks covering it in tray order; an even
                    // count shows Tile_00 and an odd count the last image, so a cell under A, B
                    // and C shows C's image while one under A and B shows Tile_00.
                    var stacks = Enumerable.Range(0, n).Select(_ => new List<string>()).ToArray();
                    for (int b = 0; b < blocks.Count; b++) foreach (int c in Cover(blocks[b][0], pick[b])) stacks[c].Add(blocks[b][1]);
                    return stacks.Select(s => s.Count % 2 == 0 ? "Tile_00" : s[^1]).SequenceEqual(picture);
                }
                foreach (int p in choices[i]) { pick[i] = p; if (Fits(i + 1)) return true; }
                return false;
            }
            if (Fits(0)) answers.Add(blocks.Select((b, i) => $"drag {b[0]} TileContainer_{pick[i]}").ToList());
        }
        return answers;
    }

    [Fact]
    public void DailyTierPlaysToItsResultAndLocksUntilTomorrow()
    {
        string prefs = PlayerRun.NewPrefs();
        using (Session start = new Session(prefs))
        {
            string daily = PlayerRun.Shown(start.Send("wait 10; click ContainerText/Button; wait 2; click DailyMissionBtn; wait 1; show"));
            Assert.Contains("Container/Easy/BtnLabel label \"Hints x1\"", daily);
            Assert.Contains("Container/Easy/button/BtnLabel label \"Play\"", daily);
            Assert.Contains("Container/Normal/BtnLabel label \"Collect 10 stars to unlock\"", daily);
            Assert.Contains("Container/Normal/button/Lock sprite", daily);
            Assert.DoesNotContain("Container/Normal/button button", daily);
            string board = PlayerRun.Shown(start.Send("click Easy/button; wait 3; show"));
            string result = "";
            // Each width's answer is played in turn; a try that brings no UI_Daily_Result is
            // cleared with ResetBtn before the next one.
            foreach (List<string> drops in Solve(board))
            {
                result = PlayerRun.Shown(start.Send(string.Join("; ", drops) + "; wait 3; show"));
                if (result.Contains("\nUI_Daily_Result\n")) break;
                start.Send("click ResetBtn; wait 1");
            }
            Assert.Contains("\nUI_Daily_Result\n", result);
            Assert.Contains("Container/item/BtnLabel label \"1\"", result);
            Assert.Contains("Container/difficulty_Label label \"Easy\"", result);
            // Two shows in one reply: index 0 is the lobby after going home, index 1 the daily
            // popup opened from it.
            string lobby = start.Send("click Button_Home; wait 3; show; click DailyMissionBtn; wait 1; show");
            Assert.StartsWith("UI_SelectGroup\n", PlayerRun.Shown(lobby));
            Assert.Contains("SelectStage/Position_Hint/Label label \"1\"", PlayerRun.Shown(lobby));
            Assert.DoesNotContain("DailyMissionBtn/icon_hi", PlayerRun.Shown(lobby));
            Assert.DoesNotContain("Container/Easy/button button", PlayerRun.Shown(lobby, 1));   // played today: the countdown to midnight instead
            Assert.Matches("Container/Easy/button/BtnLabel label \"\\d+:\\d+\"", PlayerRun.Shown(lobby, 1));
        }
        File.Delete(prefs);
    }

    [Fact]
    public void AttendanceClaimsTheDaysSlotOncePerDay()
    {
        // Three days claimed, the last a month ago on this day of the month.
        string prefs = Saved(1, info => { info.attendance_Day = 3; info.LastAttendance_Date = DateTime.Now.AddMonths(-1).ToString(); });
        string run = PlayerRun.Run(prefs, "wait 10; show; click Day_04/TempButton; wait 1; show; click Container/Button; wait 1; show; quit");
        string before = PlayerRun.Shown(run, 0), got = PlayerRun.Shown(run, 1), after = PlayerRun.Shown(run, 2);
        Assert.Matches("^UI_SelectGroup\n(.|\n)*SelectStage/AttendanceBtn/icon_hi(.|\n)*\nUI_Attendance\n  Container/Title label \"Daily Check-in\"", before);
        // With 3 days claimed on an earlier date, Day 3 is checked and disabled, and Day 4, worth
        // +2, is the slot with a claim button.
        Assert.Contains("Day_03/001/check sprite \n  Container/Day_03/TempButton button off\n  Container/Day_04/Title label \"Day 4\"\n"
            + "  Container/Day_04/001/Bouns label \"+2\"\n  Container/Day_04/TempButton button on\n  Container/Day_04/GetButton", before);
        Assert.Contains("UI_GetItem\n  Container/Message label \"You got hints!\"\n  Container/item/BtnLabel label \"+2\"", got);
        Assert.Contains("Day_04/001/check sprite \n  Container/Day_04/TempButton button off\n", after);   // taken: checked, no Claim
        Assert.DoesNotContain("GetButton", after);
        Assert.Contains("SelectStage/Position_Hint/Label label \"2\"", after);
        Assert.DoesNotContain("AttendanceBtn/icon_hi", after);

        string again = PlayerRun.Shown(PlayerRun.Run(prefs, "wait 10; show; quit"));
        Assert.StartsWith("UI_SelectGroup\n", again);
        Assert.DoesNotContain("UI_Attendance", again);
        File.Delete(prefs);
    }

    [Fact]
    public void TwentiethStageAsksToRateUntilRated()
    {
        string prefs = Saved(19, info => info.LastAttendance_Date = DateTime.Now.ToString());
        string stage20 = "click Group_0; wait 2; click Element_1/Element_19; wait 3; " + Drops("Starter_20") + "wait 3; ";
        // Shows in order: 0 after the first clear and Button_Next, 1 after No Thanks, 2 after
        // clearing stage 20 again and pressing stargive at home, 3 after closing the reward.
        string run = PlayerRun.Run(prefs, "wait 10; " + stage20 + "click Container/Button; wait 1; click Button_Next; wait 1; show; click nothanks; wait 3; show; "
            + "back; wait 1; click Button_LEFT; wait 3; " + stage20 + "click Button_Home; wait 1; click stargive; wait 1; show; click Container/Button; wait 3; show; quit");
        Assert.Matches("UI_Rate\n  Container/Label label \"Enjoying the game?.*\n.*\n.*\"Rate Now\"\n.*\n.*\"No Thanks\"", PlayerRun.Shown(run, 0));
        Assert.DoesNotContain("UI_Rate", PlayerRun.Shown(run, 1));
        Assert.Contains("stageNumber label \"21\"", PlayerRun.Shown(run, 1));   // no thanks: on to the next stage
        Assert.Contains("UI_GetItem\n  Container/Message label \"You got hints!\"\n  Container/item/BtnLabel label \"+3\"", PlayerRun.Shown(run, 2));
        Assert.Contains("OpenURL http://play.google.com/store/apps/details?id=com.ELVELIA.blockpuzzle.googleplay.global\n", run);
        Assert.StartsWith("UI_SelectGroup\n", PlayerRun.Shown(run, 3));   // the rating went on home
        Assert.Contains("SelectStage/Position_Hint/Label label \"5\"", PlayerRun.Shown(run, 3));   // 2 for the first clear, 3 for rating

        string next = PlayerRun.Shown(PlayerRun.Run(prefs, "wait 10; " + stage20 + "click Button_Next; wait 3; show; quit"));
        Assert.DoesNotContain("UI_Rate", next);
        Assert.Contains("stageNumber label \"21\"", next);
        File.Delete(prefs);
    }

    [Fact]
    public void TiersOpenByTheirRuleAndOncePerDay()
    {
        PlayerRun.Fresh(null);
        GameManager game = GameManager.Get;
        UIDaily daily = Popup<UIDaily>("UI_Daily");
        // Calls Show before every reading, so each result follows the current GameManager state; a
        // tier reads "open" when its button object is active, followed by its label.
        string Tiers()
        {
            daily.Show();
            return string.Join(" | ", new[] { "Easy", "Normal", "Hard", "Hell" }.Select(tier =>
            {
                Transform button = daily.transform.Find("Container/" + tier + "/button");
                return (button.gameObject.activeSelf ? "open " : "") + daily.transform.Find("Container/" + tier + "/BtnLabel").GetComponent<UILabel>().text;
            }));
        }
        Assert.Equal("open Hints x1 | Collect 10 stars to unlock | Clear every stage of Starter to unlock | Clear every stage of Challenger to unlock", Tiers());
        (game.playerInfo.getStarCount, game.playerInfo.stageClearList["Stage_Group_11"]) = (39, Enumerable.Range(1, 39).ToList());
        Assert.Equal("open Hints x1 | open Hints x2 | Clear every stage of Starter to unlock | Clear every stage of Challenger to unlock", Tiers());
        game.playerInfo.stageClearList["Stage_Group_11"].Add(40);
        // Easy is marked as played now, Normal yesterday and Hard a month ago, so only the tier
        // played on today's date closes.
        game.SetLastDailyMissionTimer(DailyMissionType.Daily_Easy);
        game.Last_DailyMission_Normal_Date = DateTime.Now.AddDays(-1);
        game.Last_DailyMission_Hard_Date = DateTime.Now.AddMonths(-1);
        Assert.Equal("Hints x1 | open Hints x2 | open Hints x3 | Clear every stage of Challenger to unlock", Tiers());   // played today: closed
        string[] countdown = daily.transform.Find("Container/Easy/button/BtnLabel").GetComponent<UILabel>().text.Split(':');
        // The H:MM countdown in minutes minus the real minutes left must lie in [-1, 0], allowing
        // for dropped seconds: 3:25 with 205.6 minutes left gives -0.6.
        Assert.InRange(int.Parse(countdown[0]) * 60 + int.Parse(countdown[1]) - (DateTime.Today.AddDays(1) - DateTime.Now).TotalMinutes, -1, 0);   // to midnight
        Assert.Equal("Play", daily.transform.Find("Container/Normal/button/BtnLabel").GetComponent<UILabel>().text);
    }

    [Fact]
    public void AttendanceSlotIsTheDayCountModSevenOnANewDate()
    {
        PlayerRun.Fresh(null);
        GameManager game = GameManager.Get;
        UIAttendance attendance = Popup<UIAttendance>("UI_Attendance");
        // Sets the claimed-day count and last claim date, shows the popup again, and reads the
        // seven slots as v for checked, G for claimable (TempButton enabled and GetButton shown)
        // or - otherwise.
        string Slots(int days, DateTime last)
        {
            (game.playerInfo.attendance_Day, game.Last_Attendance_Date) = (days, last);
            attendance.Show();
            return string.Concat(Enumerable.Range(1, 7).Select(i => attendance.transform.Find($"Container/Day_0{i}")).Select(slot =>
                slot.Find("001/check").gameObject.activeSelf ? 'v' : slot.Find("TempButton").GetComponent<UIButton>().isEnabled && slot.Find("GetButton").gameObject.activeSelf ? 'G' : '-'));
        }
        Assert.Equal("G------", Slots(0, default));   // a new player
        // 9 days claimed yesterday: 9 % 7 = 2 slots are checked and slot 3 is claimable; the same
        // count claimed today leaves nothing to claim.
        Assert.Equal("vvG----", Slots(9, DateTime.Now.AddDays(-1)));
        Assert.Equal("vv-----", Slots(9, DateTime.Now));   // claimed today
        Assert.Equal("vvvvvvG", Slots(6, DateTime.Now.AddMonths(-1)));
        Assert.Equal("G------", Slots(7, DateTime.Now.AddDays(-1)));   // a new week
        Assert.Equal("Day 7 +3", attendance.transform.Find("Container/Day_07/Title").GetComponent<UILabel>().text + " " + attendance.transform.Find("Container/Day_07/001/Bouns").GetComponent<UILabel>().text);
    }

    [Fact]
    public void LobbyAnnouncesNewTiersAndEachTierPlaysABoardOfItsOwn()
    {
        // 40 Starter stages, 20 of Stage_Group_1 and 60 stars, enough for the script to play
        // Normal, Hard and Hell; clearing DailyMission_Open_Popup undoes Saved's setting, so the
        // lobby announces the open tiers again.
        string prefs = Saved(40, info => { info.stageClearList["Stage_Group_1"] = Enumerable.Range(1, 20).ToList(); info.getStarCount = 60;
            info.DailyMission_Open_Popup.Clear(); info.LastAttendance_Date = DateTime.Now.ToString(); });
        string run = PlayerRun.Run(prefs, "wait 10; show; click Container/Button; wait 1; show; "
            + "click DailyMissionBtn; wait 1; click Normal/button; wait 3; show; back; wait 1; click Button_LEFT; wait 3; "
            + "click DailyMissionBtn; wait 1; click Hard/button; wait 3; show; back; wait 1; click Button_LEFT; wait 3; "
            + "click DailyMissionBtn; wait 1; click Hell/button; wait 3; show; quit");
        Assert.Matches("DailyMissionBtn/icon_hi(.|\n)*\nUI_MessageBox_Panel\n  Container/Message label \"A new daily mission is open: Master!\"", PlayerRun.Shown(run, 0));
        Assert.DoesNotContain("UI_MessageBox_Panel", PlayerRun.Shown(run, 1));   // announced once
        string[] tiers = { "Normal", "Hard", "Hall" };
        for (int i = 0; i < 3; i++)
        {
            string board = PlayerRun.Shown(run, 2 + i);
            int cells = Regex.Matches(board, "AnswerTile sprite").Count, blocks = Regex.Matches(board, @"/Block/TILE_\d+/Tiles/Tile_0/").Count;
            Assert.Matches($"\n  Daily_{tiers[i]}_0\\d/Example/", board);
            // The grid size must suit the block count: under 6 blocks 9 to 30 cells, 6 or 7 blocks
            // 20 to 40, 8 or more 25 to 54; 7 blocks on a 5 by 6 grid of 30 cells pass.
            Assert.InRange(cells, blocks < 6 ? 9 : blocks < 8 ? 20 : 25, blocks < 6 ? 30 : blocks < 8 ? 40 : 54);   // the random grid fits the block count
        }
        File.Delete(prefs);
    }
}
