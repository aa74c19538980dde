/*
 * Plays the game in this process through scripted runs and checks what the screen showed and what
 * was logged. A script is a chain of steps such as wait, click, drag, back, show and quit.
 * PlayerRun.Run returns the run's output, and PlayerRun.Shown picks out a show snapshot by its
 * index. Solve and SavedPlayer build scripts and starting progress, so runs can begin mid-game
 * through the game's own save. The last facts call components and GameManager directly after
 * PlayerRun.Fresh, pinning down the rules behind the screens.
 */
using db;
using UnityEngine;

// Lobby, stage select, play, in-game tools, tutorials, achievements, analytics and Back in stage select and in a game
// through the start; then the rules they rest on.
[Collection("InProcessGame")]   // the saved players and the rules run the game in this process
public class PlayTests
{
    /// <summary>
    /// Ends in "; " so later steps can be appended straight after it.
    /// </summary>
    const string Lobby = "wait 10; click Container/Close; wait 1; ";   // a returning player closes the day's attendance

    // The drags that solve a board: each block onto its hint cell, from the tables helper's source.
    static string Solve(string board)
    {
        // Lines are tab-separated and matched on the board name plus a tab, so Starter_01 cannot
        // match a longer name. First throws when no line matches. From the fourth field on, each
        // field is space-separated with the block first and its cell third. A field with TILE_01
        // first and 4 third becomes "drag TILE_01 TileContainer_4; wait 1; ".
        string line = File.ReadLines(Path.Combine(PlayerRun.Root, "tools/boards/boards.txt")).First(l => l.StartsWith(board + "\t"));
        return string.Concat(line.Split('\t').Skip(3).Select(f => f.Split(' ')).Select(f => "drag " + f[0] + " TileContainer_" + f[2] + "; wait 1; "));
    }

    // A returning player with the tutorials of the cleared starter stages done (40's aside), saved through the game's own save.
    static string SavedPlayer(int starter, int group1 = 0, int hints = 0)
    {
        // Fresh gets the new prefs path before GameManager.Get is read, and SavePlayerInfo writes
        // the changes to that same file.
        string prefs = PlayerRun.NewPrefs();
        PlayerRun.Fresh(prefs);
        PlayerInfo info = GameManager.Get.playerInfo;
        // Relies on the enum's numeric values. With starter 9, ids up to 9 are marked done, and
        // Starter_Stage_40 is skipped so its tutorial can still run.
        foreach (TutorialID id in Enum.GetValues<TutorialID>().Where(id => (int)id <= starter && id != TutorialID.Starter_Stage_40)) info.tutorialState[id.ToString()] = true;
        // Starter clears go to Stage_Group_11; starter 3 gives the list 1, 2, 3.
        info.stageClearList["Stage_Group_11"] = Enumerable.Range(1, starter).ToList();
        if (group1 > 0) info.stageClearList["Stage_Group_1"] = Enumerable.Range(1, group1).ToList();
        (info.getStarCount, info.hint_Count) = (starter + group1, hints);
        info.DailyMission_Open_Popup.AddRange(Enum.GetNames<DailyMissionType>());   // no "new daily mission" boxes
        GameManager.Get.SavePlayerInfo();
        return prefs;
    }

    /// <summary>
    /// Checks only that each part appears somewhere, not their order.
    /// </summary>
    static void Has(string text, params string[] parts) { foreach (string part in parts) Assert.Contains(part, text); }

