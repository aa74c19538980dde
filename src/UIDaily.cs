/*
 * Popup listing four daily missions (Easy, Normal, Hard, Hall), each with a title, a play button,
 * a hint line and a lock sprite. OnShow reads each mission group from the table. For each group,
 * SetTimer writes either a countdown or the play text, and SetButton picks visibility from the
 * group's unlock rule and from whether the mission was already played today. Update refreshes the
 * countdowns every frame. A play click closes the popup and enters the play screen with that
 * mission type once the fade runs.
 */
using UnityEngine;
using System;

public class UIDaily : UIPopup {
	Transform transformContainer;

	UILabel labelTitle;
	UILabel labelEasy;
	UILabel labelEasyHint;
	UILabel labelEasyBtn;
	UILabel labelNormal;
	UILabel labelNormalHint;
	UILabel labelNormalBtn;
	UILabel labelHard;
	UILabel labelHardHint;
	UILabel labelHardBtn;
	UILabel labelHall;
	UILabel labelHallBtn;
	UILabel labelHallHint;

	UIButton buttonEasy;
	UIButton buttonNormal;
	UIButton buttonHard;
	UIButton buttonHall;

	UISprite spriteEasy;
	UISprite spriteNormal;
	UISprite spriteHard;
	UISprite spriteHall;

