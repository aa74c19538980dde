/*
 * Runs one puzzle stage screen. It picks a fixed or daily stage from the popup arguments,
 * deserializes that stage's board data, builds the example grid, the answer grid and the movable
 * tiles under a root object named after the stage prefab, and hands the data to a Board component.
 * For daily missions it first rolls a random grid size, then keeps placing tiles at random until
 * the example picture shows every tile. Play input is ignored until the intro countdown in Update
 * ends, and again once the reward message arrives. Game events from EventManager drive hints,
 * results, retry, next stage, tutorials and the rewarded-ad cooldown.
 */
using db;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class UIGame : UIPopup, IEventListener
{
    /// <summary>
    /// Number of paid hints used on the current stage. SetStage resets it to zero, and
    /// OpenResultPopup reports it to analytics only when it is above zero.
    /// </summary>
    private int useItemCount;

    /// <summary>
    /// Gate for player input. Hint, home, reset and undo return early while it is false. Update
    /// sets it once the intro countdown ends, and the RewardMessage event clears it.
    /// </summary>
    private bool isStart;

    private bool isExample;

    /// <summary>
    /// Seconds left before input opens. SetAnimationPlay sets it to 1.1, which is before the 1.5
    /// second appear clip finishes.
    /// </summary>
    private float exampleTime;

    private bool isEffectSound;

    /// <summary>
    /// Seconds until the intro sound plays and the tutorial check runs. SetAnimationPlay sets it to
    /// 0.7.
    /// </summary>
    private float effectSoundTime;

    private Board board;

    private UILabel label_Example_Stage;

    private UILabel label_Stage_Title;

    private UILabel label_Stage_Number;

    private UILabel label_Position_Hint;

    private UILabel label_ADS;

    private UIButton button_Position_Hint;

    private UIButton button_ADS;

    private UISprite finishMessage;

    private UISprite exampleBlack;

    private UISprite pickingImage;

    private UISprite hint_effect_Image;

    /// <summary>
    /// Board data shared by every builder method and by Board. It is replaced by LoadData on each
    /// SetStage and nulled by ResetData.
    /// </summary>
    private BoardInfo boardInfo;

    private StageInfo stageInfo;

    private Animation exampleAnim;
    
    protected override void OnAwake()
    {
        base.OnAwake();
        // Each button is found by its child path under this popup. Later code uses the cached
        // references, so these paths must exist in the prefab.
        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(base.transform, "BackBtn"), SystemMessageHomePopup);
        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(base.transform, "ResetBtn"), TileAllReset);
        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(base.transform, "UndoBtn"), TileUndo);
        button_ADS = Utility.GetComponent<UIButton>(base.transform, "Ads");
        UIEventDelegateUtils.SetOnClick(button_ADS, ViewAD);
        label_ADS = Utility.GetComponent<UILabel>(base.transform, "Ads/Label");
        button_Position_Hint = Utility.GetComponent<UIButton>(base.transform, "Position_Hint_Btn");
        UIEventDelegateUtils.SetOnClick(button_Position_Hint, SetPositionHint);
        label_Position_Hint = Utility.GetComponent<UILabel>(base.transform, "Position_Hint_Btn/Label");
        hint_effect_Image = Utility.GetComponent<UISprite>(base.transform, "Position_Hint_Btn/effect");
        label_Stage_Title = Utility.GetComponent<UILabel>(base.transform, "stageTitle");
        label_Stage_Number = Utility.GetComponent<UILabel>(base.transform, "stageNumber");
        finishMessage = Utility.GetComponent<UISprite>(base.transform, "FinishMessage");
        Utility.SetVisible(finishMessage, false);
        pickingImage = Utility.GetComponent<UISprite>(base.transform, "Picking");
    }

    protected override void OnShow()
    {
        Utility.SetVisible(pickingImage, false);
        Utility.SetVisible(hint_effect_Image, false);
        base.OnShow();
        // One argument means a daily mission id, and two mean a group and an index inside it. With
        // any other count stageInfo keeps its previous value and SetStage rebuilds that stage.
        switch (args.Length) {
            case 1:
                DB_DailyMission dailyMission = TableDailyMission.Get.GetDailyMission((DailyMissionType)Convert.ToInt32(args[0]));
                stageInfo = new StageInfo();
                // For a daily stage the number holds the mission's daily group as an int.
                // OpenResultPopup is not reached for daily stages, because the Reward event sends
                // them to the daily result popup instead.
                stageInfo.number = (int)dailyMission.dailyGroupType;
                stageInfo.prefabName = dailyMission.prefabName;
                stageInfo.isDaily = true;
                break;
            case 2:
                DB_Stage stage = TableStage.Get.GetStage((GroupType)Convert.ToInt32(args[0]), System.Convert.ToInt32(args[1]));
                stageInfo = new StageInfo();
                stageInfo.number = stage.groupIndex;
                stageInfo.groupType = stage.groupType;
                stageInfo.prefabName = stage.prefabName;
                stageInfo.isDaily = false;
                break;
            default :
                break;
        }
        SetStage();
    }

    private void Update()
    {
        // Counts down by frame time and clamps at zero, so the equality test below is hit exactly
        // once per countdown.
        if (isExample) {
            exampleTime = Mathf.Max(0, exampleTime - Time.deltaTime);
            if (exampleTime == 0) {
                isStart = true;
                isExample = false;
                Utility.SetVisible(exampleBlack, false);
            }
        }
        // Started together with the intro animation. When it reaches zero it plays the star sound
        // once and may start a tutorial.
        if (isEffectSound) {
            effectSoundTime = Mathf.Max(0, effectSoundTime - Time.deltaTime);
            if (effectSoundTime == 0) {
                isEffectSound = false;
                SoundManager.Get.PlaySFX("Get_star_ingredient");
                SetTutorial();
            }
        }
        // While the ad button is disabled, the countdown label is refreshed every frame. SetADTime
        // also re-enables the button once the cooldown has passed.
        if (!button_ADS.isEnabled) {
            SetADTime();
        }
    }

    private void SetTutorial()
    {
        // Only stages 2 to 7 of this group start a tutorial here, with the stage number cast
        // directly to the tutorial id. Stage 1 is handled in AnimateExampleField.
        if (stageInfo.groupType == GroupType.Stage_Group_11 && stageInfo.number >= 2 && stageInfo.number <= 7) {
            TutorialManager.Get.StartTutorial((TutorialID)stageInfo.number);
        }
    }

    private void SetStage()
    {
        // The board must exist before the labels are set, because label_Example_Stage is only
        // found inside the example field that CreateGameBoard instantiates.
        CreateGameBoard();
        CreateParticle();
        if (!stageInfo.isDaily) {
            label_Stage_Title.text = TableText.Get.GetUIText("Stage");
            label_Stage_Number.text = stageInfo.number.ToString();
            label_Example_Stage.text = string.Format("{0}{1}", TableText.Get.GetUIText("Stage"), stageInfo.number);
        } else {
            label_Stage_Title.text = TableText.Get.GetUIText("dailyMission");
            label_Stage_Number.text = string.Empty;
            label_Example_Stage.text = TableText.Get.GetUIText("dailyMission");
        }
        Utility.SetVisible(finishMessage, false);
        SetADTime();
        // Resets the per-stage hint count, because retry and next stage reuse this popup without
        // calling OnShow.
        useItemCount = 0;
        SetStateHintButton();
    }

    private void SetStateHintButton()
    {
        // Starter stages that ClearStageFirst reports true for get a free hint. In that case the
        // label shows FREE, and the button is enabled whatever the hint count.
        if (stageInfo.groupType == GroupType.Stage_Group_11 && GameManager.Get.ClearStageFirst(stageInfo.groupType.ToString(), stageInfo.number)) {
            label_Position_Hint.text = TableText.Get.GetUIText("FREE");
            button_Position_Hint.isEnabled = true;
        } else {
            label_Position_Hint.text = GameManager.Get.playerInfo.hint_Count.ToString();
            button_Position_Hint.isEnabled = GameManager.Get.playerInfo.hint_Count != 0;
        }
    }  

    private void SetPositionHint()
    {
        // Also reached through the CLICK_TUTORIAL_HINT event, so the same gate applies to
        // tutorial-driven hints.
        if (!isStart) {
            return;
        }
        // The free-hint test repeats the one in SetStateHintButton. Only a paid hint lowers the
        // stored count, adds to useItemCount and saves the player data.
        if (!(stageInfo.groupType == GroupType.Stage_Group_11 && GameManager.Get.ClearStageFirst(stageInfo.groupType.ToString(), stageInfo.number))) {
            GameManager.Get.playerInfo.hint_Count -= 1;
            useItemCount += 1;
            GameManager.Get.SavePlayerInfo();
        }
        // Runs for free and paid hints alike. It then refreshes the button, so the label drops to
        // the new count, and at zero the button turns off.
        SetHintEffect();
    }

    private void SetHintEffect()
    {
        board.SetPositionHint();
        SetStateHintButton();
        AchievementManager.Get.CheckHintUse();
    }

    private void SystemMessageHomePopup()
    {
        if (!isStart) {
            return;
        }
        // The first callback confirms leaving. It hides particles and fades out, then ClickHome
        // tears the stage down. The second button only closes the box so play continues.
        MessageBox.Show(TableText.Get.GetUIText("GameEnd"), delegate() {
            ParticleManager.Get.Hide();
            FadeController.Instance.StartFadeInOut(ClickHome);
            MessageBox.Hide(); 
            return;
        }, "GameOut", MessageBox.Hide, "continue");  
    }

    private void TileAllReset()
    {
        if (!isStart) {
            return;
        }
        // Ignored before the intro ends. The achievement check runs on every accepted press.
        board.TileAllReset();
        AchievementManager.Get.CheckTileReset();
    }

    private void TileUndo()
    {
        if (!isStart) {
            return;
        }
        board.TileUndo();
        AchievementManager.Get.CheckTileBack();
    }

    private void ResetData()
    {
        // Clears the lists before dropping the reference, so any other holder of the same
        // BoardInfo also sees empty lists.
        boardInfo.listAnswerHint.Clear();
        boardInfo.listAnswerPosition.Clear();
        boardInfo.listTileInfo.Clear();
        boardInfo = null; 
        // Tiles are hidden through TileManager before the stage root is destroyed. Board sits on
        // that root, so the Answer, Block and example children go with it.
        TileManager.Get.Hide();
        UnityEngine.Object.Destroy(board.gameObject);
    }

    private void ClickHome()
    {
        ResetData();
        // Leaves the game for the group selection screen once teardown is done.
        ScreenManager.Get().ScreenEnter(ScreenElement.ScreenSelectGroup);
    }

    private void LoadData()
    {
        // The board data is a TextAsset under Resources/Board, named by the stage prefab. Its
        // bytes are deserialized as a BoardInfo with BinaryFormatter.
        TextAsset textAsset = Resources.Load(string.Format("Board/{0}", stageInfo.prefabName), typeof(TextAsset)) as TextAsset;
        BinaryFormatter serializer = new BinaryFormatter();
        MemoryStream memory = new MemoryStream(textAsset.bytes);
        boardInfo = (BoardInfo)serializer.Deserialize(memory);
    }

    private void CreateRandomBlock()
    {
        int nMin = 0;
        int nMax = 0;
        // Tile count sets the allowed cell area for the random grid. For example, 6 tiles allow 20
        // to 40 cells.
        switch (boardInfo.listTileInfo.Count) {
            case 3:
            case 4:
            case 5:
                nMin = 9;
                nMax = 30;
                break;
            case 6:
            case 7:
                nMin = 20;
                nMax = 40;
                break;
            case 8:
            case 9:
            case 10:
                nMin = 25;
                nMax = 54;
                break;
        }
        List<int> rows = new List<int>();
        for (int i = 3; i <= 6; i++)
        {
            rows.Add(i);
        }
        List<int> columns = new List<int>();
        for (int j = 3; j <= 9; j++)
        {
            columns.Add(j);
        }
        // Draws a rows-by-columns pair until the area fits. With 6 tiles, 3 by 5 gives 15 and is
        // redrawn, while 4 by 6 gives 24 and is kept. Rows range over 3 to 6 and columns over 3 to
        // 9.
        do {
            boardInfo.nRow = rows[UnityEngine.Random.Range(0, rows.Count)];
            boardInfo.nColumn = columns[UnityEngine.Random.Range(0, columns.Count)];
        } while (nMin > boardInfo.nRow * boardInfo.nColumn || nMax < boardInfo.nRow * boardInfo.nColumn);
        // The example picture shrinks as rows grow: 3 rows give 0.8, 4 give 0.6, 5 give 0.5, and 6
        // give 0.4.
        switch (boardInfo.nRow) {
            case 3:
                boardInfo.fExampleScaleX = 0.8f;
                boardInfo.fExampleScaleY = 0.8f;
                break;
            case 4:
                boardInfo.fExampleScaleX = 3 / 5.0f;
                boardInfo.fExampleScaleY = 3 / 5.0f;
                break;
            case 5:
                boardInfo.fExampleScaleX = 1 / 2.0f;
                boardInfo.fExampleScaleY = 1 / 2.0f;
                break;
            case 6:
                boardInfo.fExampleScaleX = 2 / 5.0f;
                boardInfo.fExampleScaleY = 2 / 5.0f;
                break;
            default :
                break;
        }
        // Replaces the loaded answer cells with one blank cell per grid slot. The names must match
        // the row-major TileContainer names that LoadFileCreateBlock gives the answer grid.
        boardInfo.listAnswerPosition.Clear();
        for (int i = 0; i < boardInfo.nRow * boardInfo.nColumn; i++)
        {
            AnswerPosition answerPosition = new AnswerPosition();
            answerPosition.strAnswerPostion = string.Format("TileContainer_{0}", i);
            answerPosition.strTileName = "Tile_00";
            answerPosition.strImageNameAnswer = "Tile_00";
            answerPosition.strImageNameAnswerList.Clear();
            boardInfo.listAnswerPosition.Add(answerPosition);
        }
    }

    private void ArrangeTile()
    {
        // Each try resets every answer cell and the hint list, then redraws the example. The loop
        // ends only when the placement leaves every tile visible somewhere in the example.
        do {
            boardInfo.listAnswerHint.Clear();
            for (int i = 0; i < boardInfo.nRow * boardInfo.nColumn; i++) {
                boardInfo.listAnswerPosition[i].Init(string.Format("TileContainer_{0}", i));
            }
            SetExampleSprite();
        } while (!ArrangeTileExampleOverlap(boardInfo.listTileInfo.Count));
    }

    /// <summary>
    /// Places each tile at a random answer cell where all of its squares land on the grid, and
    /// records the images that stack on each cell. Returns whether every tile still shows in at
    /// least one cell. nCount is the number of tiles, and a cell already covered by every tile is
    /// skipped.
    /// </summary>
    private bool ArrangeTileExampleOverlap(int nCount)
    {
        int nCorrectPosition = 0;
        Vector3 tilePosition;
        Vector3 tileLocalScale;
        bool isCorrect = true;
        bool[] correctValue;
        int[] arrangeValue;
        string imageName = string.Empty;
        Transform tileTransform;
        // The answer grid under the stage root. Tile squares are matched against the world
        // positions of its cells.
        Transform answer = Utility.GetComponent<Transform>(this.transform, string.Format("{0}/Answer", stageInfo.prefabName));
        for (int i = 0; i < boardInfo.listTileInfo.Count; i++) {
            tileTransform = boardInfo.listTileInfo[i].transformTile;
            // Saves the tile's real placement so that trial moves can be undone after the loop.
            tilePosition = tileTransform.position;
            tileLocalScale = tileTransform.localScale;
            do {
                nCorrectPosition = UnityEngine.Random.Range(0, boardInfo.nRow * boardInfo.nColumn);
                tileTransform.position = Utility.GetComponent<Transform>(answer, boardInfo.listAnswerPosition[nCorrectPosition].strAnswerPostion).position;
                tileTransform.localScale = Vector3.one;
                // A tile's squares are the children of its first child. Each square records
                // whether it found a cell and which one.
                correctValue = new bool[tileTransform.GetChild(0).childCount];
                arrangeValue = new int[tileTransform.GetChild(0).childCount];
                for (int j = 0; j < tileTransform.GetChild(0).childCount; j++) {
                    for (int k = 0; k < boardInfo.listAnswerPosition.Count; k++) {
                        // The first matching cell wins. correctValue keeps the last test result,
                        // so it ends false when no cell matches.
                        if (boardInfo.listAnswerPosition[k].strImageNameAnswerList.Count == nCount)
                            continue;
                        correctValue[j] = board.GetTileContainer(tileTransform.GetChild(0).GetChild(j).position, Utility.GetComponent<Transform>(answer, boardInfo.listAnswerPosition[k].strAnswerPostion).position);
                        if (correctValue[j]) {
                            arrangeValue[j] = k;
                            imageName = boardInfo.listTileInfo[i].strTileImageName;
                            boardInfo.listAnswerPosition[k].strImageNameAnswerList.Add(imageName);
                            // Stacked images cancel in pairs. A cell covered once shows that
                            // tile's image, and a second cover turns it back to Tile_00. strTile
                            // names the tile only while the cell shows this tile's image.
                            boardInfo.listAnswerPosition[k].strImageNameAnswer = boardInfo.listAnswerPosition[k].strImageNameAnswerList.Count % 2 == 0 ? "Tile_00" : imageName;
                            if (boardInfo.listAnswerPosition[k].strImageNameAnswer.Equals(imageName)) {
                                boardInfo.listAnswerPosition[k].strTile = boardInfo.listTileInfo[i].strTileName;
                            } else {
                                boardInfo.listAnswerPosition[k].strTile = string.Empty;
                            }
                            break;
                        }
                    }
                }
                isCorrect = true;
                for (int j = 0; j < correctValue.Length; j++) {
                    isCorrect &= correctValue[j];
                }
                // Every square landed, so the placement stands and becomes a hint: the tile, the
                // answer cell it went to and its image.
                if (isCorrect) {
                    AnswerHint answerHint = new AnswerHint();
                    answerHint.strTile = tileTransform.name;
                    answerHint.strAnswerPostion = Utility.GetComponent<Transform>(answer, boardInfo.listAnswerPosition[nCorrectPosition].strAnswerPostion).name;
                    answerHint.strTileName = boardInfo.listTileInfo[i].strTileImageName;
                    boardInfo.listAnswerHint.Add(answerHint);
                } else {
                    // A partial fit rolls back only the cells this try changed. Each drops its
                    // last image, has its shown image recomputed from the parity of what is left,
                    // and loses its tile name.
                    int index = 0;
                    for (int j = 0; j < arrangeValue.Length; j++) {
                        if (correctValue[j]) {
                            index = arrangeValue[j];
                            if (boardInfo.listAnswerPosition[index].strImageNameAnswerList.Count > 0)
                                boardInfo.listAnswerPosition[index].strImageNameAnswerList.RemoveAt(boardInfo.listAnswerPosition[index].strImageNameAnswerList.Count - 1);
                            boardInfo.listAnswerPosition[index].strImageNameAnswer = boardInfo.listAnswerPosition[index].strImageNameAnswerList.Count % 2 == 0 ? "Tile_00" : boardInfo.listAnswerPosition[index].strImageNameAnswerList[boardInfo.listAnswerPosition[index].strImageNameAnswerList.Count - 1];
                            boardInfo.listAnswerPosition[index].strTile = string.Empty;
                        }
                    }
                }
            } while (!isCorrect);
            // Restores the real tile after the trial, since trials only move the tile to test cell
            // positions.
            tileTransform.position = tilePosition;
            tileTransform.localScale = tileLocalScale;
        }
        // Draws the final example, then checks that every tile still owns at least one cell
        // showing its own image. A tile fully covered by others fails the placement.
        SetExampleSprite();
        bool[] result = new bool[boardInfo.listTileInfo.Count];
        for (int i = 0; i < boardInfo.listTileInfo.Count; i++) {
            for (int j = 0; j < boardInfo.listAnswerPosition.Count; j++) {
                if (boardInfo.listTileInfo[i].strTileName.Equals(boardInfo.listAnswerPosition[j].strTile) && boardInfo.listTileInfo[i].strTileImageName.Equals(boardInfo.listAnswerPosition[j].strImageNameAnswer)) {
                    result[i] = true;
                    break;
                }
            }
        }
        isCorrect = true;
        for (int i = 0; i < result.Length; i++) {
            isCorrect &= result[i];
        }
        return isCorrect;
    }

    /// <summary>
    /// Order matters. The data loads first, and daily boards replace the grid size and answer cells
    /// before any grid is built. Tiles are created before ArrangeTile, because it moves their
    /// transforms. Hint tiles are created last, from the hints ArrangeTile produced.
    /// </summary>
    private void CreateGameBoard()
    {
        LoadData();
        if (stageInfo.isDaily)
            CreateRandomBlock();
        LoadFileCreateBoard();
        // Builds the same row-major grid twice: once as the example picture inside the animated
        // field, and once as the answer cells under Answer.
        LoadFileCreateBlock(boardInfo.nRow, boardInfo.nColumn, "Example_Tile", string.Format("{0}/Example/AnimationField", stageInfo.prefabName), "Example_Tile_{0}", "back_block02_0{0}");
        LoadFileCreateBlock(boardInfo.nRow, boardInfo.nColumn, "TileContainer", string.Format("{0}/Answer", stageInfo.prefabName), "TileContainer_{0}", "back_block01_0{0}");
        LoadFileCreateTile();
        if (stageInfo.isDaily)
            ArrangeTile();
        // For fixed stages this draws the answer images straight from the loaded data. For daily
        // stages ArrangeTile has already drawn them.
        SetExampleSprite();
        LoadFileCreateHintTile();
        // Board receives the data only after the hint tiles are attached, because
        // LoadFileCreateHintTile fills their transforms in boardInfo.
        board.Init(boardInfo);
    }

    private void CreateParticle()
    {
        ParticleManager.Get.Show("Particle_Snow");
        ParticleManager.Get.Show("Particle_Box");
    }

    private void LoadFileCreateBoard()
    {
        // The root is named after the prefab, and later lookups by path such as
        // "{prefabName}/Answer" and "{prefabName}/Block" depend on that name and the child names
        // below.
        Transform transformBoardParent = CreateTransform(transform, Vector3.zero, stageInfo.prefabName, Vector3.one);
        board = transformBoardParent.gameObject.AddComponent<Board>();
        AnimateExampleField(transformBoardParent);
        CreateTransform(transformBoardParent, new Vector3(boardInfo.fAnswerPosX, boardInfo.fAnswerPosY), "Answer", Vector3.one);
        CreateTransform(transformBoardParent, new Vector3(boardInfo.fBlockPosX, boardInfo.fBlockPosY), "Block", Vector3.one);
    }

    private void AnimateExampleField(Transform transformParent)
    {
        // The example field comes from TileManager under the stage root. Its BlackPanel dimmer is
        // shown at once and stays up until the intro countdown ends.
        Transform transformExampleField = TileManager.Get.Show("Example", transformParent).transform;
        exampleBlack = Utility.GetComponent<UISprite>(transformExampleField, "BlackPanel");
        Utility.SetVisible(exampleBlack, true);
        exampleAnim = Utility.GetComponent<Animation>(transformExampleField, "AnimationField");
        label_Example_Stage = Utility.GetComponent<UILabel>(transformExampleField, "Stage");
        AnimationClip animationClip = new AnimationClip();
        // Each curve holds the answer grid's position or scale for the first second, then
        // overshoots to 105% at 1.2 s, dips to 95% at 1.35 s and settles at 1.5 s. For example, an
        // example scale of 0.5 runs 1, 1, 0.525, 0.475, 0.5.
        AnimationCurve curve_PosX = new AnimationCurve(new Keyframe(0, boardInfo.fAnswerPosX), new Keyframe(1, boardInfo.fAnswerPosX), new Keyframe(1.2f, boardInfo.fExamplePosX * 1.05f), new Keyframe(1.35f, boardInfo.fExamplePosX * 0.95f), new Keyframe(1.5f, boardInfo.fExamplePosX));
        AnimationCurve curve_PosY = new AnimationCurve(new Keyframe(0, boardInfo.fAnswerPosY), new Keyframe(1, boardInfo.fAnswerPosY), new Keyframe(1.2f, boardInfo.fExamplePosY * 1.05f), new Keyframe(1.35f, boardInfo.fExamplePosY * 0.95f), new Keyframe(1.5f, boardInfo.fExamplePosY));
        AnimationCurve curve_ScaleX = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1), new Keyframe(1.2f, boardInfo.fExampleScaleX * 1.05f), new Keyframe(1.35f, boardInfo.fExampleScaleX * 0.95f), new Keyframe(1.5f, boardInfo.fExampleScaleX));
        AnimationCurve curve_ScaleY = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1), new Keyframe(1.2f, boardInfo.fExampleScaleY * 1.05f), new Keyframe(1.35f, boardInfo.fExampleScaleY * 0.95f), new Keyframe(1.5f, boardInfo.fExampleScaleY));
        // Legacy clips are required for playback through the Animation component. An empty path
        // makes the curves drive the AnimationField transform itself.
        animationClip.legacy = true;
        animationClip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", curve_PosX);
        animationClip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", curve_PosY);
        animationClip.SetCurve(string.Empty, typeof(Transform), "localScale.x", curve_ScaleX);
        animationClip.SetCurve(string.Empty, typeof(Transform), "localScale.y", curve_ScaleY);
        exampleAnim.AddClip(animationClip, "appear");
        // When the first starter tutorial starts, the field is parked over the answer grid and
        // nothing plays. The TUTORIAL_INTRO event calls SetAnimationPlay later, so isStart stays
        // false until then.
        if (stageInfo.groupType == GroupType.Stage_Group_11 && stageInfo.number == 1 && TutorialManager.Get.StartTutorial(TutorialID.Starter_Stage_01)) {
            exampleAnim.transform.localPosition = new Vector3(boardInfo.fAnswerPosX, boardInfo.fAnswerPosY);
        } else {
            SetAnimationPlay();
        }
    }

    private void SetAnimationPlay()
    {
        // Starts both countdowns that Update runs: input opens after 1.1 s, and the sound and
        // tutorial check follow after 0.7 s.
        isExample = true;
        exampleTime = 1.1f;
        exampleAnim.Play("appear");
        exampleBlack.alpha = 0.5f;
        Utility.UITweenAlpha(exampleBlack.transform);
        isEffectSound = true;
        effectSoundTime = 0.7f;
        Utility.UITweenScale(label_Example_Stage.transform);
        Utility.UITweenAlpha(label_Example_Stage.transform);
    }

    /// <summary>
    /// Sets the parent first and then the local scale and position, so the values are relative to
    /// the parent.
    /// </summary>
    private Transform CreateTransform(Transform transformParent, Vector3 vectorLocalPosition, string strName, Vector3 vectorLocalScale)
    {
        GameObject gameObject = new GameObject(strName);
        gameObject.transform.parent = transformParent;
        gameObject.transform.localScale = vectorLocalScale;
        gameObject.transform.localPosition = vectorLocalPosition;
        return gameObject.transform;
    }

    private void LoadFileCreateBlock(int nRow, int nColumn, string strloadPrefab, string strObjName, string strObjChildName, string strBackBlockName)
    {
        Vector3 vector = new Vector3(0, 0);
        Transform tile_Container = Utility.GetComponent<Transform>(this.transform, strObjName);
        Transform container = null;
        int blockWidth = 0;
        int blockHeight = 0;
        for (int i = 0; i < nRow; i++) {
            for (int j = 0; j < nColumn; j++) {
                container = TileManager.Get.Show(strloadPrefab, tile_Container).transform;
                // The first square's sprite gives the step, 2 less than its width and height, so
                // that neighbours overlap. The start corner is then placed so the grid is centred.
                if (i == 0 && j == 0) {
                    blockWidth = container.GetComponent<UISprite>().width - 2;
                    blockHeight = container.GetComponent<UISprite>().height - 2;
                    // With 4 rows, (4+1)/3 is 1 in integer division, so the top row sits at 1.5
                    // steps and the rows run 1.5, 0.5, -0.5 and -1.5. With 5 rows the top is 2
                    // steps, and the rows run 2 down to -2.
                    if (nRow % 2 == 0) {
                        vector.y = blockHeight / 2f + blockHeight * ((nRow + 1) / 3);
                    } else {
                        vector.y = blockHeight * (nRow / 2);
                    }
                    if (nColumn % 2 == 0) {
                        vector.x -= blockWidth / 2f + blockWidth * ((nColumn + 1) / 3);
                    } else {
                        vector.x -= blockWidth * (nColumn / 2);
                    }
                }
                container.localScale = Vector3.one;
                // Row-major index: in 4 columns, row 1 column 2 becomes 6. SetExampleSprite,
                // ArrangeTile and the answer cells rely on this numbering.
                container.name = string.Format(strObjChildName, i * nColumn + j);
                container.localPosition = vector + new Vector3(blockWidth * j, -blockHeight * i);
                // Squares where row and column share parity use sprite 1 and the rest use sprite
                // 2, giving a checkerboard. For example, back_block01_0{0} becomes back_block01_01
                // or back_block01_02.
                if (i % 2 == 0 && j % 2 == 0 || i % 2 == 1 && j % 2 == 1) {
                    container.GetComponent<UISprite>().spriteName = string.Format(strBackBlockName, 1);
                } else if (i % 2 == 0 && j % 2 == 1 || i % 2 == 1 && j % 2 == 0) {
                    container.GetComponent<UISprite>().spriteName = string.Format(strBackBlockName, 2);
                }
            }
        }
        // The outline is sized to the grid's step extent plus 40 on each axis.
        LoadFileCreateOutLine(tile_Container, nColumn * blockWidth + 40, nRow * blockHeight + 40);
    }

    private void LoadFileCreateOutLine(Transform transformParent, int nWidth, int nHeight)
    {
        GameObject gameObject = TileManager.Get.Show("OutLine", transformParent);
        UISprite backSprite = gameObject.GetComponent<UISprite>();
        // Both the outline and its effect child get the same size. MakePixelPerfect is applied to
        // each after sizing.
        backSprite.depth = 2;
        backSprite.width = nWidth;
        backSprite.height = nHeight;
        backSprite.MakePixelPerfect();
        backSprite = Utility.GetComponent<UISprite>(gameObject.transform, "effect");
        backSprite.width = nWidth;
        backSprite.height = nHeight;
        backSprite.MakePixelPerfect();
    }

    private void SetExampleSprite()
    {
        UISprite container;
        for (int i = 0; i < boardInfo.nRow; i++) {
            for (int j = 0; j < boardInfo.nColumn; j++) {
                // Looks up each example square by its row-major name, resets the checker sprite,
                // and shows on its AnswerTile child the image stored for that cell.
                container = Utility.GetComponent<UISprite>(this.transform, string.Format("{0}/Example/AnimationField/Example_Tile_{1}", stageInfo.prefabName, i * boardInfo.nColumn + j));
                if (i % 2 == 0 && j % 2 == 0 || i % 2 == 1 && j % 2 == 1) {
                    container.spriteName = string.Format("back_block02_0{0}", 1);
                } else if (i % 2 == 0 && j % 2 == 1 || i % 2 == 1 && j % 2 == 0) {
                    container.spriteName = string.Format("back_block02_0{0}", 2);
                }
                container.MakePixelPerfect();
                container = Utility.GetComponent<UISprite>(container.transform, "AnswerTile");
                container.spriteName = boardInfo.listAnswerPosition[i * boardInfo.nColumn + j].strImageNameAnswer;
                container.MakePixelPerfect();
            }
        }
    }

    private void LoadFileCreateTile()
    {
        Transform tile_Container = Utility.GetComponent<Transform>(this.transform, string.Format("{0}/Block", stageInfo.prefabName));
        for (int i = 0; i < boardInfo.listTileInfo.Count; i++) {
            // Each tile prefab is named by its tile name. Its transform is stored back into the
            // data, where ArrangeTileExampleOverlap and the Hint_On event use it.
            boardInfo.listTileInfo[i].transformTile = TileManager.Get.Show(boardInfo.listTileInfo[i].strTileName, tile_Container).transform;
            boardInfo.listTileInfo[i].transformTile.GetComponent<BlockInfo>().SetInfo(boardInfo.listTileInfo[i]);
        }
    }

    private void LoadFileCreateHintTile()
    {
        Transform container;
        string resources;
        for (int i = 0; i < boardInfo.listAnswerHint.Count; i++) {
            // Each hint gets an effect prefab named after the hint's tile with _EFFECT, attached
            // at the answer cell the hint points to. It starts hidden, and every child shows the
            // hint's image.
            resources = string.Format("{0}_EFFECT", boardInfo.listAnswerHint[i].strTile);
            container = Utility.GetComponent<Transform>(this.transform, string.Format("{0}/Answer/{1}", stageInfo.prefabName, boardInfo.listAnswerHint[i].strAnswerPostion));
            boardInfo.listAnswerHint[i].transformTile = TileManager.Get.Show(resources, container).transform;
            boardInfo.listAnswerHint[i].transformTile.localPosition = Vector3.zero;
            boardInfo.listAnswerHint[i].transformTile.localScale = Vector3.one;
            boardInfo.listAnswerHint[i].transformTile.name = resources;
            Utility.SetVisible(boardInfo.listAnswerHint[i].transformTile, false);
            for (int j = 0; j < boardInfo.listAnswerHint[i].transformTile.childCount; j++) {
                boardInfo.listAnswerHint[i].transformTile.GetChild(j).GetComponent<TileEffect>().SetImage(boardInfo.listAnswerHint[i].strTileName);
            }
        }
    }

    void OnEnable()
    {
        // Events are received only while this popup is enabled. The listener is added here and
        // removed in OnDisable.
        EventManager.Get.AddEventListener(this);
    }

    void OnDisable()
    {
        EventManager.Get.RemoveEventListener(this);
    }

    private void OpenResultPopup()
    {
        // Hint use is reported under the stage group, or under DailyMission for daily stages.
        if (useItemCount > 0) {
            if(!stageInfo.isDaily) {
                AnalyticsManager.Get.EventAnalyticItemUse(stageInfo.groupType.ToString(), stageInfo.number, useItemCount);
            } else {
                AnalyticsManager.Get.EventAnalyticItemUse("DailyMission", stageInfo.number, useItemCount);
            }
        }
        DB_Stage stage = TableStage.Get.GetStage(stageInfo.groupType, stageInfo.number);
        // The first clear of a stage that grants hints opens the item reward popup. Any other
        // clear opens the normal result popup with the clear particles.
        if (stage.hintCount > 0 && GameManager.Get.ClearStageFirst(stageInfo.groupType.ToString(), stageInfo.number)) {
            UIPopupManager.Get.Show("UI_GetItem", UIGetItemType.Reward, stageInfo.groupType, stageInfo.number);
        } else {
            UIPopupManager.Get.Show("UI_Result", stageInfo.groupType, stageInfo.number);
            ParticleManager.Get.Show("particle_clear");
        }
    }

    #region GenericEventListener<GameEventType, object[]> implementation

    public void OnHandleEvent(GameEventType gameEventType, params object[] args)
    {
        switch (gameEventType) {
            case GameEventType.UpdateHintCount:
                SetStateHintButton();
                break;
            case GameEventType.Reward:
                Utility.SetVisible(finishMessage, false);
                // Daily stages have their own result popup, keyed by the daily number.
                if (!stageInfo.isDaily) {                    
                    OpenResultPopup();
                } else {                    
                    UIPopupManager.Get.Show("UI_Daily_Result", stageInfo.number);
                }
                break;
            case GameEventType.Game_Home:
                ParticleManager.Get.Hide();
                FadeController.Instance.StartFadeInOut(ClickHome);
                break;
            case GameEventType.Game_Retry:
            case GameEventType.Game_Next:
                ParticleManager.Get.Hide();
                // Retry and Next carry a group and an index. A fresh StageInfo leaves isDaily
                // false, so the next stage is always a fixed one.
                DB_Stage stage = TableStage.Get.GetStage((GroupType)Convert.ToInt32(args[0]), System.Convert.ToInt32(args[1]));
                stageInfo = new StageInfo();
                stageInfo.number = stage.groupIndex;
                stageInfo.groupType = stage.groupType;
                stageInfo.prefabName = stage.prefabName;
                FadeController.Instance.StartFadeInOut(NextPlay);
                break;
            case GameEventType.RewardMessage:
                // Freezes input as soon as the finish message appears, before the result popup
                // opens.
                isStart = false;
                Utility.UITweenScale(finishMessage.transform);
                Utility.SetVisible(finishMessage, true);
                break;
            case GameEventType.TUTORIAL_INTRO:
                SetAnimationPlay();
                break;
            case GameEventType.Game_Pause:
                SystemMessageHomePopup();
                break;
            case GameEventType.RewardedVideoAD:
                OnRewardAdsCallback();
                break;
            case GameEventType.Hint_On:
                Utility.SetVisible(pickingImage, true);
                Utility.SetVisible(hint_effect_Image, true);
                // args[0] is the index of the picked tile in listTileInfo. The picking marker
                // moves to that tile's PickingPoint child.
                pickingImage.transform.position = Utility.GetComponent<Transform>(boardInfo.listTileInfo[System.Convert.ToInt32(args[0])].transformTile, "PickingPoint").position;
                break;
            case GameEventType.Hint_Off:
                Utility.SetVisible(pickingImage, false);
                Utility.SetVisible(hint_effect_Image, false);
                break;
            case GameEventType.SHOW_TUTORIAL_HINT:
                board.ShowTutorialHint();
                break;
            case GameEventType.CLICK_TUTORIAL_HINT:
                SetPositionHint();
                break;
        }
    }

    #endregion

    private void NextPlay()
    {
        // Teardown happens during the fade. SetStage runs one frame later, after the destroyed
        // stage root is gone, so path lookups by the same prefab name on a retry find only the new
        // objects.
        ResetData();
        base.StartCoroutine("SetStageData");
    }

    private IEnumerator SetStageData()
    {
        yield return new WaitForEndOfFrame();
        SetStage();
    }

    private void SetADTime()
    {
        TimeSpan gapTime = DateTime.Now - GameManager.Get.Last_ADTimer;
        // The button unlocks once more than ADTime minutes have passed since the last ad. For
        // example, with ADTime 5 and the last ad 50 s ago, 4:10 is shown.
        if (gapTime.TotalMinutes > TableSettings.Get.ADTime) {
            button_ADS.isEnabled = true;
            Utility.SetVisible(label_ADS, false);
        } else {
            button_ADS.isEnabled = false;
            DateTime timer = GameManager.Get.Last_ADTimer.AddMinutes(TableSettings.Get.ADTime);
            gapTime = timer - DateTime.Now;
            Utility.SetVisible(label_ADS, true);
            // Remaining time is shown as whole minutes:seconds, the seconds padded. For example, 4
            // minutes 5 seconds shows as "4:05".
            label_ADS.text = string.Format("{0}:{1:00}", (int)gapTime.TotalMinutes, gapTime.Seconds);
        }
    }

    private void ViewAD()
    {
        // The reward does not come back from this call. It arrives later as the RewardedVideoAD
        // event.
        IronSourceManager.Get.ShowRewardedVideo();
    }

    private void OnRewardAdsCallback()
    {
        // Records the ad time first, so SetADTime disables the button and starts the countdown
        // before the reward popup opens.
        GameManager.Get.SetLastADTimer();
        SetADTime();
        UIPopupManager.Get.Show("UI_GetItem", UIGetItemType.ADReward);
    }
}
