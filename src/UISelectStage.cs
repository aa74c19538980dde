/*
 * Drives the popup for one stage group: a paged stage grid with a page marker, a play button for
 * the group's current stage, and the same star, hint, daily-mission, attendance and rewarded-ad
 * displays as the lobby. OnAwake caches the widgets, plus one StageElements and one page dot per
 * child of PagePanel/Page. OnShow takes the group from args[0], scrolls to the page holding the
 * player's progress, fills the pages and refreshes the counters. UICenterOnChild calls PositionEnd
 * when a recenter finishes, to move the page marker.
 */
using System;
using UnityEngine;

public class UISelectStage : UIPopup, IEventListener
{

	#region Component

	UILabel labelStar;
	UIPanel panelPage;
	UILabel labelTitle;
	UILabel labelADS;
	UILabel labelPositionHint;
	UILabel labelNowStage;
	UIButton buttonADS;
	UISprite spriteDailyHighlight;
	UISprite spriteAttendanceHighlight;
	
	Transform[] transformStagePage;
	Transform transformNowPage;

	#endregion

	#region Member

	/// <summary>
	/// Set from args[0] in OnShow and read by OnClickPlay, so play starts the group last shown.
	/// </summary>
	db.GroupType	groupType;
	StageElements[] stageElements;
	UICenterOnChild centerOnChild;

	#endregion

	#region Event Method

