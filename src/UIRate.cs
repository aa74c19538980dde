/*
 * Rating prompt whose args are the group, the stage index and the game event to send afterwards.
 * Rating sets RatePopup, so UIResult stops offering the prompt. It then opens the market and
 * passes the event on to UI_GetItem for a hint reward. Declining sends the event directly.
 */
using System;
using db;
using UnityEngine;

public class UIRate : UIPopup
{
    private Transform transformContainer;
    private UILabel uilabelContext;
    private UILabel uilabelRate;
    private UILabel uilabelLateRate;
    private GroupType groupType;
    private int stageNumber;
    private GameEventType sendEventType;

    protected override void OnAwake()
    {
        transformContainer = Utility.GetComponent<Transform>(transform, "Container");
        uilabelContext = Utility.GetComponent<UILabel>(transformContainer, "Label");
        uilabelRate = Utility.GetComponent<UILabel>(transformContainer, "stargive/BtnLabel");

        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformContainer, "stargive"), ClickRateButton);

         uilabelLateRate = Utility.GetComponent<UILabel>(transformContainer, "nothanks/BtnLabel");
        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformContainer, "nothanks"), ClickNoThanksButton);
    }

    protected override void OnShow()
    {
        ParticleManager.Get.Hide();
        Utility.UITweenPosition(transformContainer);
        Utility.UITweenScale(transformContainer);
        SoundManager.Get.PlaySFX("Drop");
        uilabelContext.text = TableText.Get.GetUIText("Rate_Message");
        uilabelRate.text = TableText.Get.GetUIText("Rate_Btn");
        uilabelLateRate.text = TableText.Get.GetUIText("Rate_Close");
        // The three arguments follow UIResult's call order: group, stage index, event type.
        groupType = (GroupType)Convert.ToInt32(args[0]);
        stageNumber = Convert.ToInt32(args[1]);
        sendEventType = (GameEventType)Convert.ToInt32(args[2]);
    }

    protected override void OnBack()
    {
        // Back closes the popup and then acts as No Thanks, so the pending event is still sent.
        base.OnBack();
        ClickNoThanksButton();
    }

    private void ClickRateButton()
    {
        Close();
        GameManager.Get.playerInfo.RatePopup = true;
        GameManager.Get.SavePlayerInfo();
        // These arguments follow UIGetItemPopup's RateHint layout: the type, then the event, group
        // and stage that it forwards when closed.
        UIPopupManager.Get.Show("UI_GetItem",UIGetItemType.RateHint, sendEventType, groupType, stageNumber);
        GameManager.Get.OnClickOpenMarket();
    }

    private void ClickNoThanksButton()
    {
        Close();
        EventManager.Get.SendGameEvent(sendEventType, groupType, stageNumber);
    }
}
