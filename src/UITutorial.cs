/*
 * Runs the step list of one tutorial id as a popup. OnShow reads the id from args[0], loads its
 * steps and calls SetOpenDelay, which advances nowGuide and hides the guide visuals; Update counts
 * the step's openDelay down and then calls SetTutorialGuideDialog, which builds the step according
 * to its nextType. Scene objects named by a step are found with GameObject.Find and are either
 * cloned into CopyPanel or moved under it, and the shared TutorialManager.tutorialTileMove flag is
 * switched per step. Steps advance through OnNext, reached from the Next button, a clickable clone
 * or the TUTORIAL_MOVE_OK event, and after the last step the popup ends the tutorial and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using db;

public class UITutorial : UIPopup, IEventListener
{
	/// <summary>
	/// Index of the current step in listTutorial. OnShow sets it to -1 and SetOpenDelay increments
	/// it before use, so the first step shown is 0.
	/// </summary>
	int nowGuide;
	/// <summary>
	/// While isDelay is true, Update counts delayTime down from the current step's openDelay and
	/// then shows the step.
	/// </summary>
	bool isDelay;
	float delayTime;
	TutorialID tutorialID;

	UILabel labelMessage;
	UISprite effect_01;
	UISprite effect_02;
	UISprite spriteCenter;
	UISprite spriteMoveHand;
	UISprite spriteClickHand;
	UIButton buttonNext;
	/// <summary>
	/// Effect frame moved over the clickable clone for HighlightBtnNext steps; its two child
	/// sprites are resized to match the clone.
	/// </summary>
	Transform highlightButton;
	Transform transformContainerText;
	Transform transformCopyPanel;
	/// <summary>
	/// Original parent of moveObject, restored when TUTORIAL_MOVE_OK arrives.
	/// </summary>
	Transform moveObjectParent;
	/// <summary>
	/// Holds only the most recent clone; OnNext finds the earlier clones in CopyPanel by name.
	/// </summary>
	GameObject guidebuttonCopy;
	/// <summary>
	/// Scene original of the most recent clone; OnGuideBtnNext replays its click handlers.
	/// </summary>
	GameObject guidebutton;
	GameObject moveObject;

	/// <summary>
	/// Steps for the current tutorialID, loaded in OnShow and cleared after the last step.
	/// </summary>
	List<DB_Tutorial> listTutorial;

	/// <summary>
	/// Resolves child objects by path once. A missing child logs a warning and leaves its field
	/// null, and the Next button label comes from the text table.
	/// </summary>
	protected override void OnAwake ()
	{
		base.OnAwake ();
		transformContainerText = Utility.GetComponent<Transform> (transform, "ContainerText");
		Utility.GetComponent<UILabel> (transformContainerText, "Button/BtnLabel").text = TableText.Get.GetUIText ("Next");
		labelMessage = Utility.GetComponent<UILabel> (transformContainerText, "Message");
		buttonNext = Utility.GetComponent<UIButton> (transformContainerText, "Button");
		transformCopyPanel = Utility.GetComponent<Transform> (transform, "CopyPanel");

		spriteCenter = Utility.GetComponent<UISprite> (transform, "DarkenCenter");
		spriteMoveHand = Utility.GetComponent<UISprite> (transform, "MovePoint");
		spriteClickHand = Utility.GetComponent<UISprite> (transform, "Picking");
		highlightButton = Utility.GetComponent<Transform> (transformCopyPanel, "PlayBtn_ef");
		effect_01 = Utility.GetComponent<UISprite> (highlightButton, "PlayBtn_ef_01");
		effect_02 = Utility.GetComponent<UISprite> (highlightButton, "PlayBtn_ef_02");
	}

	/// <summary>
	/// args[0] may be a boxed integer or a numeric string; for example, 3 becomes (TutorialID)3.
	/// The loaded list must hold at least one step, since SetOpenDelay reads index 0 immediately.
	/// </summary>
	protected override void OnShow ()
	{
		nowGuide = -1;
		tutorialID = (TutorialID)Convert.ToInt32 (args[0]);
		listTutorial = TableTutorial.Get.GetTutorialList (tutorialID);
		SetOpenDelay ();
	}

	/// <summary>
	/// Only the tracked clone is destroyed here, and Destroy takes effect at the end of the frame.
	/// </summary>
	protected override void OnClose ()
	{
		moveObjectParent = null;
		guidebutton = null;
		moveObject = null;
		if (guidebuttonCopy != null) {
			Destroy (guidebuttonCopy);
		}
	}

	/// <summary>
	/// Mathf.Max clamps at zero so the exact comparison with 0f succeeds. With an openDelay of 0.5
	/// and 0.016 s frames, the 32nd frame would reach -0.012; it is clamped to 0 and the step is
	/// shown.
	/// </summary>
	void Update ()
	{
		if(isDelay)
		{
			delayTime = Mathf.Max (0f, delayTime - Time.deltaTime);
			if(delayTime == 0f)
			{
				isDelay = false;
				SetTutorialGuideDialog ();
			}
		}
	}

	/// <summary>
	/// Advances to the next step and hides every guide visual for its openDelay, keeping the
	/// background at alpha 0.01 and resetting tutorialTileMove to false. Even an openDelay of 0
	/// waits for the next Update.
	/// </summary>
	void SetOpenDelay()
	{
		spriteCenter.alpha = 0.01f;		
		nowGuide++;
		isDelay = true; 
		delayTime = listTutorial [nowGuide].openDelay;

		transformContainerText.SetVisible (false);
		spriteMoveHand.SetVisible (false);
		spriteClickHand.SetVisible (false);
		highlightButton.SetVisible (false);
		TutorialManager.Get.tutorialTileMove = false;
	}

	/// <summary>
	/// Builds the current step's visuals by nextType, then sets its background alpha, then shows
	/// the message box for the types that show text.
	/// </summary>
	void SetTutorialGuideDialog()
	{
		spriteCenter.SetVisible (true);
		switch (listTutorial [nowGuide].nextType)
		{
		// Only the Next button advances.
		case NextType.Next:
			buttonNext.SetOnClick (OnNext);
			buttonNext.SetVisible (true);
			break;
		// Up to two named objects are cloned as display-only highlights; empty names are skipped,
		// and the Next button advances.
		case NextType.Highlight:
			buttonNext.SetOnClick (OnNext);
			buttonNext.SetVisible (true);
			SetGuideObject (listTutorial[nowGuide].highlightBtn1);
			SetGuideObject (listTutorial[nowGuide].highlightBtn2);
			break;
		// The clone itself acts as the button and routes to OnGuideBtnNext, so the Next button is
		// hidden.
		case NextType.HighlightBtnNext:
			highlightButton.SetVisible (true);
			SetGuideButton (listTutorial[nowGuide].highlightBtn1);
			buttonNext.SetVisible (false);
			break;
		// SetGuideObject must run before AnimateExampleField, which reads guidebuttonCopy as the
		// hand's destination.
		case NextType.ObjectMove:
		case NextType.ObjectMoveNoText:
			buttonNext.SetVisible (false);
			SetMoveObject (listTutorial [nowGuide].highlightBtn1);
			SetGuideObject (listTutorial [nowGuide].highlightBtn2);
			AnimateExampleField ();
			TutorialManager.Get.tutorialTileMove = true;
			break;
		// The blink is started by method name because a coroutine started with a string can only
		// be stopped by that string, as OnNext and OnHandleEvent do. The hand is placed on the
		// object's PickingPoint child.
		case NextType.ObjectSelect:
			buttonNext.SetVisible (false);
			SetMoveObject (listTutorial [nowGuide].highlightBtn1);
			TutorialManager.Get.tutorialTileMove = true;
			spriteClickHand.SetVisible (true);
			spriteClickHand.transform.position = moveObject.transform.GetComponent<Transform>("PickingPoint").position;
			StartCoroutine ("SetGuideObjectTime", listTutorial[nowGuide].highlightBtn2);
			break;
		// Both hint types send their event first and then move highlightBtn1 into CopyPanel;
		// neither shows the message box.
		case NextType.ObjectHint:
			EventManager.Get.SendGameEvent (GameEventType.SHOW_TUTORIAL_HINT);
			TutorialManager.Get.tutorialTileMove = true;
			SetMoveObject (listTutorial [nowGuide].highlightBtn1);
			break;
		case NextType.ObjectHintNext:
			EventManager.Get.SendGameEvent (GameEventType.CLICK_TUTORIAL_HINT);
			TutorialManager.Get.tutorialTileMove = true;
			SetMoveObject (listTutorial [nowGuide].highlightBtn1);
			break;
		}

		// A value not listed here keeps the 0.01 alpha set by SetOpenDelay.
		switch (listTutorial [nowGuide].darkenbackground)
		{
		case DarkenBackground.ALL:
			spriteCenter.alpha = 0.5f;
			break;
		case DarkenBackground.EMPTY:
			spriteCenter.alpha = 0.01f;
			break;
		}
			
		// The message box, which holds the Next button, appears for every type except these four
		// and is placed at the step's xpos and ypos.
		if (listTutorial [nowGuide].nextType != NextType.ObjectMoveNoText && listTutorial [nowGuide].nextType != NextType.ObjectSelect && listTutorial [nowGuide].nextType != NextType.ObjectHint && listTutorial [nowGuide].nextType != NextType.ObjectHintNext) {
			transformContainerText.SetVisible (true);
			SoundManager.Get.PlaySFX ("Drop");
			transformContainerText.UITweenScale ();
			labelMessage.text = TableText.Get.GetUIText (listTutorial [nowGuide].guideID);
			transformContainerText.localPosition = new Vector3 (listTutorial [nowGuide].xpos, listTutorial [nowGuide].ypos);
		}
	}

	/// <summary>
	/// Moves a scene object under CopyPanel and remembers its old parent. GameObject.Find only sees
	/// active objects, so a miss makes the next line throw. Turning the object off and on re-runs
	/// its OnDisable and OnEnable under the new parent.
	/// </summary>
	void SetMoveObject(string guideButtonName)
	{
		moveObject = GameObject.Find (guideButtonName);
		moveObjectParent = moveObject.transform.parent;
		moveObject.transform.parent = transformCopyPanel;
		moveObject.SetActive (false);
		moveObject.SetActive (true);
	}

	/// <summary>
	/// Builds a one-second looping legacy clip at runtime that eases the hand's localPosition from
	/// moveObject to guidebuttonCopy. legacy must be true for the Animation component to play the
	/// clip.
	/// </summary>
	void AnimateExampleField()
	{
		spriteMoveHand.SetVisible (true);
		Animation anim = spriteMoveHand.gameObject.GetComponent <Animation> ();
		AnimationClip clip = new AnimationClip ();
		clip.legacy = true;
		clip.wrapMode = WrapMode.Loop;
		clip.SetCurve ("", typeof(Transform), "localPosition.x", AnimationCurve.EaseInOut (0, moveObject.transform.localPosition.x, 1, guidebuttonCopy.transform.localPosition.x));
		clip.SetCurve ("", typeof(Transform), "localPosition.y", AnimationCurve.EaseInOut (0, moveObject.transform.localPosition.y, 1, guidebuttonCopy.transform.localPosition.y));
		anim.AddClip (clip, "appear");
		anim.Play ("appear");
	}

	/// <summary>
	/// Works like SetGuideObject, but the clone is clickable: SetOnClick clears any handlers it
	/// carries and routes it to OnGuideBtnNext. The effect frame moves to the original's position
	/// and both effect sprites take the clone's size, so the clone needs a UISprite.
	/// </summary>
	void SetGuideButton(string guideButtonName)
	{
		if (string.IsNullOrEmpty (guideButtonName) == true) {
			return;
		}
		guidebutton = GameObject.Find (guideButtonName);
		if (guidebutton != null) {
			guidebuttonCopy = Instantiate (guidebutton, guidebutton.transform.position, guidebutton.transform.localRotation, transformCopyPanel);
			guidebuttonCopy.SetActive (true);
			guidebuttonCopy.GetComponent<UIButton> ().SetOnClick (OnGuideBtnNext);
			highlightButton.position = guidebutton.transform.position;
			UISprite sprite = guidebuttonCopy.GetComponent<UISprite> ();
			effect_01.height = sprite.height;
			effect_01.width = sprite.width;
			effect_02.height = sprite.height;
			effect_02.width = sprite.width;
		} else {
			// On a miss only an error is logged; guidebutton becomes null and guidebuttonCopy
			// keeps its previous value.
			Dbg.LogError ("현재 보여지는 페이지에 버튼 이름이 없습니다.");		
		}
	}

	/// <summary>
	/// Clones a named active object into CopyPanel at the same world position as a display-only
	/// highlight; empty names do nothing.
	/// </summary>
	void SetGuideObject(string guideButtonName)
	{
		if (string.IsNullOrEmpty (guideButtonName) == true) {
			return;
		}
		guidebutton = GameObject.Find (guideButtonName);
		if (guidebutton != null) {
			guidebuttonCopy = Instantiate (guidebutton, guidebutton.transform.position, guidebutton.transform.localRotation, transformCopyPanel);
			guidebuttonCopy.SetActive (true);
		} else {
			Dbg.LogError ("현재 보여지는 페이지에 버튼 이름이 없습니다.");		
		}
	}

	/// <summary>
	/// Each of the HintAlarmCount cycles shows the clone for 0.7 s and hides it for 0.1 s, ending
	/// hidden, so a count of 3 runs for 2.4 s.
	/// </summary>
	IEnumerator SetGuideObjectTime(string guideButtonName)
	{
		SetGuideObject (guideButtonName);
		for (int i = 0; i < TableSettings.Get.HintAlarmCount; i++) {
			guidebuttonCopy.SetActive (true);
			yield return new WaitForSeconds (0.7f);
			guidebuttonCopy.SetActive (false);
			yield return new WaitForSeconds (0.1f);
		}
	}


	/// <summary>
	/// For every other guideID the original's handlers run first, so the real button still acts;
	/// the tutorial then advances.
	/// </summary>
	private void OnGuideBtnNext()
	{
		//튜토리얼 도중에 타일 세팅 오류를 수정하기 위해 버튼눌러도 OnClick 함수호출하지 않음.
		if (listTutorial [nowGuide].guideID.Equals ("Starter_Stage_07_Ingame_01") == false) {
			UIButton tempButton = guidebutton.transform.GetComponent<UIButton> ();
			if (tempButton != null) {     
				EventDelegate.Execute (tempButton.onClick);
			}
		}

		OnNext ();
	}

	/// <summary>
	/// Stops any blink and removes clones by the "(Clone)" suffix that Unity gives instantiated
	/// objects, so originals moved into CopyPanel stay. The index loop is unaffected because
	/// Destroy only takes effect at the end of the frame. Two guideIDs add side effects before the
	/// step advances.
	/// </summary>
	void OnNext ()
	{
		StopCoroutine ("SetGuideObjectTime");
		// Every copy goes, not only guidebuttonCopy (the last): Highlight makes two, a repeated blink one more.
		for (int i = 0; i < transformCopyPanel.childCount; i++)
			if (transformCopyPanel.GetChild (i).name.EndsWith ("(Clone)")) Destroy (transformCopyPanel.GetChild (i).gameObject);
		// Start_Lobby_01 hides the particles and, during the fade, enters the stage selection
		// screen for Stage_Group_11.
		if (listTutorial [nowGuide].guideID.Equals ("Starter_Stage_01_Ingame_01") == true) {		//튜토리얼 인트로 도입
			EventManager.Get.SendGameEvent (GameEventType.TUTORIAL_INTRO);
		} else if (listTutorial [nowGuide].guideID.Equals ("Start_Lobby_01") == true) {
			ParticleManager.Get.Hide ();
			FadeController.Instance.StartFadeInOut (() => {
				ScreenManager.Get().ScreenEnter(ScreenElement.ScreenSelectStage, GroupType.Stage_Group_11);
			});
		}

		// With 3 steps, nowGuide 2 gives 3, which equals Count, so the tutorial ends and the popup
		// closes; otherwise the next step's delay starts.
		if (nowGuide + 1 == listTutorial.Count) {
			listTutorial.Clear ();
			TutorialManager.Get.EndTutorial (tutorialID);
			Close ();
		} else {
			SetOpenDelay ();
		}
	}

	/// <summary>
	/// Listening is tied to the enabled state, so events reach the popup only while it is active.
	/// </summary>
	void OnEnable()
	{
		EventManager.Get.AddEventListener (this);
	}

	void OnDisable()
	{
		EventManager.Get.RemoveEventListener (this);
	}

	/// <summary>
	/// TUTORIAL_MOVE_OK needs moveObject from a step that called SetMoveObject, and it restores the
	/// parent before advancing. SHOW_TUTORIAL_CLICK restarts the blink only on ObjectSelect steps.
	/// </summary>
	public void OnHandleEvent (GameEventType gameEventType, params object[] args)
	{
		switch (gameEventType)
		{
		case GameEventType.TUTORIAL_MOVE_OK:
			moveObject.transform.parent = moveObjectParent;
			OnNext ();
			break;
		case GameEventType.SHOW_TUTORIAL_CLICK:
			if (listTutorial[nowGuide].nextType == NextType.ObjectSelect) {
				spriteClickHand.SetVisible (true);
				StopCoroutine ("SetGuideObjectTime");
				if (guidebuttonCopy != null) Destroy (guidebuttonCopy);   // the last blink's copy
				StartCoroutine ("SetGuideObjectTime", listTutorial[nowGuide].highlightBtn2);
			}
			break;
		case GameEventType.HIDE_TUTORIAL_CLICK:
			spriteClickHand.SetVisible (false);
			break;
		}
	}
}					
