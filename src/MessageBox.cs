/*
 * Static entry points that open the shared UI_MessageBox_Panel popup through UIPopupManager. Each
 * overload passes either one button or a left and right pair, and UIMessageBox picks its button
 * layout from that argument count.
 */
using UnityEngine;

// 모달타입 메시지 박스..나올 위치가 고정일 것이다.
public class MessageBox
{
    public static void Show(string message)
    {
        // With only a message, the single button is labelled from the Close text key, and pressing
        // it hides the panel.
        MessageBox.Show(message, MessageBox.Hide, "Close");
    }

    public static void Show(string message, EventDelegate.Callback middleButtonCallBack, string strButton)
    {
        UIPopupManager.Get.Show("UI_MessageBox_Panel", message, middleButtonCallBack, strButton);
    }

    public static void Show(string message, EventDelegate.Callback leftButtonCallBack, string strLeftButton, EventDelegate.Callback rightButtonCallBack, string strRightButton)
    {
        UIPopupManager.Get.Show("UI_MessageBox_Panel", message, leftButtonCallBack, strLeftButton, rightButtonCallBack, strRightButton);
    }

    public static void Hide()
    {
        UIPopupManager.Get.Hide("UI_MessageBox_Panel");
    }
}
