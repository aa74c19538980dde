/*
 * Base class for popups. Show stores the arguments, activates the object and calls OnShow; Hide
 * calls OnHide and deactivates it. Close calls OnClose, then asks UIPopupManager to hide the popup
 * by its object name, which the manager set to the cache key.
 */
using UnityEngine;

public class UIPopup : MonoBehaviour
{
    protected object[] args;

    public object[] GetArgs()
    {
        return args;
    }

    public void Awake()
    {
        OnAwake();
    }

    protected virtual void OnAwake() { }

    public void Show(object[] args)
    {
        this.args = args;

        gameObject.SetActive(true);
        Show_Internal();
    }

    public void Show()
    {
        // Subclasses that index args must therefore be shown with arguments.
        this.args = null;

        gameObject.SetActive(true);
        Show_Internal();
    }

    private void Show_Internal()
    {
        OnShow();
    }

    protected virtual void OnShow() { }

    public void Hide()
    {
        OnHide();
        gameObject.SetActive(false);
    }

    protected virtual void OnHide() { }

    public void Close()
    {
        this.OnClose();
        UIPopupManager.Get.Hide(name);
    }

    protected virtual void OnClose() { }
    
    public void Back()
    {
        OnBack();
    }

    /// <summary>
    /// By default, Back behaves like Close.
    /// </summary>
    protected virtual void OnBack()
    {
        Close();
    }
}
