/*
 * Attendance popup with seven day slots. OnAwake finds the slot components and wires Close. OnShow
 * plays the drop sound, tweens the container in, sets the title and fills each slot with its
 * index. While enabled, the popup listens for ReShowUI events and refills the slots when one
 * arrives.
 */
using UnityEngine;

public class UIAttendance : UIPopup, IEventListener {
	Transform transformContainer;
	UILabel labelTitle;
	AttendanceElement[] attendanceElement = new AttendanceElement[7];

	protected override void OnAwake() {
		transformContainer = Utility.GetComponent<Transform>(transform, "Container");
		labelTitle = Utility.GetComponent<UILabel>(transformContainer, "Title");

		for (int i = 0; i < attendanceElement.Length; i++) {
			// Index i maps to child Day_0{i+1}, so the array length of 7 matches the children
			// Day_01 to Day_07.
			attendanceElement[i] = Utility.GetComponent<AttendanceElement>(transformContainer, string.Format("Day_0{0}", i + 1));
		}

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformContainer, "Close"), Close);
	}

	protected override void OnShow() {
		SoundManager.Get.PlaySFX("Drop");
		Utility.UITweenPosition(transformContainer);
		Utility.UITweenScale(transformContainer);

		labelTitle.text = TableText.Get.GetUIText("TitleAttendance");

		SetAttendanceElement();
	}

	void SetAttendanceElement() {
		for (int i = 0; i < attendanceElement.Length; i++) { attendanceElement[i].SetUI(i); }
	}

	/// <summary>
	/// Registration is paired with the removal in OnDisable, so a disabled popup receives no
	/// events.
	/// </summary>
	void OnEnable() {
		EventManager.Get.AddEventListener(this);
	}

	void OnDisable() {
		EventManager.Get.RemoveEventListener(this);
	}

	public void OnHandleEvent(GameEventType gameEventType, params object[] args) {
		switch (gameEventType) {
			case GameEventType.ReShowUI: SetAttendanceElement(); break;
			default: break;
		}
	}
}
