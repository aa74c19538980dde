/*
 * Stage-clear popup shown with a group and a stage index. OnShow loads the stage and shows the
 * next-stage panel or the all-clear panel, depending on whether index + 1 exists. It also records
 * progress and achievements, saves, and may show an interstitial ad. Home, Retry and Next each
 * close the popup and send their game event, unless the stage number is a multiple of 20 and
 * rating has not been done. In that case they open UI_Rate, which sends the event later.
 */
using UnityEngine;

public class UIResult : UIPopup
{
    private UILabel NextStageLabel;
    private UILabel AllClearMessageLabel;
    private UISprite StarImage;
    private Transform transformContainer;
    private Transform transformAllClear;
    private Transform transformClear;
    private db.DB_Stage stage;

    protected override void OnAwake()
    {
        transformContainer = Utility.GetComponent<Transform>(transform, "Container");
        transformAllClear = Utility.GetComponent<Transform>(transformContainer, "Stage_ALL_Clear");
        transformClear = Utility.GetComponent<Transform>(transformContainer, "Stage_Clear");
        NextStageLabel = Utility.GetComponent<UILabel>(transformClear, "Button_Next/NowStage");
        AllClearMessageLabel = Utility.GetComponent<UILabel>(transformAllClear, "BtnLabel");
        
        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformClear, "Button_Home"), ClickHome);
        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformAllClear, "Button_Home"), ClickHome);

        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformClear, "Button_Retry"), ClickRetry);
        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformAllClear, "Button_Retry"), ClickRetry);
        
        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformClear, "Button_Next"), ClickNext);
        StarImage = Utility.GetComponent<UISprite>(transformContainer, "box_01 st");
        
    }

    protected override void OnShow()
    {
        base.OnShow();
        SoundManager.Get.PlaySFX("Drop");
        SoundManager.Get.PlaySFX("Game_over_2");
        Utility.UITweenScale(transformContainer);
        Utility.UITweenPosition(transformContainer);
        Utility.UITweenRotation(StarImage.transform);
        stage = TableStage.Get.GetStage((db.GroupType)System.Convert.ToInt32(args[0]), System.Convert.ToInt32(args[1]));
        
        if (stage.groupType == db.GroupType.Stage_Group_11 && stage.groupIndex == 40)
        {
            TutorialManager.Get.StartTutorial(db.TutorialID.Starter_Stage_40);
        }

        // A null result means this is the group's last stage. For example, if index 12 has no 13,
        // the all-clear panel shows and no Next button is available.
        var nextStage = TableStage.Get.GetStage(stage.groupType, stage.groupIndex+1);

        if (nextStage != null)
        {
            Utility.SetVisible(transformClear, true);
            Utility.SetVisible(transformAllClear, false);
            // The label is the "Stage" text followed by the number, so index 13 ends in "13".
            NextStageLabel.text = string.Format("{0}{1}", TableText.Get.GetUIText("Stage"), nextStage.groupIndex);
        }
        else
        {
            Utility.SetVisible(transformClear, false);
            Utility.SetVisible(transformAllClear, true);
            AllClearMessageLabel.text = TableText.Get.GetUIText("CategoryClear");
        }

        GameManager.Get.GroupADD(stage.groupType.ToString(), stage.groupIndex);
        AchievementManager.Get.CheckStageClear(stage.number);
        GameManager.Get.SavePlayerInfo();

        // Needs play time of at least the InterstitialAD setting, the ad flag set by UIIntro, and
        // ads not removed. Showing the ad resets play time to 0.
        if (TableSettings.Get.InterstitialAD <= GameManager.Get.fPlayTime && GameManager.Get.isFirstCreate && !GameManager.Get.playerInfo.adRemove)
        {
            IronSourceManager.Get.ShowInterstitial();
            GameManager.Get.fPlayTime = 0;
        }
    }

    protected override void OnBack()
    {
        // base.OnBack closes the popup, and ClickHome then continues as the Home button.
        base.OnBack();
        ClickHome();
    }

    private void ClickHome()
    {
        Close();
     
        // The check uses stage.number, not groupIndex, so stage numbers 20, 40 and 60 qualify. The
        // event type passed lets UI_Rate finish this same action.
        if (GameManager.Get.playerInfo.RatePopup == false && stage.number % 20 == 0)
        {
            UIPopupManager.Get.Show("UI_Rate", stage.groupType,stage.groupIndex, GameEventType.Game_Home);
        }
        else 
        {
            EventManager.Get.SendGameEvent(GameEventType.Game_Home);
        }
    }

    private void ClickRetry()
    {
        Close();
     
        if (GameManager.Get.playerInfo.RatePopup == false && stage.number % 20 == 0)
        {
            UIPopupManager.Get.Show("UI_Rate", stage.groupType, stage.groupIndex, GameEventType.Game_Retry);
        }
        else
        {
            EventManager.Get.SendGameEvent(GameEventType.Game_Retry, stage.groupType, stage.groupIndex);
        }
    }

    private void ClickNext()
    {
        Close();

        if (GameManager.Get.playerInfo.RatePopup == false && stage.number % 20 == 0)
        {
            // Passes groupIndex + 1, so the event UI_Rate sends later targets the next stage.
            UIPopupManager.Get.Show("UI_Rate", stage.groupType, stage.groupIndex+1, GameEventType.Game_Next);
        }
        else
        {
            EventManager.Get.SendGameEvent(GameEventType.Game_Next, stage.groupType, stage.groupIndex + 1);
        }
    }
}