	protected override void OnAwake() {
		base.OnAwake();
		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transform, "SelectStage/BackBtn"), () => {

			ParticleManager.Get.Hide();
			FadeController.Instance.StartFadeInOut(() => {
				ScreenManager.Get().ScreenEnter(ScreenElement.ScreenSelectGroup);
			});

			
		});
		
		labelTitle = Utility.GetComponent<UILabel>(transform,"Title");

		buttonADS = Utility.GetComponent<UIButton>(transform, "SelectStage/Ads");

		UIEventDelegateUtils.SetOnClick(buttonADS, ViewAD);

		labelADS = Utility.GetComponent<UILabel>(transform, "SelectStage/Ads/Label");

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transform,"SelectStage/DailyMissionBtn"),() => {
			UIPopupManager.Get.Show("UI_Daily");
		});

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transform, "SelectStage/AttendanceBtn"), () => {
			UIPopupManager.Get.Show("UI_Attendance");
		});

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transform,"SelectStage/PlayBtn") , OnClickPlay);
		labelPositionHint = Utility.GetComponent<UILabel>(transform, "SelectStage/PlayBtn/Label");
		labelNowStage = Utility.GetComponent<UILabel>(transform, "SelectStage/PlayBtn/NowStage");


		centerOnChild = Utility.GetComponent<UICenterOnChild>(transform, "PagePanel/Page");

		panelPage = Utility.GetComponent<UIPanel>(transform, "PagePanel");
		// Both arrays are sized by the child count of PagePanel/Page. Elements are looked up as
		// Element_1, Element_2 and so on, and dots as StagePage_1 and so on, so each page child
		// needs a matching dot.
		transformStagePage = new Transform[centerOnChild.transform.childCount];

		stageElements = new StageElements[centerOnChild.transform.childCount];

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transform, "SelectStage/Share"), OnClickShare);

		for (int i = 0; i < stageElements.Length; i++) {
			stageElements[i] = Utility.GetComponent<StageElements>(transform, string.Format("PagePanel/Page/Element_{0}", (i + 1)));
		}

		for (int i = 0; i < transformStagePage.Length; i++) {
			transformStagePage[i] = Utility.GetComponent<Transform>(transform, string.Format("StagePage_{0}", (i + 1)));
		}

		transformNowPage = Utility.GetComponent<Transform>(transform, "NowPage");

		labelStar = Utility.GetComponent<UILabel>(transform, "SelectStage/starBtn/Star_Label");

		spriteDailyHighlight = Utility.GetComponent<UISprite>(transform, "SelectStage/DailyMissionBtn/icon_hi");
		spriteAttendanceHighlight = Utility.GetComponent<UISprite>(transform, "SelectStage/AttendanceBtn/icon_hi");
	}

	protected override void OnShow() {
		base.OnShow();

		// args[0] must be present and convertible to int; the number is cast to the group enum.
		groupType = (db.GroupType)Convert.ToInt32(args[0]);

		labelPositionHint.text = GameManager.Get.playerInfo.hint_Count.ToString();
		labelNowStage.text = TableText.Get.GetUIText("NowStage", "{Number}", GameManager.Get.GroupLastIndex(groupType.ToString()).ToString());
		labelTitle.text = TableText.Get.GetUIText(TableStage.Get.GetGroup(groupType).groupTitle);

		// Picks the page to open on, at 20 stages per page. When GroupCount equals the stage size,
		// the last stage's page is used: 60 of 60 gives (60 - 1) / 20 = 2, the last of pages 0 to
		// 2, where 60 / 20 = 3 would be past it. Otherwise a count of 25 gives 25 / 20 = 1.
		int repeatPage = GameManager.Get.GroupCount(groupType.ToString()) == TableStage.Get.GetStageSize(groupType) ? ((GameManager.Get.GroupCount(groupType.ToString()) - 1) / 20) : (GameManager.Get.GroupCount(groupType.ToString()) / 20);
		int maxPage = TableStage.Get.GetStageSize(groupType) / 20;

		// Centres the page dots 50 units apart: with 3 pages, start is -50, giving dots at -50, 0
		// and 50.
		int start = -25 * (maxPage - 1);

		// The panel moves left by 800 per page while its clip offset moves right by the same
		// amount, so the clip region stays over the same screen area while page repeatPage is
		// shown.
		panelPage.transform.localPosition =  new Vector3(- 800 * repeatPage , panelPage.transform.localPosition.y);
		panelPage.clipOffset = new Vector2( 800 * repeatPage, 0);

		// onFinished is set before Recenter, so PositionEnd runs when this recenter completes and
		// after each later one.
		centerOnChild.onFinished = PositionEnd;
		centerOnChild.Recenter();

		// Only the first maxPage children and their dots are shown and filled; the rest are
		// hidden.
		for (int i = 0; i < stageElements.Length; i++) {
			if (i < maxPage) {
				stageElements[i].gameObject.SetActive(true);
				Utility.SetVisible(transformStagePage[i], true);

				stageElements[i].SetData(groupType, i);

				transformStagePage[i].localPosition = new Vector3(start + 50 * i, transformStagePage[i].localPosition.y);
			}
			else {
				stageElements[i].gameObject.SetActive(false);

				Utility.SetVisible(transformStagePage[i], false);
			}
		}

		// The marker starts on the first dot and is moved by PositionEnd once the recenter
		// finishes.
		transformNowPage.localPosition = transformStagePage[0].localPosition;

		CreateParticle();

		labelStar.text = GameManager.Get.playerInfo.getStarCount.ToString();
		SetADTime();
		AttendanceTime();
		DailyMissionTime();
	}

	protected override void OnClose() {
		base.OnClose();
	}

	void CreateParticle() {

		ParticleManager.Get.Show("Particle_SelectStage");
	}



	void OnClickPlay() {

		ParticleManager.Get.Hide();
		FadeController.Instance.StartFadeInOut(() => {
			// The stage index passed to play is GameManager's GroupLastIndex for the group, the
			// same value shown in labelNowStage.
			ScreenManager.Get().ScreenEnter(ScreenElement.ScreenPlay, groupType, GameManager.Get.GroupLastIndex(groupType.ToString()));
		});
	}

	void AttendanceTime() {
		bool time = DateTime.Now.Date != GameManager.Get.Last_Attendance_Date.Date;

		Utility.SetVisible(spriteAttendanceHighlight, time);
	}

	void DailyMissionTime() {
		bool time_Easy = DateTime.Now.Date != GameManager.Get.Last_DailyMission_Easy_Date.Date;
		bool time_Normal = DateTime.Now.Date != GameManager.Get.Last_DailyMission_Normal_Date.Date;
		bool time_Hard = DateTime.Now.Date != GameManager.Get.Last_DailyMission_Hard_Date.Date;
		bool time_Master = DateTime.Now.Date != GameManager.Get.Last_DailyMission_Master_Date.Date;

		// &= does not short-circuit, so SetButton runs for every tier and may save and show unlock
		// messages even for a tier already done today.
		time_Easy &= SetButton(TableDailyMission.Get.GetDailyMissionGroup(db.DailyMissionType.Daily_Easy));
		time_Normal &= SetButton(TableDailyMission.Get.GetDailyMissionGroup(db.DailyMissionType.Daily_Normal));
		time_Hard &= SetButton(TableDailyMission.Get.GetDailyMissionGroup(db.DailyMissionType.Daily_Hard));
		time_Master &= SetButton(TableDailyMission.Get.GetDailyMissionGroup(db.DailyMissionType.Daily_Hall));
	

		Utility.SetVisible(spriteDailyHighlight, time_Easy || time_Normal || time_Hard || time_Master);
		
	}

	/// <summary>
	/// Same unlock rules as the lobby. UnlockType.None always counts as unlocked and is recorded
	/// silently. Stage_Star needs getStarCount of at least unlockCondition. Stage_Group needs
	/// GroupCount for unlockChapter to equal that chapter's stage size. A tier passing for the
	/// first time is added to DailyMission_Open_Popup, saved, and announced with the
	/// NewDailyMission text.
	/// </summary>
	bool SetButton(db.DB_DailyMissionGroup dailyMissionGroup) {

		db.DB_StageGroup unlockChapter = null;
		int stageCount = 0;
		int unlockstageCount = 0;

		// When unlockChapter is "None", both counts stay 0 and a Stage_Group comparison passes.
		if (!dailyMissionGroup.unlockChapter.Equals("None")) {

			unlockChapter = TableStage.Get.GetGroup(Utility.ParseAsEnum<db.GroupType>(dailyMissionGroup.unlockChapter));

			stageCount = GameManager.Get.GroupCount(unlockChapter.groupType.ToString());

			unlockstageCount = TableStage.Get.GetStageSize(unlockChapter.groupType);
		}

		switch (dailyMissionGroup.unlockType) {
			case db.UnlockType.None:
				if (!GameManager.Get.playerInfo.DailyMission_Open_Popup.Contains(dailyMissionGroup.dailyGroupType.ToString())) {
					GameManager.Get.playerInfo.DailyMission_Open_Popup.Add(dailyMissionGroup.dailyGroupType.ToString());
					GameManager.Get.SavePlayerInfo();

				}

				return true;
			case db.UnlockType.Stage_Star:
				if (GameManager.Get.playerInfo.getStarCount < dailyMissionGroup.unlockCondition)
					return false;
				break;
			case db.UnlockType.Stage_Group:
				if (stageCount != unlockstageCount)
					return false;

				break;
		}

		if (!GameManager.Get.playerInfo.DailyMission_Open_Popup.Contains(dailyMissionGroup.dailyGroupType.ToString())) {
			GameManager.Get.playerInfo.DailyMission_Open_Popup.Add(dailyMissionGroup.dailyGroupType.ToString());
			GameManager.Get.SavePlayerInfo();

			MessageBox.Show(TableText.Get.GetUIText("NewDailyMission", "{Level}", TableText.Get.GetUIText(dailyMissionGroup.dailyGroupTitle)));

		}

		return true;
	}


	/// <summary>
	/// Example: with ADTime 90 and an ad 14 min 30 s ago, 75 min 30 s remain, shown as 75:30,
	/// because whole minutes come from TotalMinutes and seconds are padded to two digits.
	/// </summary>
	void SetADTime() {

		TimeSpan timeSpan = DateTime.Now - GameManager.Get.Last_ADTimer;

		if (timeSpan.TotalMinutes > TableSettings.Get.ADTime) {
			buttonADS.isEnabled = true;
			Utility.SetVisible(labelADS, false);
		}
		else {
			DateTime dateTime = GameManager.Get.Last_ADTimer.AddMinutes(TableSettings.Get.ADTime);

			timeSpan = dateTime - DateTime.Now;

			buttonADS.isEnabled = false;
			Utility.SetVisible(labelADS, true);

			labelADS.text = string.Format("{0}:{1:00}", (int)timeSpan.TotalMinutes, timeSpan.Seconds);
		}
	}

	void ViewAD() {

		IronSourceManager.Get.ShowRewardedVideo();

	}

	void OnRewardAdsCallback() {
		GameManager.Get.SetLastADTimer();
		SetADTime();

		UIPopupManager.Get.Show("UI_GetItem", UIGetItemType.ADReward);
	}

	/// <summary>
	/// Maps the panel's x position back to a page index. For example, x = -1600 gives -1600 / 799 ≈
	/// -2.0025, which truncates to -2, so the marker moves to page 2's dot. The index must stay
	/// below the dot count.
	/// </summary>
	void PositionEnd() {

		int pageNum = Mathf.Abs((int)(panelPage.transform.localPosition.x / 799));

		transformNowPage.localPosition = transformStagePage[pageNum].localPosition;

	}

	/// <summary>
	/// Ticks the countdown only while the ad button is disabled.
	/// </summary>
	void Update() {
		if (!buttonADS.isEnabled) {
			SetADTime();
		}
	}

	/// <summary>
	/// Only game events are registered here; sign-in callbacks are not.
	/// </summary>
	void OnEnable() {
		EventManager.Get.AddEventListener(this);
	}

	void OnDisable() {
		EventManager.Get.RemoveEventListener(this);
	}

	public void OnHandleEvent(GameEventType gameEventType, params object[] args) {

		switch (gameEventType) {
			case GameEventType.UpdateHintCount:
				labelPositionHint.text = GameManager.Get.playerInfo.hint_Count.ToString();
				break;

			case GameEventType.RewardedVideoAD:
				OnRewardAdsCallback();
				break;
			// ReShowUI refreshes only the attendance highlight.
			case GameEventType.ReShowUI:
				AttendanceTime();
				break;
		}

	}

	void OnClickShare() {
		MellaNix.ELVELIAManager.GetInstance().ShareWithFriends();
	}

	#endregion



}
