/*
 * Adds helpers to NGUI's UIWrapContent: Clear hides every child and then the object,
 * ResetPositions reactivates it before ResetChildPositions, and Refresh runs UpdateItem again on
 * each cached child.
 */
using UnityEngine;

public class NGUIWrapContent : UIWrapContent
{
    public void Clear()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform transformChild = transform.GetChild(i);
            NGUITools.SetActive(transformChild.gameObject, false);
        }
        NGUITools.SetActive(gameObject, false);
    }

    public void ResetPositions()
    {
        if(!gameObject.activeSelf)
        {
            NGUITools.SetActive(gameObject, true);
        }
        ResetChildPositions();
    }

	public void Refresh ()
	{
		for (int i = 0, imax = mChildren.Count; i < imax; ++i)
		{
			Transform t = mChildren[i];
			UpdateItem(t, i);
		}
	}

    public Transform GetFirstElement()
    {
        // Requires at least one child in mChildren.
        return mChildren[0];
    }
}
