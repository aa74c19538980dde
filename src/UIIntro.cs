/*
 * Loading screen that steps through patching, platform sign-in and entry into group selection,
 * using flags that Update checks each frame. OnShow sends StartPatch, and Update then mirrors
 * InitalizeManager's progress until the EndPatch event sets isIntro and puts the bar at 50%. After
 * a 0.1 s delay the platform is initialized. Its sign-in callback sets isAdvance_02 and sets up
 * ads, and a 2 s countdown then fills the bar and fades into ScreenSelectGroup. Listeners are
 * added in OnEnable and removed in OnDisable.
 */
using UnityEngine;

public class UIIntro : UIPopup, IEventListener
{
    private bool isIntro = false;
    private bool isAdvance_01 = false;
    private float Advance_01Time;
    private bool isAdvance_02 = false;
    private float Advance_02Time;
    private UILabel mainLabel;
    private UILabel progressLabel;
    private UISlider mainProgressBar;

    private Transform transformAdvance;
    private Transform transformAdvance_01;
    private Transform transformAdvance_02;

    protected override void OnAwake()
    {
        mainLabel = Utility.GetComponent<UILabel>(transform, "State_Label");
        progressLabel = Utility.GetComponent<UILabel>(transform, "Progress Bar/Progress_Label");
        mainProgressBar = Utility.GetComponent<UISlider>(transform, "Progress Bar");
        transformAdvance = Utility.GetComponent<Transform>(transform, "advance");
        transformAdvance_01 = Utility.GetComponent<Transform>(transform, "advance_01");
        transformAdvance_02 = Utility.GetComponent<Transform>(transform, "advance_02");
    }
    protected override void OnShow()
    {
        base.OnShow();

        Utility.SetVisible(transformAdvance, true);
        EventManager.Get.SendGameEvent(GameEventType.StartPatch);
    }

    void Update()
    {
        // ready
        if (isIntro == false && InitalizeManager.Get() != null)
        {
            mainProgressBar.value = InitalizeManager.Get().MainProgress;
            progressLabel.text = string.Format("{0:n0}%", InitalizeManager.Get().MainProgress * 100);
            mainLabel.text = InitalizeManager.Get().MainMessage;
            // This is re-armed every frame until isIntro is set, so the 0.1 s countdown only
            // starts after EndPatch. If InitalizeManager never exists, isAdvance_01 stays false.
            isAdvance_01 = true;
            Advance_01Time = 0.1f;
            Utility.SetVisible(transformAdvance, false);
        }
        // 호칭 받고 광고 상태 받아 오기, ELVELIA 로그인 기능 추가
        else if (isAdvance_01 == true)
        {
            Advance_01Time = Mathf.Max(0, Advance_01Time - Time.deltaTime);
            // Mathf.Max clamps at 0, so the exact comparison with 0 is reached.
            if (Advance_01Time == 0)
            {
                Utility.SetVisible(transformAdvance_01, true);
                isAdvance_01 = false;
                CreateELVELIAUser();
                // This timer only counts down once the sign-in callback sets isAdvance_02.
                Advance_02Time = 2;
            }
        }
        // 회원 로그인 대기 상태
        else if (isAdvance_02 == true)
        {
            Advance_02Time = Mathf.Max(0, Advance_02Time - Time.deltaTime);
            if (Advance_02Time == 0)
            {
                isAdvance_02 = false;
                InitalizeManagerSuccess();
                Utility.SetVisible(transformAdvance_01, false);
                Utility.SetVisible(transformAdvance_02, true);
            }

            // Maps the remaining 2 s onto the second half of the bar: 2 s gives 0.5, 1 s gives
            // 0.75 and 0 gives 1.0. The frame that finishes the countdown still runs this and
            // shows 100%.
            mainProgressBar.value = 0.5f + (0.5f - (Advance_02Time / 4));
            progressLabel.text = string.Format("{0:n0}%", mainProgressBar.value * 100);
        }
    }
    private void InitalizeManagerSuccess()
    {
        // The screen change happens inside the fade callback.
        FadeController.Instance.StartFadeInOut(() =>
        {
            ScreenManager.Get().ScreenEnter(ScreenElement.ScreenSelectGroup);
        });
    }

    void OnEnable()
    {
        // These registrations pair with the removals in OnDisable and use the same delegate.
        EventManager.Get.AddEventListener(this);

        // Sign-in and sign-out both go to OnSignCallback, so either one advances the intro.
        MellaNix.ELVELIAManager.GetInstance().AddSignInEvent(OnSignCallback);
        MellaNix.ELVELIAManager.GetInstance().AddSignOutEvent(OnSignCallback);
    }

    void OnDisable()
    {
        EventManager.Get.RemoveEventListener(this);

        MellaNix.ELVELIAManager.GetInstance().RemoveSignInEvent(OnSignCallback);
        MellaNix.ELVELIAManager.GetInstance().RemoveSignOutEvent(OnSignCallback);
    }
    public void OnHandleEvent(GameEventType gameEventType, params object[] args)
    {
        switch (gameEventType)
        {
            case GameEventType.EndPatch:
                // Setting isIntro ends the progress mirroring in Update and lets the 0.1 s
                // countdown run.
                isIntro = true;
                mainProgressBar.value = 0.5f;
                progressLabel.text = "50%";
                mainLabel.text = TableText.Get.GetUIText("Loading");
                break;
        }
    }
    void CreateELVELIAUser()
    {
        MellaNix.ELVELIAManager.GetInstance().InitializePlatform();
    }

    // 광고 호출하기 
    void GetShowAD()
    {
        MellaNix.ELVELIAManager.GetInstance().GetAdsFlag(GetShowADCallBack);
    }

    void GetShowADCallBack(string showAD)
    {
        Debug.Log("showAD = " + showAD);
        // Only "T" or "t" sets isFirstCreate; UIResult requires that flag before showing an
        // interstitial.
        if (showAD.Equals("T") || showAD.Equals("t"))
        {
            GameManager.Get.isFirstCreate = true;
        }
        else
        {
            GameManager.Get.isFirstCreate = false;
        }
    }

    void OnSignCallback(MellaNix.ELVELIAUser enpuser)
    {
        GameManager.Get.m_cElveliaUser = enpuser;
        // This unlocks the final countdown in Update.
        isAdvance_02 = true;

        // The banner is skipped when ads are removed, but the interstitial is loaded either way.
        if (!GameManager.Get.playerInfo.adRemove)
        {
            AdMobManager.Get.ShowBannerAd();
        }
        IronSourceManager.Get.LoadInterstitial();

        GetShowAD();
    }
}
