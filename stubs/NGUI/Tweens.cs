// Stands in for NGUI's tweens. Nothing animates here: an enabled tween sets its end value at once and switches
// itself off the next frame, as a finished NGUI tween does.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public void ResetToBeginning() { Apply(false); }

	protected abstract void Apply(bool atEnd);

	protected virtual void OnEnable() { Apply(true); }

	protected virtual void Update()
	{
		Apply(true);
		enabled = false;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Apply(bool atEnd) { transform.localScale = atEnd ? to : from; }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(bool atEnd) { transform.localPosition = atEnd ? to : from; }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(bool atEnd) { transform.localRotation = Quaternion.Euler(atEnd ? to : from); }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Apply(bool atEnd)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = atEnd ? to : from;
	}
}