    [Fact]
    public void NewPlayerPlaysStageOneThroughItsTutorialAndARestartKeepsTheClear()
    {
        string prefs = PlayerRun.NewPrefs();
        // A new player's first session: intro, starter stage select, stage 1 with its tutorial,
        // the result, then stage 2. Each show adds the next snapshot, 0 to 4.
        string run = PlayerRun.Run(prefs, "wait 10; click ContainerText/Button; wait 2; show; click SelectStage/PlayBtn; wait 3; show; "
            + "drag TILE_01 TileContainer_4; wait 1; show; click ContainerText/Button; wait 3; " + Solve("Starter_01") + "wait 6; show; click Button_Next; wait 3; show; quit");
        Has(PlayerRun.Shown(run, 0), "UI_SelectStage\n  Title label \"Starter\"", "NowStage label \"Play Stage 1\"", "Element_1/Element_0 button on sprite s4_lever_01",
            "Element_1/Element_1 button off sprite s4_lever_04", "Element_1/Element_4/Position_Hint");
        Assert.DoesNotContain("Element_1/Element_3/Position_Hint", PlayerRun.Shown(run, 0));
        Has(PlayerRun.Shown(run, 1), "stageNumber label \"1\"", "Position_Hint_Btn/Label label \"FREE\"", "UI_Tutorial\n  ContainerText/Message label \"This is the picture");
        Has(PlayerRun.Shown(run, 2), "Block/TILE_01/Tiles/Tile_0/Shadow");   // held in the tray until the tutorial allows moves
        Has(PlayerRun.Shown(run, 3), "UI_Result\n", "Button_Next/NowStage label \"Stage #2\"");
        // The first clear logs a guest user and the starter group with stage number 1.
        Has(run, "[Firebase] LogEvent StageFirstClear UserID=guest-1 StageGroupName=Stage_Group_11 StageGroupNumber=1");
        Has(PlayerRun.Shown(run, 4), "stageNumber label \"2\"", "UI_Tutorial\n");

        // A second run on the same prefs. Element_2 is stage 3, not yet open. Element_1 is stage
        // 2, now open because stage 1's clear was kept.
        run = PlayerRun.Run(prefs, Lobby + "show; click Group_0; wait 2; show; click Element_1/Element_2; wait 3; back; wait 2; show; "
            + "click Group_0; wait 2; click Element_1/Element_1; wait 3; show; quit");
        // One cleared out of the starter group's 40 stages.
        Has(PlayerRun.Shown(run, 0), "Group_0/Group_Open/Total label \"1 / 40\"", "starBtn/Star_Label label \"1\"");
        Has(PlayerRun.Shown(run, 1), "Element_1/Element_0 button on sprite s4_lever_03", "Element_1/Element_1 button on sprite s4_lever_01", "NowStage label \"Play Stage 2\"");
        Assert.StartsWith("UI_SelectGroup\n", PlayerRun.Shown(run, 2));   // the locked stage did nothing; Back went to the lobby
        Has(PlayerRun.Shown(run, 3), "stageNumber label \"2\"");
        File.Delete(prefs);
    }

    [Fact]
    public void LockedGroupsOpenWhenTheirRuleHolds()
    {
        // Nine starter clears: Group_1 needs 10 stars, so the click on it does nothing. Clearing
        // stage 10 brings the tenth star.
        string prefs = SavedPlayer(9);
        string run = PlayerRun.Run(prefs, Lobby + "click SelectStage/GoogleBtn; wait 1; show; click Group_1; wait 2; click Group_0; wait 2; click SelectStage/PlayBtn; wait 3; "
            + Solve("Starter_10") + "wait 3; show; click Container/Button; wait 1; show; click Button_Home; wait 3; show; quit");
        Has(PlayerRun.Shown(run, 0), "Group_1 button off", "Group_1/Group_Star/Total label \"Collect 10 stars to unlock\"");
        Has(PlayerRun.Shown(run, 1), "stageNumber label \"10\"", "UI_GetItem\n", "item/BtnLabel label \"+1\"");   // first clear with hints: the reward first
        Assert.DoesNotContain("UI_Result", PlayerRun.Shown(run, 1));
        Has(PlayerRun.Shown(run, 2), "UI_Result\n");
        Has(run, "[Firebase] LogEvent GetItem UserID=guest-1 GetItemType=Reward GetItemCount=1", "[Platform] updateLeaderboard YOUR_LEADERBOARD_ID 10",
            "[Platform] unlockAchievements achievement_first_clear");
        // Ten stars open Group_1 with its 20 stages, and the lobby shows the one rewarded hint.
        Has(PlayerRun.Shown(run, 3), "Group_1 button on sprite selectstage_bar_01", "Group_1/Group_Open/Total label \"0 / 20\"", "Position_Hint/Label label \"1\"");
        File.Delete(prefs);

        // All 40 starters plus 19 Challenger stages. Clearing stage 20, the last of its single
        // page, shows the all-clear box and opens Group_2.
        prefs = SavedPlayer(40, 19);
        run = PlayerRun.Run(prefs, Lobby + "show; click Group_2; wait 2; click Group_1; wait 2; show; click SelectStage/PlayBtn; wait 3; "
            + Solve("Group1_20") + "wait 3; click Container/Button; wait 1; show; click Button_Home; wait 1; click nothanks; wait 3; show; quit");
        Has(PlayerRun.Shown(run, 0), "Group_2/Group_Group/Total label \"Clear every stage of Challenger to unlock\"");
        Has(PlayerRun.Shown(run, 1), "UI_SelectStage\n  Title label \"Challenger\"", "NowStage label \"Play Stage 20\"",
            "Element_1/Element_18 button on sprite s4_lever_03", "Element_1/Element_19 button on sprite s4_lever_01");
        Assert.DoesNotContain("Page/Element_2/", PlayerRun.Shown(run, 1));   // one page of 20
        Has(PlayerRun.Shown(run, 2), "Stage_ALL_Clear/BtnLabel label \"You cleared every stage in this group!\"");
        Has(PlayerRun.Shown(run, 3), "Group_2 button on sprite selectstage_bar_01", "Group_2/Group_Open/Total label \"0 / 20\"");
        File.Delete(prefs);
    }

