// Stands in for NGUI's UIWrapContent and UICenterOnChild. Nothing scrolls here: the wrap content lays out its
// children in a column and initializes every one of them; centring moves the panel at once.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex;
	public OnInitializeItem onInitializeItem;

	protected List<Transform> mChildren = new List<Transform>();

	// Every child, inactive ones too, top to bottom (child order among equals).
	protected virtual void Start()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i) children.Add(transform.GetChild(i));
		mChildren.Clear();
		mChildren.AddRange(children.OrderByDescending(t => t.localPosition.y));
		ResetChildPositions();
	}

	protected virtual void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	// A vertical list: the item i places down has realIndex -i.
	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem != null)
			onInitializeItem(item.gameObject, index, (int)System.Math.Round(item.localPosition.y / itemSize));
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnFinished();

	public OnFinished onFinished;

	// Moves the enclosing panel so the active child nearest its view centre is centred; the view (clipOffset)
	// moves the opposite way, as NGUI's spring does when it comes to rest.
	public void Recenter()
	{
		UIPanel panel = null;
		for (Transform t = transform.parent; t != null && panel == null; t = t.parent) panel = t.GetComponent<UIPanel>();
		if (panel == null) return;

		Transform pt = panel.transform;
		Vector3 center = new Vector3(panel.clipOffset.x, panel.clipOffset.y, 0f);
		Vector3 offset = Vector3.zero;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			Vector3 d = InPanel(t, pt) - center;
			float sqr = d.x * d.x + d.y * d.y;
			if (sqr < min) { min = sqr; offset = new Vector3(d.x, d.y, 0f); }
		}
		if (min == float.MaxValue) return;

		pt.localPosition = pt.localPosition - offset;
		panel.clipOffset = new Vector2(panel.clipOffset.x + offset.x, panel.clipOffset.y + offset.y);
		if (onFinished != null) onFinished();
	}

	static Vector3 InPanel(Transform t, Transform panel)
	{
		Vector3 p = Vector3.zero;
		for (; t != null && t != panel; t = t.parent)
			p = t.localPosition + new Vector3(t.localScale.x * p.x, t.localScale.y * p.y, t.localScale.z * p.z);
		return p;
	}
}
