/*
 * Popup that grants hint items and shows how many were added. OnShow reads args[0] as the grant
 * type and takes the count from the arguments, the stage table or the settings table. It adds that
 * count to the player's hints, saves, and logs an analytics event. Closing, by button or by Back,
 * runs a follow-up that depends on the grant type, and every close ends by sending
 * UpdateHintCount.
 */
using System;
using db;
using UnityEngine;

public class UIGetItemPopup : UIPopup
{
    private Transform transformContainer;
    private UILabel uilabelContext;
    private UILabel uilabelItem;
    private UILabel uilabelClose;

    private DB_Stage stage;
    private UIGetItemType uiGetItemType;
    
    protected override void OnAwake()
    {
        transformContainer = Utility.GetComponent<Transform>(transform, "Container");
        uilabelContext = Utility.GetComponent<UILabel>(transformContainer, "Message");
        uilabelItem = Utility.GetComponent<UILabel>(transformContainer, "item/BtnLabel");
        uilabelClose = Utility.GetComponent<UILabel>(transformContainer, "Button/BtnLabel");
        UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformContainer, "Button"), ClickClose);
    }
    /// <summary>
    /// Adds to the stored total and saves at once, so every showing grants again. The label shows
    /// the amount added: a count of 3 becomes "+3".
    /// </summary>
    private void SaveItem(UIGetItemType uiGetItemType, int count)
    {
        uilabelItem.text = string.Format("+{0}", count);
        GameManager.Get.playerInfo.hint_Count += count;
        GameManager.Get.SavePlayerInfo();
        AnalyticsManager.Get.EventAnalyticItemGet(uiGetItemType.ToString(), count);
    }
    protected override void OnShow()
    {
        Utility.UITweenPosition(transformContainer);
        Utility.UITweenScale(transformContainer);
        SoundManager.Get.PlaySFX("Drop");
        uilabelClose.text = TableText.Get.GetUIText("Close");
        uilabelContext.text = TableText.Get.GetUIText("GetItem");
        // Callers pass either a number or the enum value itself; Convert.ToInt32 accepts both
        // because enums are IConvertible.
        uiGetItemType = (UIGetItemType)Convert.ToInt32(args[0]);

        switch (uiGetItemType)
        {
            case UIGetItemType.Reward:
                // Reward expects args[1] as the group and args[2] as the stage index; stage is
                // kept for the result popup opened on close.
                stage = TableStage.Get.GetStage((GroupType)Convert.ToInt32(args[1]), Convert.ToInt32(args[2]));
                SaveItem(uiGetItemType, stage.hintCount);
                break;
            // For shop purchases, args[1] is the count to add.
            case UIGetItemType.BuyShop:
                SaveItem(uiGetItemType, Convert.ToInt32(args[1]));
                break;
            case UIGetItemType.ADReward:
                SaveItem(uiGetItemType, TableSettings.Get.ADHintCount);
                break;
            case UIGetItemType.Attendance:
                // args[1] must be a valid index into the Attendance_Hint array, which holds the
                // hint count for each day.
                int attendanceDay = Convert.ToInt32(args[1]);
                SaveItem(uiGetItemType, TableSettings.Get.Attendance_Hint[attendanceDay]);
                break;
            // UIRate opens this type with the event type, group and stage in args[1] to args[3],
            // and ClickClose reads them back.
            case UIGetItemType.RateHint:
                SaveItem(uiGetItemType, TableSettings.Get.RateHint);
                break;
        }
    }
    protected override void OnBack()
    {
        // Back does what the close button does, for every reward type.
        ClickClose();
    }
    private void ClickClose()
    {
        // Close runs first, so this popup is off the manager's stack before the follow-up popup or
        // event.
        Close();
        switch (uiGetItemType)
        {
            case UIGetItemType.Reward:
                ParticleManager.Get.Show("particle_clear");
                // Opens the result popup for the stage loaded in OnShow.
                UIPopupManager.Get.Show("UI_Result", stage.groupType, stage.groupIndex);
                break;
            case UIGetItemType.Attendance:
                EventManager.Get.SendGameEvent(GameEventType.ReShowUI);
                break;
            case UIGetItemType.RateHint:
                // Sends the event UIRate passed through, with its group and stage, after the
                // reward has been granted.
                EventManager.Get.SendGameEvent((GameEventType)Convert.ToInt32(args[1]), (GroupType)Convert.ToInt32(args[2]), Convert.ToInt32(args[3]));
                break;
        }
        EventManager.Get.SendGameEvent(GameEventType.UpdateHintCount);
    }
}
