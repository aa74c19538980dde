/*
 * Intro screen shown through the UI_Intro popup; unlike the other screens, closing it also
 * destroys that popup.
 */
using UnityEngine;


public class ScreenIntro : IScreenElement
{
    public ScreenIntro()
    {
        uiName = "UI_Intro";
        screenElement = ScreenElement.ScreenIntro;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        uipopup = UIPopupManager.Get.Show(uiName);
    }

    protected override bool OnBack()
    {
        return base.OnBack();
    }

    protected override void OnClose()
    {
        base.OnClose();
        uipopup.Close();
        UIPopupManager.Get.DestroyPopup(uiName);
    }
}
