/*
 * Generic message popup whose layout depends on how many arguments it was shown with: three give a
 * single middle button, five give a left and right pair. args[0] is the message, callbacks sit at
 * odd indexes, and the text key for each button's label follows its callback.
 */
using UnityEngine;

public class UIMessageBox : UIPopup
{
    private Transform containerTransform;

    private UILabel messageLabel;
    private UILabel leftBtnLabel;
    private UILabel rightBtnLabel;
    private UILabel middleBtnLabel;

    private UIButton leftButton;
    private UIButton rightButton;
    private UIButton middleButton;

    protected override void OnAwake()
    {
        base.OnAwake();

        this.containerTransform = transform.Find("Container");
        this.messageLabel = Utility.GetComponent<UILabel>(this.containerTransform, "Message");
        this.leftButton = Utility.GetComponent<UIButton>(this.containerTransform, "Button_LEFT");
        this.rightButton = Utility.GetComponent<UIButton>(this.containerTransform, "Button_RIGHT");

        leftBtnLabel = Utility.GetComponent<UILabel>(this.containerTransform, "Button_LEFT/BtnLabel");
        rightBtnLabel = Utility.GetComponent<UILabel>(this.containerTransform, "Button_RIGHT/BtnLabel");

        this.middleButton = Utility.GetComponent<UIButton>(this.containerTransform, "Button");
        this.middleBtnLabel = Utility.GetComponent<UILabel>(this.containerTransform, "Button/BtnLabel");

    }

    protected override void OnShow()
    {
        base.OnShow();

        SoundManager.Get.PlaySFX("Drop");
        Utility.UITweenScale(this.containerTransform);
        Utility.UITweenPosition(this.containerTransform);

        // These are the arguments stored by UIPopup.Show for this showing.
        object[] args = this.GetArgs();
        string message = args[0] as string;
        this.messageLabel.text = message;

        // For any other length, buttons and labels keep whatever state the previous showing left.
        switch (args.Length)
        {
            case 3:
                {
                    Utility.SetVisible(this.leftButton, false);
                    Utility.SetVisible(this.rightButton, false);
                    Utility.SetVisible(this.middleButton, true);

                    // The click handler is set on each showing, so it follows the latest
                    // arguments. A value that is not a Callback reaches SetOnClick as null through
                    // the as cast.
                    UIEventDelegateUtils.SetOnClick(this.middleButton, args[1] as EventDelegate.Callback);
                    // args[2] is a text key resolved through TableText, not the label itself.
                    this.middleBtnLabel.text = TableText.Get.GetUIText(args[2] as string);
                }
                break;

            case 5:
                {
                    Utility.SetVisible(this.leftButton, true);
                    Utility.SetVisible(this.rightButton, true);
                    Utility.SetVisible(this.middleButton, false);

                    UIEventDelegateUtils.SetOnClick(this.leftButton, args[1] as EventDelegate.Callback);
                    UIEventDelegateUtils.SetOnClick(this.rightButton, args[3] as EventDelegate.Callback);
                    this.leftBtnLabel.text = TableText.Get.GetUIText(args[2] as string);
                    // args[2] and args[4] are text keys for the left and right labels.
                    this.rightBtnLabel.text = TableText.Get.GetUIText(args[4] as string);
                }
                break;
        }
    }
}