    [Fact]
    public void ToolsUndoResetHintIdlePointerAndBackInAGame()
    {
        // Ten starter clears and one hint; Element_9 reopens the already cleared stage 10.
        // Snapshots 0 to 11 follow each show in order.
        string prefs = SavedPlayer(10, hints: 1);
        string run = PlayerRun.Run(prefs, Lobby + "click SelectStage/GoogleBtn; wait 1; click Group_0; wait 2; click Element_1/Element_9; wait 3; show; wait 10; show; drag TILE_05 TileContainer_11; wait 1; show; "
            + "drag TILE_03 TileContainer_1; wait 1; drag TILE_05 TileContainer_6; wait 1; show; click UndoBtn; wait 1; show; click ResetBtn; wait 1; show; "
            + "click Position_Hint_Btn; wait 1; show; back; wait 1; show; click Button_RIGHT; wait 1; show; " + Solve("Starter_10") + "wait 3; show; "
            + "click Button_Retry; wait 3; click BackBtn; wait 1; click Button_LEFT; wait 3; show; click Group_0; wait 2; click SelectStage/PlayBtn; wait 3; show; quit");
        // One letter per block in the order TILE_03, TILE_05: T when its shadow has the tray
        // sprite tile_shadow_02, otherwise B. So "BT" means TILE_03 is down and TILE_05 is in the
        // tray.
        string Tray(int n) => string.Concat(new[] { "TILE_03", "TILE_05" }.Select(b => PlayerRun.Shown(run, n).Contains(b + "/Tiles/Tile_0/Shadow sprite tile_shadow_02") ? "T" : "B"));
        Has(PlayerRun.Shown(run, 0), "Position_Hint_Btn button on sprite \n  Position_Hint_Btn/Label label \"1\"\n");
        Assert.DoesNotContain("Picking", PlayerRun.Shown(run, 0));
        Has(PlayerRun.Shown(run, 1), "\n  Picking sprite");   // HintTime idle: the pointer
        Assert.Equal(new[] { "TT", "BB", "BT", "TT" }, new[] { Tray(2), Tray(3), Tray(4), Tray(5) });   // off the grid goes back; undo; reset
        // The hint uses the only one: the count drops to 0, the button turns off and the pointer
        // shows.
        Has(PlayerRun.Shown(run, 6), "Position_Hint_Btn button off sprite \n  Position_Hint_Btn/Label label \"0\"\n", "\n  Picking sprite");
        Has(PlayerRun.Shown(run, 7), "UI_MessageBox_Panel\n  Container/Message label \"Leave this stage?");
        // Button_RIGHT closes the leave box and stays in the stage.
        Assert.DoesNotContain("UI_MessageBox_Panel", PlayerRun.Shown(run, 8));
        Has(PlayerRun.Shown(run, 9), "UI_Result\n");   // cleared before: no reward popup
        Assert.DoesNotContain("UI_GetItem", PlayerRun.Shown(run, 9));
        // Retry, then BackBtn and Button_LEFT lead back to the lobby.
        Assert.StartsWith("UI_SelectGroup\n", PlayerRun.Shown(run, 10));
        Has(PlayerRun.Shown(run, 11), "stageNumber label \"11\"", "Position_Hint_Btn button on sprite \n  Position_Hint_Btn/Label label \"FREE\"\n");   // no hints, yet free here
        Has(run, "achievement_first_undo", "achievement_first_reset", "achievement_first_hint", "achievement_first_clear",
            "[Firebase] LogEvent UseItem UserID=guest-1 StageGroupName=Stage_Group_11 StageGroupNumber=10 ItemCount=1",
            "[Firebase] LogEvent StageClear UserID=guest-1 StageGroupName=Stage_Group_11 StageGroupNumber=10");

        // Second run: stage 11, opened by the earlier clear, with no hints left. The final press
        // comes with every block placed wrongly.
        run = PlayerRun.Run(prefs, Lobby + "click SelectStage/GoogleBtn; wait 1; click Group_0; wait 2; click SelectStage/PlayBtn; wait 3; "
            + "click Position_Hint_Btn; wait 1; show; drag TILE_06 TileContainer_0; wait 1; drag TILE_03 TileContainer_3; wait 1; click UndoBtn; wait 1; "
            + "drag TILE_03 TileContainer_3; wait 1; drag TILE_08 TileContainer_6; wait 1; click Position_Hint_Btn; wait 1; quit");   // all down, wrong: no block to hint
        Has(PlayerRun.Shown(run), "stageNumber label \"11\"", "Position_Hint_Btn/Label label \"FREE\"", "\n  Picking sprite");   // free on a first starter clear
        Assert.DoesNotContain("unlockAchievements", run);   // the first hint and undo were saved as unlocked
        Assert.DoesNotContain("Exception", run);
        File.Delete(prefs);
    }

