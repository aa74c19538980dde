/*
 * Drives the lobby popup that lists stage groups and shows the player's stars, hint count,
 * daily-mission and attendance highlights, and a rewarded-ad cooldown. OnAwake looks up child
 * widgets by path and wires the buttons once. OnShow rereads every display from GameManager and
 * the tables, rebuilds the group list, and may open the attendance popup. While enabled, the popup
 * receives game events and sign-in changes, and Update keeps the ad countdown ticking while the ad
 * button is disabled.
 */
using System;
using db;
using UnityEngine;
using MellaNix;

public class UISelectGroup : UIPopup, IEventListener
{

	#region Component

	UILabel labelStar;
	UILabel labelADS;
	UILabel labelPositionHint;
	UIButton buttonADS;
	UISprite spriteDailyHighlight;
	UISprite spriteAttendanceHighlight;
	/// <summary>
	/// Recycled list whose rows are filled by OnInitializeStage; SetStageList resets its callback
	/// and index range on every show.
	/// </summary>
	NGUIWrapContent wrapContentList;

	#endregion

	#region Private Method

	protected override void OnAwake() {
		base.OnAwake();

		wrapContentList = Utility.GetComponent<NGUIWrapContent>(transform, "ListPanel/StageList/StageGrid");

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transform, "SelectStage/SettingBtn"), () => {
			UIPopupManager.Get.Show("UI_Setup");
		});

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transform, "SelectStage/ShopBtn"), () => {
			StoreManager.Get.GetProductListingDetails(TableShop.Get.GetIapSKU());
		});

		labelStar = Utility.GetComponent<UILabel>(transform, "SelectStage/starBtn/Star_Label");

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transform,"SelectStage/DailyMissionBtn"),() => {
			UIPopupManager.Get.Show("UI_Daily");
		});

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transform, "SelectStage/AttendanceBtn"), () => {
			UIPopupManager.Get.Show("UI_Attendance");
		});

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transform, "SelectStage/Share"), OnClickShare);

		spriteDailyHighlight = Utility.GetComponent<UISprite>(transform, "SelectStage/DailyMissionBtn/icon_hi");
		spriteAttendanceHighlight = Utility.GetComponent<UISprite>(transform, "SelectStage/AttendanceBtn/icon_hi");

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transform, "SelectStage/GoogleBtn"), SetPlatform);

		buttonADS = Utility.GetComponent<UIButton>(transform, "SelectStage/Ads");

		// The ad button only starts a rewarded video; the reward arrives later as a
		// RewardedVideoAD game event, handled in OnHandleEvent.
		UIEventDelegateUtils.SetOnClick(buttonADS, ViewAD);

		labelADS = Utility.GetComponent<UILabel>(transform, "SelectStage/Ads/Label");

		labelPositionHint = Utility.GetComponent<UILabel>(transform, "SelectStage/Position_Hint/Label");

		UISprite googleSprite = Utility.GetComponent<UISprite>(transform, "SelectStage/GoogleBtn/goodle_icon");
		// The scale is saved before MakePixelPerfect and written back after it, so swapping the
		// sprite resizes the widget without leaving a different transform scale behind.
		Vector3 localScale = googleSprite.transform.localScale;

		googleSprite.spriteName = "s3_icon_google_01";
		googleSprite.MakePixelPerfect();

		googleSprite.transform.localScale = localScale;

	}

	protected override void OnShow() {
		base.OnShow();

		labelPositionHint.text = GameManager.Get.playerInfo.hint_Count.ToString();
		labelStar.text = GameManager.Get.playerInfo.getStarCount.ToString();
		SetStageList();

		CreateParticle();

		DailyMissionTime();
		AttendanceTime();
		SetADTime();

		// The attendance popup opens here only when StartTutorial returns false and the last
		// attendance date is not today's date; when the lobby tutorial starts, it is not opened.
		if (!TutorialManager.Get.StartTutorial(TutorialID.Start_Lobby)) {

			if (DateTime.Now.Date != GameManager.Get.Last_Attendance_Date.Date)
				UIPopupManager.Get.Show("UI_Attendance");
		}
	}

	protected override void OnClose() {
		base.OnClose();
	}

	void CreateParticle() {
		ParticleManager.Get.Show("Particle_SelectStage");
	}

	/// <summary>
	/// Binds one recycled row to a group. SetStageList sets minIndex to minus the group count, so
	/// realIndex counts down from 0 and Abs turns it into a position. With 5 groups, realIndex -3
	/// shows (GroupType)3, while -5 gives index 5, which is not below GroupSize, so the row is
	/// hidden. Objects without a GroupElement are left unchanged.
	/// </summary>
	void OnInitializeStage(GameObject go, int wrapIndex, int realIndex) {
		GroupElement element = go.GetComponent<GroupElement>();

		if (element) {

			int index = Mathf.Abs(realIndex);

			if (index >= TableStage.Get.GroupSize()) {
				go.SetActive(false);
			}
			else {
				go.SetActive(true);

				element.SetData((GroupType)index);
			}

		}
	}

	void SetStageList() {
		// Clear runs before the callback and range are set, and ResetPositions runs last, so rows
		// are laid out again using the current group count.
		wrapContentList.Clear();

		wrapContentList.onInitializeItem = OnInitializeStage;

		wrapContentList.minIndex = -1 * TableStage.Get.GroupSize();

		wrapContentList.ResetPositions();
	}

	/// <summary>
	/// An empty GoogleID on the stored user starts sign-in, and OnSignCallback later stores the
	/// returned user; a user with a GoogleID gets the UI_Platform popup instead.
	/// </summary>
	void SetPlatform() {

		if (String.IsNullOrEmpty(GameManager.Get.m_cElveliaUser.GoogleID)) {
			ELVELIAManager.GetInstance().SignIn();
		}
		else {
			UIPopupManager.Get.Show("UI_Platform");
		}
	}



	/// <summary>
	/// Highlights the attendance button whenever the last attendance date differs from today's.
	/// </summary>
	void AttendanceTime() {
		bool time = DateTime.Now.Date != GameManager.Get.Last_Attendance_Date.Date;

		Utility.SetVisible(spriteAttendanceHighlight, time);
	}

	/// <summary>
	/// The daily highlight shows when at least one tier is both unlocked and not yet done today.
	/// </summary>
	void DailyMissionTime() {
		bool time_Easy = DateTime.Now.Date != GameManager.Get.Last_DailyMission_Easy_Date.Date;
		bool time_Normal = DateTime.Now.Date != GameManager.Get.Last_DailyMission_Normal_Date.Date;
		bool time_Hard = DateTime.Now.Date != GameManager.Get.Last_DailyMission_Hard_Date.Date;
		bool time_Master = DateTime.Now.Date != GameManager.Get.Last_DailyMission_Master_Date.Date;

		// &= on bools does not short-circuit, so SetButton runs for all four tiers even when the
		// date test is already false; its unlock bookkeeping and first-unlock message happen
		// regardless of today's completions.
		time_Easy &= SetButton(TableDailyMission.Get.GetDailyMissionGroup(DailyMissionType.Daily_Easy));
		time_Normal &= SetButton(TableDailyMission.Get.GetDailyMissionGroup(DailyMissionType.Daily_Normal));
		time_Hard &= SetButton(TableDailyMission.Get.GetDailyMissionGroup(DailyMissionType.Daily_Hard));
		time_Master &= SetButton(TableDailyMission.Get.GetDailyMissionGroup(DailyMissionType.Daily_Hall));


		Utility.SetVisible(spriteDailyHighlight, time_Easy || time_Normal || time_Hard || time_Master);

	}

	/// <summary>
	/// Returns whether a daily-mission tier is unlocked. The first time a tier is seen unlocked,
	/// its type name is added to DailyMission_Open_Popup and player info is saved. UnlockType.None
	/// tiers are recorded silently; other tiers also show the NewDailyMission message on that first
	/// pass.
	/// </summary>
	bool SetButton(DB_DailyMissionGroup dailyMissionGroup) {

		DB_StageGroup unlockChapter = null;
		int stageCount = 0;
		int unlockstageCount = 0;

		// Chapter data is read only when unlockChapter is not the literal "None"; otherwise both
		// counts stay 0, so a Stage_Group check compares 0 with 0 and passes.
		if (!dailyMissionGroup.unlockChapter.Equals("None")) {

			unlockChapter = TableStage.Get.GetGroup(Utility.ParseAsEnum<GroupType>(dailyMissionGroup.unlockChapter));

			stageCount = GameManager.Get.GroupCount(unlockChapter.groupType.ToString());

			unlockstageCount = TableStage.Get.GetStageSize(unlockChapter.groupType);
		}

		switch (dailyMissionGroup.unlockType) {
			case UnlockType.None:
				if (!GameManager.Get.playerInfo.DailyMission_Open_Popup.Contains(dailyMissionGroup.dailyGroupType.ToString())) {
					GameManager.Get.playerInfo.DailyMission_Open_Popup.Add(dailyMissionGroup.dailyGroupType.ToString());
					GameManager.Get.SavePlayerInfo();

				}

				return true;
			// Example: unlockCondition 30 with 25 stars returns false; 30 or more stars falls
			// through to the first-unlock check.
			case UnlockType.Stage_Star:
				if (GameManager.Get.playerInfo.getStarCount < dailyMissionGroup.unlockCondition)
					return false;
				break;
			// Unlocks only when GameManager's GroupCount for the chapter equals that chapter's
			// stage size from TableStage.
			case UnlockType.Stage_Group:
				if (stageCount != unlockstageCount)
					return false;

				break;
		}

		// Reached by Stage_Star and Stage_Group tiers that passed their check, and by any
		// unlockType the switch does not list.
		if (!GameManager.Get.playerInfo.DailyMission_Open_Popup.Contains(dailyMissionGroup.dailyGroupType.ToString())) {
			GameManager.Get.playerInfo.DailyMission_Open_Popup.Add(dailyMissionGroup.dailyGroupType.ToString());
			GameManager.Get.SavePlayerInfo();

			MessageBox.Show(TableText.Get.GetUIText("NewDailyMission", "{Level}", TableText.Get.GetUIText(dailyMissionGroup.dailyGroupTitle)));

		}

		return true;
	}

	#endregion

	#region Event Method

	/// <summary>
	/// Each registration here is removed in OnDisable, so events and sign callbacks reach this
	/// popup only while it is enabled.
	/// </summary>
	void OnEnable() {
		EventManager.Get.AddEventListener(this);

		ELVELIAManager.GetInstance().AddSignInEvent(OnSignCallback);
		ELVELIAManager.GetInstance().AddSignOutEvent(OnSignCallback);
	}

	void OnDisable() {
		EventManager.Get.RemoveEventListener(this);

		ELVELIAManager.GetInstance().RemoveSignInEvent(OnSignCallback);
		ELVELIAManager.GetInstance().RemoveSignOutEvent(OnSignCallback);
	}

	public void OnHandleEvent(GameEventType gameEventType, params object[] args) {

		switch (gameEventType) {
			case GameEventType.UpdateHintCount:
				labelPositionHint.text = GameManager.Get.playerInfo.hint_Count.ToString();
				break;

			case GameEventType.RewardedVideoAD:
				OnRewardAdsCallback();
				break;
			// ReShowUI refreshes only the attendance highlight; the daily highlight and ad state
			// are not recomputed here.
			case GameEventType.ReShowUI:
				AttendanceTime();
				break;
		}

	}


	/// <summary>
	/// Enables the ad button once more than ADTime minutes have passed since Last_ADTimer.
	/// Otherwise it disables the button and shows the time left until Last_ADTimer plus ADTime.
	/// Example: with ADTime 30 and an ad 17 min 26 s ago, 12 min 34 s remain, shown as 12:34.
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

			labelADS.text = string.Format("{0}:{1}", timeSpan.Minutes, timeSpan.Seconds);
		}
	}

	/// <summary>
	/// Used for both sign-in and sign-out events; stores whichever user the manager passes, so
	/// SetPlatform reads the current GoogleID.
	/// </summary>
	void OnSignCallback(ELVELIAUser enpuser) {
		GameManager.Get.m_cElveliaUser = enpuser;
	}

	void ViewAD() {

		IronSourceManager.Get.ShowRewardedVideo();

	}

	/// <summary>
	/// The timer is reset before SetADTime, so the button is disabled and the countdown is shown
	/// before the reward popup opens.
	/// </summary>
	void OnRewardAdsCallback() {
		GameManager.Get.SetLastADTimer();
		SetADTime();

		UIPopupManager.Get.Show("UI_GetItem", UIGetItemType.ADReward);
	}

	/// <summary>
	/// Polls every frame only while the ad button is disabled; SetADTime re-enables the button once
	/// the cooldown passes, which stops the polling.
	/// </summary>
	void Update() {
		if (!buttonADS.isEnabled) {
			SetADTime();
		}
	}

	void OnClickShare() {
		ELVELIAManager.GetInstance().ShareWithFriends();
	}
	#endregion
}
