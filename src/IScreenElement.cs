/*
 * Base for screens: public Enter, Close and Back call protected hooks that subclasses override.
 * Enter stores args before OnEnter, so a subclass can pass them on.
 */
using UnityEngine;

public class IScreenElement
{
    protected ScreenElement screenElement;
    protected object[] args;
    protected string uiName;
    protected UIPopup uipopup;


    public object[] GetArgs()
    {
        return args;
    }
    public ScreenElement Enter(object[] args = null)
    {
        this.args = args;
        OnEnter();
        return screenElement;
    }
    protected virtual void OnEnter()
    {
    }

    public void Close()
    {
        OnClose();
    }
    protected virtual void OnClose()
    {
    }

    public bool Back()
    {
        return OnBack();
    }
    protected virtual bool OnBack()
    {
        UIPopup popup = UIPopupManager.Get.ActiveModalPopup();
        // Another modal popup is dismissed first and false is returned; true means only this
        // screen's own UI is open.
        if (null != popup && !popup.gameObject.name.Equals(uiName))
        {
            popup.Back();
            return false;
        }
        return true;
    }
}