    [Fact]
    public void StarterTutorialsHighlightButtonsAndHoldOtherBlocks()
    {
        // Three starters done, so the run opens on stage 4, whose tutorial shows cloned Undo and
        // Reset buttons. Clearing it moves on to stage 5.
        string prefs = SavedPlayer(3);
        string run = PlayerRun.Run(prefs, Lobby + "click Group_0; wait 2; click SelectStage/PlayBtn; wait 3; show; click ContainerText/Button; wait 1; "
            + Solve("Starter_04") + "wait 3; click Button_Next; wait 3; show; click ContainerText/Button; wait 1; drag TILE_07 TileContainer_1; wait 1; show; quit");
        Has(PlayerRun.Shown(run, 0), "stageNumber label \"4\"", "CopyPanel/UndoBtn(Clone) button on", "CopyPanel/ResetBtn(Clone) button on");
        Has(PlayerRun.Shown(run, 1), "stageNumber label \"5\"", "UI_Tutorial\n  ContainerText/Message");
        Assert.DoesNotContain("(Clone)", PlayerRun.Shown(run, 1));   // the highlights of stage 4 are gone
        // The drag of TILE_07 is refused, leaving it held.
        Has(PlayerRun.Shown(run, 2), "Block/TILE_07/Tiles/Tile_0/Shadow", "CopyPanel/TILE_04/Tiles/Tile_0/Shadow", "\n  Picking sprite");   // only TILE_04 moves now
        File.Delete(prefs);
    }

    [Fact]
    public void StarterStage40TutorialGrantsInitHintCountOnce()
    {
        // play opens stage 40 from 39 starter clears and solves it. It is reused for a second run
        // on the same prefs.
        string prefs = SavedPlayer(39), play = Lobby + "click Group_0; wait 2; show; click SelectStage/PlayBtn; wait 3; " + Solve("Starter_40") + "wait 3; ";
        string run = PlayerRun.Run(prefs, play + "click Container/Button; wait 1; show; click ContainerText/Button; wait 1; click ContainerText/Button; wait 1; show; "
            + "click Button_Home; wait 1; click nothanks; wait 3; show; quit");
        Has(PlayerRun.Shown(run, 0), "NowStage label \"Play Stage 40\"", "Element_2/Element_19 button on sprite s4_lever_01");
        Has(PlayerRun.Shown(run, 1), "UI_Tutorial\n  ContainerText/Message label \"You cleared every Starter stage!");
        Assert.DoesNotContain("UI_Tutorial", PlayerRun.Shown(run, 2));
        Has(run, "[Firebase] LogEvent GetItem UserID=guest-1 GetItemType=Tutorial GetItemCount=5");
        Has(PlayerRun.Shown(run, 3), "Position_Hint/Label label \"7\"");   // 2 for the stage, 5 for the tutorial

        // Second run: the tutorial and its grant are not repeated, and the count stays 7.
        run = PlayerRun.Run(prefs, play + "show; quit");
        Assert.DoesNotContain("UI_Tutorial", PlayerRun.Shown(run, 1));
        Has(PlayerRun.Shown(run, 1), "Position_Hint_Btn/Label label \"7\"");
        File.Delete(prefs);
    }

