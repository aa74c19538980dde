/*
 * Group selection screen with the lobby music. A back press is ignored during a tutorial.
 * Otherwise it closes another open popup or, when none is open, returns true so ScreenManager
 * shows the exit dialog.
 */
using UnityEngine;
using MellaNix;

public class ScreenSelectGroup : IScreenElement
{
    public ScreenSelectGroup()
    {
        uiName = "UI_SelectGroup";
        screenElement = ScreenElement.ScreenSelectGroup;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        uipopup = UIPopupManager.Get.Show(uiName);
        SoundManager.Get.PlayMusic("lobby_bgm_1");
    }
    protected override bool OnBack()
    {
        if (TutorialManager.Get.GetTutorialStart())
            return false;
        return base.OnBack();
    }
    protected override void OnClose()
    {
        base.OnClose();
        uipopup.Close();
    }
}
