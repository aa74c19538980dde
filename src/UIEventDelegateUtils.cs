/*
 * Extension methods that replace a button's click handlers or a toggle's change handlers with one
 * callback followed by the "Button" sound effect.
 */
using UnityEngine;

public static class UIEventDelegateUtils
{
	static void ClickSound()
	{
		SoundManager.Get.PlaySFX ("Button");
	}

	public static void SetOnClick (this UIButton button, EventDelegate.Callback callback)
	{
		// Clearing first makes repeated calls replace the handlers rather than stack them, so the
		// callback and the sound each fire once.
		button.onClick.Clear ();
		button.onClick.Add (new EventDelegate (callback));
		button.onClick.Add (new EventDelegate (ClickSound));
	}

	public static void SetOnChange (this UIToggle toggle, EventDelegate.Callback callback)
	{
		toggle.onChange.Clear ();
		toggle.onChange.Add (new EventDelegate (callback));
		toggle.onChange.Add (new EventDelegate (ClickSound));
	}
}