    [Fact]
    public void StackedTilesCancelInPairs()
    {
        // Fresh is given null rather than a prefs file before components are built directly.
        PlayerRun.Fresh(null);
        TileContainer cell = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Tile/TileContainer")).GetComponent<TileContainer>();
        Tile[] tiles = new[] { "Tile_01", "Tile_02", "Tile_03" }.Select(image =>
        {
            Tile tile = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Tile/TILE_01")).GetComponent<BlockInfo>().ArrayTile[0];
            tile.SetImage(image);
            return tile;
        }).ToArray();
        List<string> shown = new List<string>();
        // Trace: Tile_01 shows alone. Tile_02 on top of it shows Tile_00 and hides the first tile.
        // Tile_03 then shows. Taking Tile_03 out brings back Tile_00, and taking Tile_01 out
        // leaves Tile_02 showing and active.
        foreach (Tile tile in tiles) { cell.ContainerIn(tile); shown.Add(cell.GetImageName()); }
        Assert.False(tiles[0].gameObject.activeSelf);
        cell.ContainerOut(tiles[2]);
        cell.ContainerOut(tiles[2]);   // a tile not in the stack is ignored
        shown.Add(cell.GetImageName());
        cell.ContainerOut(tiles[0]);
        shown.Add(cell.GetImageName());
        Assert.Equal(new[] { "Tile_01", "Tile_00", "Tile_03", "Tile_00", "Tile_02" }, shown);
        Assert.True(tiles[1].gameObject.activeSelf);
    }

    [Fact]
    public void BoardSnapsWithinACellWhereverItIsPlaced()
    {
        PlayerRun.Fresh(null);
        Board board = new GameObject("Board").AddComponent<Board>();
        // The board sits away from the origin. Points 30 and 100 units from the given position
        // fall inside and outside a cell.
        board.transform.position = new Vector3(500, 0);
        Assert.Equal((true, false), (board.GetTileContainer(new Vector3(530, 0), new Vector3(500, 0)), board.GetTileContainer(new Vector3(600, 0), new Vector3(500, 0))));
    }

    [Fact]
    public void ClearStateAndNextIndexFollowTheClearList()
    {
        PlayerRun.Fresh(null);
        GameManager game = GameManager.Get;
        Assert.Null(game.m_cElveliaUser);   // no platform user yet: a clear still logs its event
        (int, StageState) At(string group, int n) => (game.GroupLastIndex(group), game.StageClearState(group, n));
        // Nothing cleared: next index 1, stage 1 playable, stage 2 not.
        Assert.Equal(new[] { (1, StageState.Play), (1, StageState.NoPlay) }, new[] { At("Stage_Group_1", 1), At("Stage_Group_1", 2) });
        for (int n = 1; n <= 19; n++) game.GroupADD("Stage_Group_1", n);
        game.GroupADD("Stage_Group_1", 19);   // a second clear adds no star
        Assert.Equal(19, game.playerInfo.getStarCount);
        // After 19 clears the next index is 20: stage 19 is Clear and stage 20 Play.
        Assert.Equal(new[] { (20, StageState.Clear), (20, StageState.Play) }, new[] { At("Stage_Group_1", 19), At("Stage_Group_1", 20) });
        Assert.Equal((true, false), (game.ClearStageFirst("Stage_Group_1", 20), game.ClearStageFirst("Stage_Group_1", 19)));
        game.GroupADD("Stage_Group_1", 20);
        // Clearing the last stage adds its star but keeps the index at 20, and it is no longer a
        // first clear.
        Assert.Equal((20, 20, false), (game.playerInfo.getStarCount, game.GroupLastIndex("Stage_Group_1"), game.ClearStageFirst("Stage_Group_1", 20)));
        // Set directly without GroupADD: 39 starter clears make 40 the next index.
        game.playerInfo.stageClearList["Stage_Group_11"] = Enumerable.Range(1, 39).ToList();
        Assert.Equal(new[] { (40, StageState.Clear), (40, StageState.Play) }, new[] { At("Stage_Group_11", 39), At("Stage_Group_11", 40) });
        // A group with nothing cleared answers index 1 and NoPlay for stage 2.
        Assert.Equal((1, StageState.NoPlay), At("Stage_Group_2", 2));
    }
}
