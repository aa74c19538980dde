/*
 * Options popup with on/off toggles for music and effects, a share button, and a Google
 * sign-in/sign-out button. OnAwake wires the controls inside Container. OnShow plays a drop sound,
 * tweens the container in, localizes the labels and loads the toggle states from playerInfo. The
 * platform button's look follows whether the stored user has a GoogleID; sign results come back
 * through OnSignCallback, which stores the user and redraws the button.
 */
using System;
using UnityEngine;
using MellaNix;

public class UISetup : UIPopup
{
	UILabel titleLabel;
	UILabel bgmLabel;
	UILabel sfxLabel;
	UILabel platformLabel;
	UILabel shareLabel;
	UIButton platformButton;
	UIToggle soundToggle;
	UIToggle effectToggle;
	UISprite platformSprite;
	
	Transform transformContainer;

	#region Unity Method

	protected override void OnAwake() {

		transformContainer = Utility.GetComponent<Transform>(transform, "Container");

		titleLabel = Utility.GetComponent<UILabel>(transformContainer, "Message");

		soundToggle = Utility.GetComponent<UIToggle>(transformContainer, "Sound");

		// Toggle handlers read the new value from UIToggle.current and save player info on each
		// change.
		UIEventDelegateUtils.SetOnChange(soundToggle, SetSound);

		bgmLabel = Utility.GetComponent<UILabel>(transformContainer, "Sound/BtnLabel");

		effectToggle = Utility.GetComponent<UIToggle>(transformContainer, "Effect");

		UIEventDelegateUtils.SetOnChange(effectToggle, SetEffect);

		sfxLabel = Utility.GetComponent<UILabel>(transformContainer, "Effect/BtnLabel");

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformContainer, "Share"), OnClickShare);

		shareLabel = Utility.GetComponent<UILabel>(transformContainer, "Share/BtnLabel");

		platformButton = Utility.GetComponent<UIButton>(transformContainer, "Platform");

		UIEventDelegateUtils.SetOnClick(platformButton, SetPlatform);

		platformLabel = Utility.GetComponent<UILabel>(transformContainer, "Platform/BtnLabel");
		// The sprite comes from the same Platform object as the button, so SetPlatformButton
		// changes the button's own background.
		platformSprite = Utility.GetComponent<UISprite>(transformContainer, "Platform");

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformContainer, "Close"), Close);


	}

	protected override void OnShow() {

		SoundManager.Get.PlaySFX("Drop");

		Utility.UITweenPosition(transformContainer);
		Utility.UITweenScale(transformContainer);

		titleLabel.text = TableText.Get.GetUIText("Option");
		bgmLabel.text = TableText.Get.GetUIText("BGM");
		sfxLabel.text = TableText.Get.GetUIText("SFX");
		shareLabel.text = TableText.Get.GetUIText("Share_Title");
	

		soundToggle.value = GameManager.Get.playerInfo.BGMVolume;
		effectToggle.value = GameManager.Get.playerInfo.SFXVolume;

		SetPlatformButton();
	}

	void SetPlatformButton() {
		// An empty GoogleID shows the sign-in bar and label; any other value shows sign-out.
		if (String.IsNullOrEmpty(GameManager.Get.m_cElveliaUser.GoogleID)) {
			platformSprite.spriteName = "google_bar_01";
			platformLabel.text = TableText.Get.GetUIText("SignIn");
			
		}
		else {
			platformSprite.spriteName = "google_bar_02";
			platformLabel.text = TableText.Get.GetUIText("SignOut");
		}
	}

	/// <summary>
	/// Starts sign-in or sign-out depending on the stored GoogleID; the button is redrawn only when
	/// OnSignCallback receives the result.
	/// </summary>
	void SetPlatform() {

		if (String.IsNullOrEmpty(GameManager.Get.m_cElveliaUser.GoogleID)) {
			ELVELIAManager.GetInstance().SignIn();
		}
		else {
			ELVELIAManager.GetInstance().SignOut();
		}
	}

	#endregion

	#region Event Method

	/// <summary>
	/// Registered only while enabled, so a disabled popup is not redrawn on sign events.
	/// </summary>
	void OnEnable() {

		ELVELIAManager.GetInstance().AddSignInEvent(OnSignCallback);
		ELVELIAManager.GetInstance().AddSignOutEvent(OnSignCallback);
	}

	void OnDisable() {

		ELVELIAManager.GetInstance().RemoveSignInEvent(OnSignCallback);
		ELVELIAManager.GetInstance().RemoveSignOutEvent(OnSignCallback);
	}

	void OnSignCallback(ELVELIAUser enpuser) {
		GameManager.Get.m_cElveliaUser = enpuser;
		SetPlatformButton();
	}

	void SetSound() {
		// Only BGM is applied at once; PlaySFX reads the SFX value on each call.
		GameManager.Get.playerInfo.BGMVolume = UIToggle.current.value;
		GameManager.Get.SavePlayerInfo();

		SoundManager.Get.ApplyMusicVolume();
	}

	/// <summary>
	/// The effect choice is only stored and saved; no sound manager call is made here.
	/// </summary>
	void SetEffect() {
		GameManager.Get.playerInfo.SFXVolume = UIToggle.current.value;
		GameManager.Get.SavePlayerInfo();
	}

	void OnClickShare() {
		MellaNix.ELVELIAManager.GetInstance().ShareWithFriends();
	}

	#endregion
}
