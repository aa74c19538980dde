/*
 * Result popup shown after a daily mission. OnShow reads the mission type from args[0], adds that
 * group's hint reward to the player's hint count, fills the labels and tints the level sprite by
 * difficulty. It then calls SetLastDailyMissionTimer for that type. The Home button closes the
 * popup and sends a Game_Home event.
 */
using System;
using UnityEngine;

public class UIDailyResult : UIPopup {
	UILabel labelHome;
	UILabel labelItemCount;
	UILabel labelLevel;
	UILabel labelMessage;

	UISprite spriteLevel;

	Transform transformContainer;

	protected override void OnAwake() {
		transformContainer = Utility.GetComponent<Transform>(transform, "Container");
		labelHome = Utility.GetComponent<UILabel>(transformContainer, "Button_Home/BtnLabel");
		labelItemCount = Utility.GetComponent<UILabel>(transformContainer, "item/BtnLabel");
		labelLevel = Utility.GetComponent<UILabel>(transformContainer, "difficulty_Label");
		labelMessage = Utility.GetComponent<UILabel>(transformContainer, "Daily_Label");

		spriteLevel = Utility.GetComponent<UISprite>(transformContainer, "LevelSprite");

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformContainer, "Button_Home"), ClickHome);
	}

	protected override void OnShow() {
		base.OnShow();

		SoundManager.Get.PlaySFX("Drop");
		SoundManager.Get.PlaySFX("Game_over_2");
		Utility.UITweenScale(transformContainer);
		Utility.UITweenPosition(transformContainer);

		labelHome.text = TableText.Get.GetUIText("dailyClose");
		labelMessage.text = TableText.Get.GetUIText("dailyResultMessage");

		// args[0] must hold a value Convert.ToInt32 accepts, such as a boxed DailyMissionType or
		// its number, which is then cast back to the mission type.
		db.DB_DailyMissionGroup dailyMissionGroup = TableDailyMission.Get.GetDailyMissionGroup((db.DailyMissionType)Convert.ToInt32(args[0]));

		// The reward is added on each OnShow, so each call grants the hints again.
		GameManager.Get.playerInfo.hint_Count += dailyMissionGroup.hint;

		labelItemCount.text = string.Format("{0}", dailyMissionGroup.hint);
		labelLevel.text = TableText.Get.GetUIText(dailyMissionGroup.dailyGroupTitle);

		// A type outside these four cases keeps the sprite's previous color.
		switch (dailyMissionGroup.dailyGroupType) {
			case db.DailyMissionType.Daily_Easy:
				spriteLevel.color = new Color32(0, 255, 0, 255);
				break;
			case db.DailyMissionType.Daily_Normal:
				spriteLevel.color = new Color32(0, 200, 255, 255);
				break;
			case db.DailyMissionType.Daily_Hard:
				spriteLevel.color = new Color32(255, 120, 0, 255);
				break;
			case db.DailyMissionType.Daily_Hall:
				spriteLevel.color = new Color32(255, 0, 0, 255);
				break;
		}

		// Runs after the reward and labels are set, using the type stored in the table group
		// rather than the raw argument.
		GameManager.Get.SetLastDailyMissionTimer(dailyMissionGroup.dailyGroupType);
	}

	void ClickHome() {
		Close();
		EventManager.Get.SendGameEvent(GameEventType.Game_Home);
	}
}
