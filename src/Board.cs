/*
 * Runs a tile-placing puzzle board: Init reads a BoardInfo and pre-fills the answer cells, then
 * Update turns mouse input into picking, dragging and dropping tile blocks. A press picks the
 * block under the pointer and adds it to listTile, dragging previews where its pieces would land,
 * and a release either stacks every piece into cells or sends the block back through PutTile. Each
 * drop updates orderTileNumber against boardInfo.listAnswerHint, and once listTile holds every
 * block under "Block" the cell images are compared with the answer before a reward coroutine
 * starts. An idle countdown, a hint item and the tutorial all point at the first unplaced block,
 * while TileAllReset and TileUndo take placements back through TileContainerOut.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Board : MonoBehaviour
{
    /// <summary>
    /// Sprite depth for a block while it is held or dragged, above TileBlockDepth so it draws over
    /// resting blocks.
    /// </summary>
    private const int TilePickingDepth = 7;
    /// <summary>
    /// Sprite depth for a block at rest, restored on release, reset and undo.
    /// </summary>
    private const int TileBlockDepth = 5;

    /// <summary>
    /// Update handles input only while this is true; CompareExampleAndAnswer sets it false once the
    /// board matches the answer.
    /// </summary>
    private bool isStart = true;                            //게임 시작 여부

    /// <summary>
    /// While true, Update counts fHintTime down; a press, a hint or the idle hint firing clear it,
    /// and a release outside the tutorial sets it again.
    /// </summary>
    private bool isHintTime;                                //힌트 기능 허가
    /// <summary>
    /// Set at index i when a hint points at block i; a later drop or completion with that block
    /// then plays EffectBoard or UseItemReward.
    /// </summary>
    private bool[] hintTileNumber;                         //힌트 아이템사용 타일번호들
    /// <summary>
    /// Entry i is true while the block matching listAnswerHint[i] sits in its answer cell, and
    /// TileContainerOut clears it again; the same index is used for boardInfo.listTileInfo.
    /// </summary>
    private bool[] orderTileNumber;                         //올바른 순서로 놓인 타일번호들
    /// <summary>
    /// Seconds left before the idle hint fires, reset to TableSettings HintTime on each press and
    /// on each release outside the tutorial.
    /// </summary>
    private float fHintTime;                                //제한 시간

    private BoardInfo boardInfo;                            //보드 정보

    //애니메이션
    private UISprite[] outlineEffect = new UISprite[2];     //테두리 이펙트

    //타일 조작
    private Transform transformClickTile;                   //클릭된 타일
    /// <summary>
    /// Filled by Init from the TileContainer children of "Answer", in child order.
    /// </summary>
    private List<TileContainer> listTileContainer =         //설정된 모양 볼 정답 칸들
        new List<TileContainer>();
    /// <summary>
    /// Blocks the player has taken, in the order they were added: TileUndo removes the last one and
    /// the tutorial uses the count as an index into listAnswerHint. A block is in the list while it
    /// is held, so a failed release has to remove it.
    /// </summary>
    private List<TileInfo> listTile =                       //사용자가 선택한 타일들
        new List<TileInfo>();

    /// <summary>
    /// 설정된 타일 초기화
    /// </summary>
    /// <param name="boardInfo">설정타일 보드 정보</param>
    public void Init (BoardInfo boardInfo)
    {
        this.boardInfo = boardInfo;
        // Both flag arrays are reallocated, so a new Init forgets all hints and placements.
        orderTileNumber = new bool[this.boardInfo.listTileInfo.Count];
        hintTileNumber = new bool[this.boardInfo.listTileInfo.Count];

        isStart = true;
        isHintTime = true;
        fHintTime = TableSettings.Get.HintTime;

        Transform transformAnswer = Utility.GetComponent<Transform>(this.transform, "Answer");

        //정답 칸 초기화
        for (int i = 0; i < transformAnswer.childCount; ++i)
        {
            TileContainer tileContainer = transformAnswer.GetChild(i).GetComponent<TileContainer>();
            if (tileContainer != null)
            {
                tileContainer.ClearTileList();
                listTileContainer.Add(tileContainer);

                // Child i of "Answer" is paired with boardInfo.listAnswerPosition[i] by index, so
                // both must be in the same order; a name other than "Tile_00" pre-fills the cell
                // with that tile.
                if (!boardInfo.listAnswerPosition[i].strTileName.Equals("Tile_00"))
                {
                    tileContainer.AddTile(boardInfo.listAnswerPosition[i].strTileName);
                }
                else
                {
                    tileContainer.SetDefaultTile(false);
                }
            }
        }

        //설명 이펙트 초기화 
        outlineEffect[0] = Utility.GetComponent<UISprite>(this.transform, "Example/AnimationField/OutLine/effect");
        outlineEffect[1] = Utility.GetComponent<UISprite>(this.transform, "Answer/OutLine/effect");
    }

    //타일 다시시작
    public void TileAllReset()
    {
        Transform transformTile = null;
        BlockInfo blockInfo = null;

		// Each taken block returns to resting depth with the Put shadow, and its pieces leave
		// every cell, which also clears its orderTileNumber entries.
		for (int i = 0; i < listTile.Count; ++i) {
			transformTile = listTile [i].transformTile;
			blockInfo = transformTile.GetComponent<BlockInfo> ();

			blockInfo.TileReset(TileBlockDepth, TileState.Put);
			TileContainerOut (transformTile);
		}

        listTile.Clear();
    }

    //타일 돌리기
    public void TileUndo()
	{
        if (listTile.Count == 0)
        {
            return;
        }

        // The last entry is the block taken or dropped most recently, because CheckPutAnswer and
        // OnMouseRelease append to the end.
        TileInfo tileInfo = listTile[listTile.Count -1];
        Transform transformTile = tileInfo.transformTile;
        BlockInfo blockInfo = transformTile.GetComponent<BlockInfo>();

        blockInfo.TileReset(TileBlockDepth, TileState.Put);
        TileContainerOut(transformTile);

        listTile.Remove(tileInfo);
    }

    //힌트 위치 몇번째 정답 번호
    public void SetPositionHint()
    {
        // Passing listAnswerHint.Count is one past the last index, so EffectBoard skips the
        // per-block guide and only flashes the two outlines.
        StartCoroutine("EffectBoard", boardInfo.listAnswerHint.Count);
        isHintTime = false;

        // When every tile is already placed or correct, SetHint returns orderTileNumber.Length:
        // no block is left to point at.
        int i = SetHint();
        if (i == orderTileNumber.Length)
            return;
        hintTileNumber[i] = true;
        // Blinks the guide of the first block still missing.
        StartCoroutine("SetGuideObjectTime", i);
    }

    /// <summary>
    /// Tutorial variant of SetPositionHint: picks and blinks the same block, but with no outline
    /// flash.
    /// </summary>
    public void ShowTutorialHint()
    {
        int i = SetHint();
        hintTileNumber[i] = true;
        StartCoroutine("SetGuideObjectTime", i);
    }

    //움직이는 타일
    IEnumerator SetGuideObjectTime(int hint)
    {
        // Each blink lasts 0.8 s (0.7 s shown, 0.1 s hidden), so with a HintAlarmCount of 3 the
        // guide blinks for 2.4 s.
        for (int i = 0; i < TableSettings.Get.HintAlarmCount; ++i)
        {
            Utility.SetVisible(boardInfo.listAnswerHint[hint].transformTile, true);
            yield return new WaitForSeconds(0.7f);
            Utility.SetVisible(boardInfo.listAnswerHint[hint].transformTile, false);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Picks the lowest index whose block is neither in its answer cell nor taken, announces it
    /// with Hint_On and stops the idle countdown. Example: with three blocks, block 0 placed and
    /// block 1 taken, it returns 2.
    /// </summary>
    private int SetHint()
	{
        for (int i = 0; i < orderTileNumber.Length; ++i)
        {
            if (!orderTileNumber[i] && !listTile.Contains(boardInfo.listTileInfo[i]))
            {
                EventManager.Get.SendGameEvent(GameEventType.Hint_On, i);
                isHintTime = false;
                return i;
            }
        }
        return orderTileNumber.Length;
    }

    private void Update()
    {
        // During the tutorial all input is ignored until tutorialTileMove allows blocks to move.
        if (TutorialManager.Get.GetTutorialStart() && !TutorialManager.Get.tutorialTileMove)
        {
            return;
        }

        if (isStart)
        {
            //일정 시간동안 터치가 없으면 힌트 출력
            if (isHintTime && !TutorialManager.Get.GetTutorialStart())
            {
                // Clamping at zero lets the equality check below fire on the frame the time runs
                // out; the scan makes the same choice as SetHint.
                fHintTime = Mathf.Max(0.0f, fHintTime - Time.deltaTime);

                if (fHintTime == 0.0f)
                {
                    for (int i = 0; i < orderTileNumber.Length; ++i)
                    {
                        if (!orderTileNumber[i] && !listTile.Contains(boardInfo.listTileInfo[i]))
                        {
                            EventManager.Get.SendGameEvent(GameEventType.Hint_On, i);
                            isHintTime = false;
                            break;
                        }
                    }
                }
            }

            //터치 시작
            if (Input.GetMouseButtonDown(0))
            {
                OnMousePressed(Input.mousePosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                OnMouseRelease();
            }

            //터치 무브
            if (transformClickTile != null)
            {
                // Also runs on the press frame, so a freshly picked block jumps to the pointer at
                // once.
                OnMouseMove(Input.mousePosition);
            }
        }
    }

    private void OnMousePressed(Vector3 vecPosition)
    {
        // Any press restarts the idle countdown and hides a shown hint; the countdown stays off
        // until release.
        isHintTime = false;
        fHintTime = TableSettings.Get.HintTime;
        EventManager.Get.SendGameEvent(GameEventType.Hint_Off);

        //터치된 타일 확인
        Ray ray = Camera.main.ScreenPointToRay(vecPosition);
        RaycastHit[] rayCast = Physics.RaycastAll(ray);

		for (int i = 0; i < rayCast.Length; ++i) {
			// Colliders sit two levels below the block root, whose name contains "TILE_"; the
			// first such hit in the array is taken.
			if (rayCast [i].collider.transform.parent.parent.name.Contains ("TILE_")) {
                if (TutorialManager.Get.GetTutorialStart())
                {
                    // In the tutorial only the block named by the next answer hint,
                    // listAnswerHint[listTile.Count], can be picked; a press on any other block
                    // picks nothing.
                    if (!boardInfo.listAnswerHint[listTile.Count].strTile.Equals(rayCast[i].collider.transform.parent.parent.name))
                    {
                        transformClickTile = null;
                        return;
                    }
                    EventManager.Get.SendGameEvent(GameEventType.HIDE_TUTORIAL_CLICK);
                }
                CheckPutAnswer(rayCast[i].collider.transform.parent.parent);
                return;
            }
		}
        // No block is under the pointer, so nothing is dragged.
        transformClickTile = null;
    }

    //정답 타일 비교
    private void CheckPutAnswer(Transform transformHitParent)
    {
        // If the picked block was hinted and its guide is not blinking right now, the blinking
        // plays again.
        for (int i = 0; i < boardInfo.listTileInfo.Count; ++i)
        {
            if (boardInfo.listTileInfo[i].transformTile == transformHitParent && hintTileNumber[i]
                && !boardInfo.listAnswerHint[i].transformTile.gameObject.activeSelf)
            {
                StartCoroutine("SetGuideObjectTime", i);
                break;
            }
        }
        SoundManager.Get.PlaySFX("Jelly_crash");
        transformClickTile = transformHitParent;

        BlockInfo blockInfo = transformClickTile.GetComponent<BlockInfo>();
        blockInfo.TileDepthChange(TilePickingDepth);
        blockInfo.TileShadow(TileState.Touch);

        TileInfo tileInfo = blockInfo.blockTileInfo;

        // A block already in listTile is lifted off the board: its pieces leave their cells and it
        // is removed, to be added again on a good release. A block from the tray is added now, so
        // PutTile has to remove it if the drop fails.
        if (listTile.Contains(tileInfo))
        {
            blockInfo.InitTransformScale();
            TileContainerOut(transformClickTile);
            listTile.Remove(tileInfo);
        }
        else
        {
            listTile.Add(tileInfo);
        }

        Utility.UITweenScale(transformClickTile, Vector3.one);
    }

    //마우스 드래그
    private void OnMouseMove(Vector3 vecPosition)
    {
        if (transformClickTile == null)
        {
            return;
        }

        // The block follows the pointer, shifted up by UPTilePosition scaled by the board
        // transform, and CheckTileContainer(false) then redraws the landing shadows.
        transformClickTile.position = Camera.main.ScreenToWorldPoint(vecPosition) + 
            transform.localToWorldMatrix.MultiplyVector(new Vector3(0.0f, TableSettings.Get.UPTilePosition));

        CheckTileContainer(false);
    }

    //마우스 손 뗏음
    private void OnMouseRelease()
    {
        if (transformClickTile != null)
        {
            BlockInfo blockInfo = transformClickTile.GetComponent<BlockInfo>();
            blockInfo.TileDepthChange(TileBlockDepth);

            bool iTileContainerIn = false;          //칸에 끼었는가?
            Vector3 vecContainer = Vector3.zero;
            string strContainerName = string.Empty;

			// The block root snaps to the centre of the first cell within GetTileContainer range;
			// its pieces are then tested against cells from their new positions.
			for (int i = 0; i < listTileContainer.Count; ++i) {
                vecContainer = listTileContainer[i].transform.position;
                iTileContainerIn = GetTileContainer(transformClickTile.position, vecContainer);

                if (iTileContainerIn)
                {
                    strContainerName = listTileContainer[i].transform.name;
                    transformClickTile.position = vecContainer;
                    break;
                }
			}

			// CheckTileContainer runs only after a snap, and with true it stacks the pieces only
			// if every piece found a cell.
			if (iTileContainerIn && CheckTileContainer (true)) {
                TileInfo tileInfo = transformClickTile.GetComponent<BlockInfo>().blockTileInfo;
                if (!listTile.Contains(tileInfo)) {
                    listTile.Add(tileInfo);
                }

                // From here the flag means the drop matched an answer hint entry: the same cell
                // name, block name and tile image.
                iTileContainerIn = false;

                //같은 정답 체크
				for (int i = 0; i < boardInfo.listAnswerHint.Count; ++i) {
					//정답 위치와 비교
					if (boardInfo.listAnswerHint[i].strAnswerPostion.Equals(strContainerName) && 
                        boardInfo.listAnswerHint[i].strTile.Equals(transformClickTile.name) &&
                        boardInfo.listAnswerHint[i].strTileName.Equals(tileInfo.strTileImageName)) {

                        orderTileNumber[i] = true;
                        iTileContainerIn = true;

                        //힌트 아이템 효과식이 있을시에는 바로 완료
                        if (hintTileNumber[i]) {
                            StartCoroutine("EffectBoard", i);
                        }
                    }
                }

                blockInfo.TileShadow(TileState.Stack);

                if (TutorialManager.Get.GetTutorialStart())
                {
                    // In the tutorial, a drop that fits cells but matches no answer entry is sent
                    // back to the tray.
                    if (iTileContainerIn)
                    {
                        EventManager.Get.SendGameEvent(GameEventType.TUTORIAL_MOVE_OK);
                    }
                    else
                    {
                        EventManager.Get.SendGameEvent(GameEventType.SHOW_TUTORIAL_CLICK);
                        PutTile();
                    }
                }

                //타일을 모두 놓았는지 체크
				if ((listTile.Count == Utility.GetComponent<Transform>(this.transform, "Block").childCount)) {
					// Every block under "Block" is on the board, so the cell images are compared
					// with the answer.
					CompareExampleAndAnswer();
				}
			} else {
                if (TutorialManager.Get.GetTutorialStart())
                {
                    EventManager.Get.SendGameEvent(GameEventType.SHOW_TUTORIAL_CLICK);
                }
                // A drop that snapped nowhere, or left a piece outside the cells, goes back to the
                // tray.
                PutTile();
            }

            transformClickTile = null;

            //터치 중지 시간
            if (!TutorialManager.Get.GetTutorialStart())
            {
                isHintTime = true;
                fHintTime = TableSettings.Get.HintTime;
            }
        }
    }

    //정답을 맞춘 스테이지 
    IEnumerator EffectBoard(int i)
    {
        // An index in range shows that block's guide for 0.7 s; an index of listAnswerHint.Count
        // or more only flashes the outlines, whose alpha is then forced to zero.
        yield return new WaitForEndOfFrame();
        //정답 알림
        if (i < boardInfo.listAnswerHint.Count)
        {
            Utility.SetVisible(boardInfo.listAnswerHint[i].transformTile, true);
        }

        Utility.UITweenAlpha(outlineEffect[0].transform);
        Utility.UITweenAlpha(outlineEffect[1].transform);

        yield return new WaitForSeconds(0.7f);

        if (i < boardInfo.listAnswerHint.Count)
        {
            Utility.SetVisible(boardInfo.listAnswerHint[i].transformTile, false);
        }

        outlineEffect[0].alpha = 0f;
        outlineEffect[1].alpha = 0f;
    }

    //타일 내려놓기
    private void PutTile()
    {
        // Sends the held block back: Put shadow, position and scale reset, pieces pulled out of
        // any cell, and the block dropped from listTile. In the tutorial the position passed is
        // the local position of the "Block" child instead of zero.
        BlockInfo blockInfo = transformClickTile.GetComponent<BlockInfo>();
        TileInfo tileInfo = blockInfo.blockTileInfo;
        blockInfo.TileShadow(TileState.Put);

        if (TutorialManager.Get.GetTutorialStart())
        {
            Transform transformCheck = Utility.GetComponent<Transform>(this.transform, "Block");
            blockInfo.InitTransformPosition(transformCheck.localPosition);
        }
        else
        {
            blockInfo.InitTransformPosition(Vector3.zero);
        }
        blockInfo.InitTransformScale();

        TileContainerOut(transformClickTile);
        listTile.Remove(tileInfo);
    }

    //정답 비교
    private void CompareExampleAndAnswer()
	{
		// Each cell with an answer entry of the same name must show the expected image, and the
		// first mismatch returns with the board still playable; cells with no entry are not
		// checked.
		for (int i = 0; i < listTileContainer.Count; ++i) {
			for (int j = 0; j < boardInfo.listAnswerPosition.Count; ++j) {
				if (boardInfo.listAnswerPosition [j].strAnswerPostion == listTileContainer [i].name) {
					if (boardInfo.listAnswerPosition [j].strImageNameAnswer != listTileContainer [i].GetImageName ()) {
						return;
					}
				}
			}
		}

        // Stops all further input in Update.
        isStart = false;

        //보상
		for (int i = 0; i < boardInfo.listTileInfo.Count; ++i) {
			// transformClickTile is still the block just dropped, because OnMouseRelease clears it
			// only after this call; a hinted last block takes the item reward path.
			if (boardInfo.listTileInfo [i].transformTile == transformClickTile && hintTileNumber [i]) {
				StartCoroutine ("UseItemReward");
				return;
			}
		}
		StartCoroutine ("Reward");
	}

    //보상(아이템 사용했을때)
    IEnumerator UseItemReward()
    {
        //정답 알림
        yield return new WaitForSeconds(1.0f);
        // Same steps as Reward after an extra 1.0 s, which outlasts the 0.7 s EffectBoard flash
        // started for the same hinted block; LastBlockIdle runs about 1.8 s in.
        EventManager.Get.SendGameEvent(GameEventType.RewardMessage);
        yield return new WaitForSeconds(0.6f);
        EventManager.Get.SendGameEvent(GameEventType.Reward);
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < listTileContainer.Count; ++i) {
            listTileContainer[i].LastBlockIdle();
        }
    }

    //보상(정상적 턴)
    IEnumerator Reward()
    {
        // RewardMessage first, Reward 0.6 s later, then LastBlockIdle on every cell after 0.2 s
        // more.
        EventManager.Get.SendGameEvent(GameEventType.RewardMessage);
        yield return new WaitForSeconds(0.6f);
        EventManager.Get.SendGameEvent(GameEventType.Reward);
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < listTileContainer.Count; ++i)
        {
            listTileContainer[i].LastBlockIdle();
        }
    }

    //칸에 있는 타일을 꺼냄
    private void TileContainerOut(Transform transformTile)
    {
        Tile[] tileArray = transformTile.GetComponent<BlockInfo>().ArrayTile;

        // Every piece is offered to every cell's ContainerOut, so the block is removed wherever it
        // sits.
        for (int i = 0; i < listTileContainer.Count; ++i)
        {
            for (int j = 0; j < tileArray.Length; ++j)
            {
                listTileContainer[i].ContainerOut(tileArray[j]);
            }

			// Clears orderTileNumber for each answer entry that names this cell, this block and
			// the first piece's sprite, so the block no longer counts as correctly placed.
			for (int k = 0; k < boardInfo.listAnswerHint.Count; ++k) {
				if (boardInfo.listAnswerHint [k].strAnswerPostion.Equals (listTileContainer [i].name)
                    && boardInfo.listAnswerHint[k].strTile.Equals(transformTile.name)
                        && boardInfo.listAnswerHint[k].strTileName.Equals(tileArray[0].SpriteName()))
                {
                    orderTileNumber[k] = false;
                }
            }
        }
    }

    //타일 칸에 비교
    private bool CheckTileContainer(bool iTouchsRelease)
    {
        Tile[] tileArray = transformClickTile.GetComponent<BlockInfo>().ArrayTile;
        bool[] iArrayOut = new bool[tileArray.Length];
        int[] iArrayPutTileContainerNumber = new int[tileArray.Length];
        Vector3 vecContainer = Vector3.zero;

        // Each piece takes the first cell in list order within GetTileContainer range and is not
        // tested again; shadows are cleared first so only the current landing spot shows.
        for (int i = 0; i < listTileContainer.Count; ++i)
        {
            vecContainer = listTileContainer[i].transform.position;

            //기존 쉐도우 비활성화
            listTileContainer[i].ShowHideShadow(false, string.Empty);

            for (int j = 0; j < tileArray.Length; ++j)
            {
                if (iArrayOut[j])
                {
                    continue;
                }

                //비교쉐도우를 위한 입력후 취소
                iArrayOut[j] = GetTileContainer(tileArray[j].transform.position, vecContainer);

                if (iArrayOut[j])
                {
                    iArrayPutTileContainerNumber[j] = i;
                }
            }
        }

        // The drop fits only if every piece found a cell; a block with no pieces counts as
        // fitting.
        bool iCompleteLook = true;
        for (int i = 0; i < iArrayOut.Length; ++i)
        {
            iCompleteLook &= iArrayOut[i];
        }

        if (iCompleteLook)
        {
            // On release the pieces are stacked into their cells; while dragging only the shadows
            // show, using the first piece's sprite name.
            if (iTouchsRelease)
            {
                for (int i = 0; i < iArrayOut.Length; ++i)
                {
                    listTileContainer[iArrayPutTileContainerNumber[i]].ContainerIn(tileArray[i]);
                }
            }
            else
            {
                for (int i = 0; i < iArrayOut.Length; ++i)
                {
                    listTileContainer[iArrayPutTileContainerNumber[i]].ShowHideShadow(true, tileArray[0].SpriteName());
                }
            }
        }

        return iCompleteLook;
    }

	public bool GetTileContainer(Vector3 vecPosition, Vector3 vecTileContainer)
    {
        // Only x and y count; z is ignored.
        float iTileDistanceX = vecTileContainer.x - vecPosition.x;
        float iTileDistanceY = vecTileContainer.y - vecPosition.y;
        float iContainerDistance = Mathf.Sqrt(iTileDistanceX * iTileDistanceX + iTileDistanceY * iTileDistanceY);

        Vector3 vecContainerSize = new Vector3(36.0f, 36.0f, 0.0f);
        // A size, not a point: only the board's scale applies, not where it is placed.
        vecContainerSize = transform.localToWorldMatrix.MultiplyVector(vecContainerSize);

        // The hit radius is the diagonal of a 36 by 36 cell after scaling. At scale 1 it is about
        // 50.9, so a point offset by (30, 40) from the centre, distance 50, is inside, while an
        // offset of (36, 36) is not.
        float iContainerLength = Mathf.Sqrt(vecContainerSize.x * vecContainerSize.x + vecContainerSize.y * vecContainerSize.y);

		if (iContainerDistance < iContainerLength)
        {
            return true;
        }

        return false;
    }
}
