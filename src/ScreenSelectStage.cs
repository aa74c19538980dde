/*
 * Stage selection screen shown with the entry args and the lobby music.
 */
using UnityEngine;

public class ScreenSelectStage : IScreenElement
{
    public ScreenSelectStage()
    {
        uiName = "UI_SelectStage";
        screenElement = ScreenElement.ScreenSelectStage;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        uipopup = UIPopupManager.Get.Show(uiName, args);
        SoundManager.Get.PlayMusic("lobby_bgm_1");
    }
    /// <summary>
    /// With no other popup open, back hides active particles and fades to group selection,
    /// switching screens inside the fade callback. Returning false keeps the exit dialog closed.
    /// </summary>
    protected override bool OnBack()
    {
        if (TutorialManager.Get.GetTutorialStart())
            return false;
        if (base.OnBack())
        {
            ParticleManager.Get.Hide();
            FadeController.Instance.StartFadeInOut(() =>
            {
                ScreenManager.Get().ScreenEnter(ScreenElement.ScreenSelectGroup);
            });
        }
        return false;
    }
    protected override void OnClose()
    {
        base.OnClose();
        uipopup.Close();
    }
}
