/*
 * Game screen shown through UI_Game with the entry args, playing the in-game music.
 */
using UnityEngine;

public class ScreenPlay : IScreenElement
{
    public ScreenPlay()
    {
        uiName = "UI_Game";
        screenElement = ScreenElement.ScreenPlay;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        uipopup = UIPopupManager.Get.Show(uiName, args);
        SoundManager.Get.PlayMusic("ingame_bgm_1");
    }

    /// <summary>
    /// Always returns false, so the exit dialog never opens here. A back press with no other popup
    /// open pauses the game, and during a tutorial it does nothing.
    /// </summary>
    protected override bool OnBack()
    {
        if (TutorialManager.Get.GetTutorialStart())
            return false;
        if (base.OnBack())
        {
            EventManager.Get.SendGameEvent(GameEventType.Game_Pause);
        }
        return false;
    }

    protected override void OnClose()
    {
        base.OnClose();
        uipopup.Close();
    }
}
