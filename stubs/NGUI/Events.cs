// Stands in for NGUI's EventDelegate, UIButton, UIToggle and NGUITools: the "OnClick" message runs the game's
// callbacks, as NGUI's touch handling does on a device.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	// By index: a callback may clear and refill the list it is called from.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].mCallback != null) list[i].mCallback();
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string pressedSprite;

	bool mEnabled = true;
	string mNormalSprite;

	public bool isEnabled
	{
		get { return enabled && mEnabled; }
		set { mEnabled = value; }
	}

	// The button's own sprite shows its normal sprite.
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	public void OnClick()
	{
		if (isEnabled && gameObject.activeInHierarchy) EventDelegate.Execute(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	public void OnClick()
	{
		if (enabled && gameObject.activeInHierarchy) value = !value;
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}
}
