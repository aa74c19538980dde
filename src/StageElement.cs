/*
 * Sets up one stage button from a DB_Stage row: the number label, a hint marker when hintCount is
 * above zero, and sprites chosen by the player's StageClearState.
 */
using UnityEngine;

public class StageElement : MonoBehaviour
{
    private UIButton elementButton;

    private UILabel stageNumberLabel;
    private UISprite stageStateSprite;
    private UISprite hintSprite;

    private void Awake()
    {
        stageStateSprite = GetComponent<UISprite>();
        elementButton = GetComponent<UIButton>();

        stageNumberLabel = Utility.GetComponent<UILabel>(transform, "Label");
        hintSprite = Utility.GetComponent<UISprite>(transform, "Position_Hint");
    }

    public void SetStageInfo(db.DB_Stage stageInfo)
    {
        // Enabled first so that only the NoPlay case disables it; a state not in the switch keeps
        // the previous sprites.
        elementButton.isEnabled = true;

		// A click hides particles and starts the fade, and the play screen for this group and
		// index opens in the fade callback.
		UIEventDelegateUtils.SetOnClick (elementButton, delegate() {
            ParticleManager.Get.Hide();
			FadeController.Instance.StartFadeInOut(delegate {
				ScreenManager.Get().ScreenEnter(ScreenElement.ScreenPlay, stageInfo.groupType, stageInfo.groupIndex);
			});
		});

		stageNumberLabel.text = string.Format ("{0}", stageInfo.groupIndex);
		Utility.SetVisible (hintSprite, stageInfo.hintCount > 0);
		
		// Play and Clear use a separate pressed sprite; NoPlay reuses the same sprite and disables
		// the button.
		switch (GameManager.Get.StageClearState(stageInfo.groupType.ToString(), stageInfo.groupIndex))
        {
            case StageState.Clear:
                stageStateSprite.spriteName = "s4_lever_03";
                elementButton.normalSprite = "s4_lever_03";
                elementButton.pressedSprite = "s4_lever_05";
                break;
            case StageState.NoPlay:
                elementButton.isEnabled = false;
                stageStateSprite.spriteName = "s4_lever_04";
                elementButton.normalSprite = "s4_lever_04";
                elementButton.pressedSprite = "s4_lever_04";
                break;
            case StageState.Play:
                stageStateSprite.spriteName = "s4_lever_01";
                elementButton.normalSprite = "s4_lever_01";
                elementButton.pressedSprite = "s4_lever_02";
                break;
        }
    }
}