	/// <summary>
	/// Each difficulty binds its lock sprite, title, button label, hint label and button from the
	/// same child layout, and wires the button to its own play handler; the Hall fields bind to the
	/// Hell children.
	/// </summary>
	protected override void OnAwake() {
		transformContainer = Utility.GetComponent<Transform>(transform, "Container");
		labelTitle = Utility.GetComponent<UILabel>(transformContainer, "Message");

		spriteEasy = Utility.GetComponent<UISprite>(transformContainer, "Easy/button/Lock");
		labelEasy = Utility.GetComponent<UILabel>(transformContainer, "Easy/difficulty_Label");
		labelEasyBtn = Utility.GetComponent<UILabel>(transformContainer, "Easy/button/BtnLabel");
		labelEasyHint = Utility.GetComponent<UILabel>(transformContainer, "Easy/BtnLabel");
		buttonEasy = Utility.GetComponent<UIButton>(transformContainer, "Easy/button");

		UIEventDelegateUtils.SetOnClick(buttonEasy, OnClickPlayEasy);

		spriteNormal = Utility.GetComponent<UISprite>(transformContainer, "Normal/button/Lock");
		labelNormal = Utility.GetComponent<UILabel>(transformContainer, "Normal/difficulty_Label");
		labelNormalBtn = Utility.GetComponent<UILabel>(transformContainer, "Normal/button/BtnLabel");
		labelNormalHint = Utility.GetComponent<UILabel>(transformContainer, "Normal/BtnLabel");
		buttonNormal = Utility.GetComponent<UIButton>(transformContainer, "Normal/button");

		UIEventDelegateUtils.SetOnClick(buttonNormal, OnClickPlayNormal);

		spriteHard = Utility.GetComponent<UISprite>(transformContainer, "Hard/button/Lock");
		labelHard = Utility.GetComponent<UILabel>(transformContainer, "Hard/difficulty_Label");
		labelHardBtn = Utility.GetComponent<UILabel>(transformContainer, "Hard/button/BtnLabel");
		labelHardHint = Utility.GetComponent<UILabel>(transformContainer, "Hard/BtnLabel");
		buttonHard = Utility.GetComponent<UIButton>(transformContainer, "Hard/button");

		UIEventDelegateUtils.SetOnClick(buttonHard, OnClickPlayHard);
		
		spriteHall = Utility.GetComponent<UISprite>(transformContainer, "Hell/button/Lock");
		labelHall = Utility.GetComponent<UILabel>(transformContainer, "Hell/difficulty_Label");
		labelHallBtn = Utility.GetComponent<UILabel>(transformContainer, "Hell/button/BtnLabel");
		labelHallHint = Utility.GetComponent<UILabel>(transformContainer, "Hell/BtnLabel");
		buttonHall = Utility.GetComponent<UIButton>(transformContainer, "Hell/button");

		UIEventDelegateUtils.SetOnClick(buttonHall, OnClickPlayHall);

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformContainer, "Close"), Close);
	}

	protected override void OnShow() {
		SoundManager.Get.PlaySFX("Drop");
		Utility.UITweenPosition(transformContainer);
		Utility.UITweenScale(transformContainer);

		labelTitle.text = TableText.Get.GetUIText("dailyMission");
		SetUIElement();
	}

	void SetUIElement() {
		db.DB_DailyMissionGroup easy = TableDailyMission.Get.GetDailyMissionGroup(db.DailyMissionType.Daily_Easy);
		db.DB_DailyMissionGroup normal = TableDailyMission.Get.GetDailyMissionGroup(db.DailyMissionType.Daily_Normal);
		db.DB_DailyMissionGroup hard = TableDailyMission.Get.GetDailyMissionGroup(db.DailyMissionType.Daily_Hard);
		db.DB_DailyMissionGroup hall = TableDailyMission.Get.GetDailyMissionGroup(db.DailyMissionType.Daily_Hall);

		labelEasy.text = TableText.Get.GetUIText(easy.dailyGroupTitle);
		SetTimer(GameManager.Get.Last_DailyMission_Easy_Date, labelEasyBtn);
		// Playable only when the last play date falls on a different calendar day than today; e.g.
		// a last play yesterday at 23:59 and now 00:01 gives Days 1, so the button may show.
		SetButton(easy, buttonEasy, labelEasyHint, spriteEasy, (DateTime.Now.Date - GameManager.Get.Last_DailyMission_Easy_Date.Date).Days != 0);

		labelNormal.text = TableText.Get.GetUIText(normal.dailyGroupTitle);
		SetTimer(GameManager.Get.Last_DailyMission_Normal_Date, labelNormalBtn);
		SetButton(normal, buttonNormal, labelNormalHint, spriteNormal, (DateTime.Now.Date - GameManager.Get.Last_DailyMission_Normal_Date.Date).Days != 0);

		labelHard.text = TableText.Get.GetUIText(hard.dailyGroupTitle);
		SetTimer(GameManager.Get.Last_DailyMission_Hard_Date, labelHardBtn);
		SetButton(hard, buttonHard, labelHardHint, spriteHard, (DateTime.Now.Date - GameManager.Get.Last_DailyMission_Hard_Date.Date).Days != 0);

		labelHall.text = TableText.Get.GetUIText(hall.dailyGroupTitle);
		// The Hall row reads the Master date.
		SetTimer(GameManager.Get.Last_DailyMission_Master_Date, labelHallBtn);
		SetButton(hall, buttonHall, labelHallHint, spriteHall, (DateTime.Now.Date - GameManager.Get.Last_DailyMission_Master_Date.Date).Days != 0);
	}

	/// <summary>
	/// The unlock state overrides isEnabled. A locked mission hides the button, shows the lock
	/// sprite and writes its requirement text. An unlocked mission shows the button only when
	/// isEnabled is true, and writes the reward text with the hint count.
	/// </summary>
	void SetButton(db.DB_DailyMissionGroup dailyMissionGroup, UIButton button, UILabel label, UISprite spriteLock, bool isEnabled) {
		db.DB_StageGroup dailyMissionGroupUnlockChapter = null;

		int iFinishCount = 0;
		int iFinishMaxCount = 0;

		// Group progress is looked up only when unlockChapter names a group; with None, both
		// counts stay 0.
		if(dailyMissionGroup.unlockChapter.Equals("None") == false) { 
			dailyMissionGroupUnlockChapter = TableStage.Get.GetGroup(Utility.ParseAsEnum<db.GroupType>(dailyMissionGroup.unlockChapter));
			iFinishCount = GameManager.Get.GroupCount(dailyMissionGroupUnlockChapter.groupType.ToString());
			iFinishMaxCount = TableStage.Get.GetStageSize(dailyMissionGroupUnlockChapter.groupType);
		}

		switch (dailyMissionGroup.unlockType) {
			case db.UnlockType.None:
				Utility.SetVisible(button, isEnabled);
				Utility.SetVisible(spriteLock.transform, false);
				label.text = TableText.Get.GetUIText("Shop_Item", "{Number}", dailyMissionGroup.hint.ToString());
				break;
			
			case db.UnlockType.Stage_Star:
				// Compares the player's star total with unlockCondition; e.g. 30 stars against a
				// condition of 30 unlocks.
				if (GameManager.Get.playerInfo.getStarCount >= dailyMissionGroup.unlockCondition) {
					Utility.SetVisible(button, isEnabled);
					Utility.SetVisible(spriteLock.transform, false);
					label.text = TableText.Get.GetUIText("Shop_Item", "{Number}", dailyMissionGroup.hint.ToString());
				}
				else {
					Utility.SetVisible(button, false);
					Utility.SetVisible(spriteLock.transform, true);
					label.text = TableText.Get.GetUIText("dailyOpen_Star", "{Number}", dailyMissionGroup.unlockCondition.ToString());
				}
				break;
			
			case db.UnlockType.Stage_Group:
				// Unlocks once every stage of the group is finished, e.g. 12 of 12; with
				// unlockChapter None both counts are 0, so this check passes.
				if (iFinishCount == iFinishMaxCount) {
					Utility.SetVisible(button, isEnabled);
					Utility.SetVisible(spriteLock.transform, false);
					label.text = TableText.Get.GetUIText("Shop_Item", "{Number}", dailyMissionGroup.hint.ToString());
				}
				else {
					Utility.SetVisible(button, false);
					Utility.SetVisible(spriteLock.transform, true);
					label.text = TableText.Get.GetUIText("dailyOpen_Group", "{Name}", TableText.Get.GetUIText(dailyMissionGroupUnlockChapter.groupTitle));
				}
				break;

			// Other unlock types leave the button, lock sprite and hint label as they were.
			default:
				break;
		}
	}

	/// <summary>
	/// Closes the popup and hides particles first, then passes the screen change to the fade as its
	/// callback; the four play handlers differ only in mission type.
	/// </summary>
	void OnClickPlayEasy() {
		Close();
		ParticleManager.Get.Hide();
		FadeController.Instance.StartFadeInOut(() => { ScreenManager.Get().ScreenEnter(ScreenElement.ScreenPlay, db.DailyMissionType.Daily_Easy); });
	}

	void OnClickPlayNormal() {
		Close();
		ParticleManager.Get.Hide();
		FadeController.Instance.StartFadeInOut(() => { ScreenManager.Get().ScreenEnter(ScreenElement.ScreenPlay, db.DailyMissionType.Daily_Normal); });
	}

	void OnClickPlayHard() {
		Close();
		ParticleManager.Get.Hide();
		FadeController.Instance.StartFadeInOut(() => { ScreenManager.Get().ScreenEnter(ScreenElement.ScreenPlay, db.DailyMissionType.Daily_Hard); });
	}

	void OnClickPlayHall() {
		Close();
		ParticleManager.Get.Hide();
		FadeController.Instance.StartFadeInOut(() => { ScreenManager.Get().ScreenEnter(ScreenElement.ScreenPlay, db.DailyMissionType.Daily_Hall); });
	}

	/// <summary>
	/// On the day of the last play, shows the time left until the next midnight; on any other day,
	/// shows the play text. E.g. with a play at 14:00 and now 21:30, next midnight minus now is
	/// 2h30m, shown as 2:30. Minutes are not zero-padded, so 2h05m shows as 2:5.
	/// </summary>
	void SetTimer(DateTime dailyMissionDate, UILabel uiLabelBtn) {
		if ((DateTime.Now.Date - dailyMissionDate.Date).Days == 0) {
			System.DateTime tomorrow = dailyMissionDate.Date.AddDays(1);
			System.TimeSpan diff = tomorrow - DateTime.Now;

			uiLabelBtn.text = string.Format("{0}:{1}", diff.Hours, diff.Minutes);
		}
		else { uiLabelBtn.text = TableText.Get.GetUIText("dailyBtn"); }
	}

	/// <summary>
	/// Runs every frame while the popup is active so the countdowns tick down. A mission whose
	/// stored date string is empty keeps the text set in OnShow.
	/// </summary>
	void Update() { 
		if (string.IsNullOrEmpty(GameManager.Get.playerInfo.LastDailyMission_Easy_Date) == false) {
			SetTimer(GameManager.Get.Last_DailyMission_Easy_Date, labelEasyBtn);
		}
		
		if(string.IsNullOrEmpty(GameManager.Get.playerInfo.LastDailyMission_Normal_Date) == false) {
			SetTimer(GameManager.Get.Last_DailyMission_Normal_Date, labelNormalBtn);
		}

		if (string.IsNullOrEmpty(GameManager.Get.playerInfo.LastDailyMission_Hard_Date) == false) {
			SetTimer(GameManager.Get.Last_DailyMission_Hard_Date, labelHardBtn);
		}

		if (string.IsNullOrEmpty(GameManager.Get.playerInfo.LastDailyMission_Master_Date) == false) {
			SetTimer(GameManager.Get.Last_DailyMission_Master_Date, labelHallBtn);
		}
	}
}
