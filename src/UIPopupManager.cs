/*
 * Lazily created singleton that loads popup prefabs from Resources/UIPopups by name, instantiates
 * each one once, and caches it under that name. Showing a popup moves it to the top of a modal
 * stack, parents it under the anchor registered by UIPopupRoot, and calls its Show. Hiding removes
 * it from the stack, calls Hide, and parks it under a storage object that persists across scenes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopupManager
{
    private static UIPopupManager instance;
    private GameObject uiPopupStorage;
    private UIPopupRoot uiPopupRoot;
    /// <summary>
    /// The newest popup is at the end; ActiveModalPopup reads the last element.
    /// </summary>
    private List<UIPopup> activeModalUIPopupStack = new List<UIPopup>();
    /// <summary>
    /// The cache is static, so it outlives the manager instance; DestroyPopup removes its entry, so
    /// the next show loads the prefab again.
    /// </summary>
    private static Dictionary<string, UIPopup> uiPopupAssetList = new Dictionary<string, UIPopup>();

    public UIPopupManager()
    {
        this.uiPopupStorage = new GameObject("UIPopupStorage");
        this.uiPopupStorage.isStatic = true;
        this.uiPopupStorage.layer = LayerMask.NameToLayer("NGUI");
        // Hidden popups parented here persist across scene loads.
        Object.DontDestroyOnLoad(this.uiPopupStorage);
    }

    public static UIPopupManager Get
    {
        get
        {
            if (instance == null)
            {
                // Created on first access, which also creates the storage object.
                instance = new UIPopupManager();
            }
            return instance;
        }
    }

    public UIPopupRoot UIPopupRoot
    {
        // UIPopupRoot sets this in its Awake.
        get { return uiPopupRoot; }
        set { uiPopupRoot = value;  }
    }

    public UIPopup Show(string uiPopupName, params object[] args)
    {
        UIPopup uiPopup = this.GetUIPopupAsset(uiPopupName);
        // The result is null when the prefab is missing or has no UIPopup component; nothing is
        // shown then.
        if (null != uiPopup)
        {
            this.Show_Internal(uiPopup, args);
        }

        return uiPopup;
    }

    public UIPopup Show(string uiPopupName)
    {
        UIPopup uiPopup = this.GetUIPopupAsset(uiPopupName);
        if (null != uiPopup)
        {
            this.Show_Internal(uiPopup);
        }

        return uiPopup;
    }

    #region Private Methods

    private UIPopup GetUIPopupAsset(string uiPopupName)
    {
        UIPopup uiPopup = null;
        if (uiPopupAssetList.ContainsKey(uiPopupName))
        {
            // The cached instance is reused, so fields and labels keep their state between
            // showings.
            return uiPopupAssetList[uiPopupName];
        }
        else
        {
            // Loads a path such as "UIPopups/UI_MessageBox_Panel". A name that is not found is not
            // cached, so every call tries again.
            GameObject uiPopupRef = Resources.Load<GameObject>("UIPopups/" + uiPopupName);
            if (null != uiPopupRef)
            {
                uiPopup = this.InstantiateUIPopup(uiPopupRef, uiPopupName);
                uiPopupAssetList.Add(uiPopupName, uiPopup);
            }
        }

        return uiPopup;
    }

    private UIPopup InstantiateUIPopup(Object InstantiateObject, string popupName)
    {
        if (InstantiateObject == null)
        {
            Debug.LogError("InstantiateUIPopup : " + popupName);
            return null;
        }

        GameObject popupObj = Object.Instantiate(InstantiateObject) as GameObject;
        UIPopup popup = popupObj.GetComponent<UIPopup>();
        if (popup == null)
        {
            Debug.LogError("NO POPUP COMPONENT!");
            return null;
        }

        // This name is the cache key, and both UIPopup.Close and DestroyPopup match on it.
        popup.name = popupName;

        return popup;
    }

    private void Show_Internal(UIPopup uiPopup, params object[] args)
    {
        if (null == uiPopup)
        {
            Debug.LogError("UIPopupManager::Show() -- uiPopup is NULL");
            return;
        }

        activeModalUIPopupStack.Remove(uiPopup);   // shown again: it moves to the top, once
        activeModalUIPopupStack.Add(uiPopup);
        // Without a registered root, the popup joins the stack but is neither reparented nor
        // shown.
        if (this.uiPopupRoot != null)
        {
            uiPopup.transform.parent = this.uiPopupRoot.GetPopupAnchorRoot();
            // The scale is reset after reparenting so the popup keeps unit scale under the anchor.
            uiPopup.transform.localScale = Vector3.one;
            uiPopup.Show(args);
        }

    }
    private void Show_Internal(UIPopup uiPopup)
    {
        if (null == uiPopup)
        {
            Debug.LogError("UIPopupManager::Show() -- uiPopup is NULL");
            return;
        }

        activeModalUIPopupStack.Remove(uiPopup);   // shown again: it moves to the top, once
        activeModalUIPopupStack.Add(uiPopup);
        if (this.uiPopupRoot != null)
        {
            uiPopup.transform.parent = this.uiPopupRoot.GetPopupAnchorRoot();
            uiPopup.transform.localScale = Vector3.one;
            uiPopup.Show();
        }

    }

    public void Hide(string uiPopupName)
    {
        UIPopup uiPopup = null;
        // Names that were never loaded are ignored.
        if (uiPopupAssetList.TryGetValue(uiPopupName, out uiPopup))
        {
            this.activeModalUIPopupStack.Remove(uiPopup);
            this.Hide_Internal(uiPopup);
        }
    }

    bool Hide_Internal(UIPopup uiPopup)
    {
        if (null == uiPopup)
        {
            Debug.LogWarning("[UI] Trying to hide destroyed popup");
            return false;
        }

        uiPopup.Hide();

        // The hidden popup moves back under the persistent storage object.
        uiPopup.transform.parent = this.uiPopupStorage.transform;
        return true;
    }

    public void DestroyPopup(string uiPopupName)
    {
        // Matches on the popup's object name, not on the dictionary key.
        foreach (var uiPopup in uiPopupAssetList)
        {
            if (uiPopup.Value != null)
            {
                if (uiPopup.Value.name.Equals(uiPopupName))
                {
                    Object.Destroy(uiPopup.Value.gameObject);
                    uiPopupAssetList.Remove(uiPopup.Key);
                    // The loop must stop right after Remove, because changing a Dictionary
                    // invalidates its enumerator.
                    break;
                }
            }
        }
    }

    public void DestroyAllPopups()
    {
        foreach (var uiPopup in uiPopupAssetList)
        {
            if (uiPopup.Value != null)
            {
                Object.Destroy(uiPopup.Value.gameObject);
            }
        }
        uiPopupAssetList.Clear();
    }

    #endregion

    #region Public API

    public UIPopup Find(string name)
    {
        // Returns the cached instance only; it never loads a prefab.
        if (uiPopupAssetList.ContainsKey(name))
        {
            return uiPopupAssetList[name];
        }
        return null;
    }

    public UIPopup ActiveModalPopup()
    {
        // The stack may contain popups that were shown without a root; for example, after showing
        // A then B, this returns B.
        return (activeModalUIPopupStack.Count == 0 ? null : activeModalUIPopupStack[activeModalUIPopupStack.Count - 1]);
    }
    #endregion
}
