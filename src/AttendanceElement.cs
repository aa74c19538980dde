/*
 * Drives one day cell of a seven-day attendance panel. Awake finds the child widgets, SetUI fills
 * them for day index i from the settings table and the player's attendance count, and a click on
 * the claim button calls GetItem. GetItem uses the index kept by the last SetUI call, so SetUI
 * must run before the button can be used.
 */
using UnityEngine;
using DateTime = System.DateTime;

public class AttendanceElement : MonoBehaviour
{
    int day = 0;

    UILabel uiLabel_Title;
    UILabel uiLabel_Hint_Count;
    UILabel uiLabel_Get;
    UIButton uiButton_Get;

    UISprite checkImage; 
    UISprite getImage;

    private void Awake()
    {
        uiLabel_Title = Utility.GetComponent<UILabel>(this.transform, "Title");
        uiLabel_Hint_Count = Utility.GetComponent<UILabel>(this.transform, "001/Bouns");
        checkImage = Utility.GetComponent<UISprite>(this.transform, "001/check");
        uiButton_Get = Utility.GetComponent<UIButton>(this.transform, "TempButton");
        uiLabel_Get = Utility.GetComponent<UILabel>(this.transform, "GetButton/get");
        getImage = Utility.GetComponent<UISprite>(this.transform, "GetButton");
        UIEventDelegateUtils.SetOnClick(uiButton_Get, GetItem);
    }
    public void SetUI(int i)
    {
        uiLabel_Title.text = TableText.Get.GetUIText("Day", "{Number}", (i + 1).ToString());
        if (TableSettings.Get.Attendance_Hint[i] > 0)
        {
            uiLabel_Hint_Count.text = string.Format("+{0}", TableSettings.Get.Attendance_Hint[i]); // 숫자
        }

        // The cell can be claimed only on a calendar day other than the last attendance date, and
        // only for the slot equal to attendance_Day % 7. For example, attendance_Day 9 gives slot
        // 2, and slots 0 and 1 show the check mark.
        bool isNextDay = (DateTime.Now.Date != GameManager.Get.Last_Attendance_Date.Date);
        if (isNextDay && GameManager.Get.playerInfo.attendance_Day % 7 == i)
        {
            uiButton_Get.isEnabled = true;
            Utility.SetVisible(getImage, true);
        }
        else
        {
            Utility.SetVisible(getImage, false);
            uiButton_Get.isEnabled = false;
        }
        day = i;
        if (GameManager.Get.playerInfo.attendance_Day % 7 > i)
            Utility.SetVisible(checkImage, true);
        else
            Utility.SetVisible(checkImage, false);
        uiLabel_Get.text = TableText.Get.GetUIText("Get");
    }

    void GetItem()
    {
        GameManager.Get.SetLastAttendTimer();
        UIPopupManager.Get.Show("UI_GetItem", UIGetItemType.Attendance, day);
    }
}
