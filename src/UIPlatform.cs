/*
 * Popup whose buttons open the platform's achievement and leaderboard screens, plus a close
 * button. All wiring happens once in OnAwake; OnShow only animates the container and sets the
 * labels from the text table.
 */
using UnityEngine;

public class UIPlatform : UIPopup
{
    private UILabel achievementLabel;
    private UILabel leaderboardLabel;
    private Transform transformContainer;

    protected override void OnAwake()
    {
        transformContainer = Utility.GetComponent<Transform>(transform, "Container");
        achievementLabel = Utility.GetComponent<UILabel>(transformContainer, "Achievement/BtnLabel");
        leaderboardLabel = Utility.GetComponent<UILabel>(transformContainer, "Leaderboard/BtnLabel");
        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformContainer, "Achievement"), MellaNix.ELVELIAManager.GetInstance().ShowAchievements);
        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformContainer, "Leaderboard"), MellaNix.ELVELIAManager.GetInstance().ShowLeaderboards);
        {
            var image = Utility.GetComponent<UISprite>(transformContainer, "icon_setup");
            // The scale is saved before the sprite swap and restored afterwards. MakePixelPerfect
            // resizes the widget to the new sprite, and putting the old local scale back undoes
            // any scale change it made.
            var scale = image.transform.localScale;
            image.spriteName = "s3_icon_google_01";
            image.MakePixelPerfect();
            image.transform.localScale = scale;
        }
        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformContainer, "Close"), Close);
    }
    protected override void OnShow()
    {
        SoundManager.Get.PlaySFX("Drop");
        Utility.UITweenPosition(transformContainer);
        Utility.UITweenScale(transformContainer);
        achievementLabel.text = TableText.Get.GetUIText("Achievement");
        leaderboardLabel.text = TableText.Get.GetUIText("Leaderboard");
    }
}
