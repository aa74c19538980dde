/*
 * Starts the app: Start sets up the ad SDK and ELVELIAManager and enters the intro screen, and a
 * later StartPatch game event creates an InitalizeManager and begins patching. Update polls it
 * each frame. Once it reports success, the manager's object is destroyed, the logo music starts
 * and EndPatch is sent.
 */
using UnityEngine;
using MellaNix;
using db;

public class MainScene : MonoBehaviour, IEventListener
{
#region 패치 객체
    InitalizeManager initalizeManager;
    #endregion

    void Start()
    {
        IronSource.Agent.reportAppStarted();
        IronSourceConfig.Instance.setClientSideCallbacks(true);
        IronSource.Agent.validateIntegration();
        
        ELVELIAManager.OnInitialized();
        ScreenManager.Get().ScreenEnter(ScreenElement.ScreenIntro);
    }

    public void OnStartPatch()
    {
        #region 인트로 씬 ~ 메인 씬까지의 패치
        initalizeManager = InitalizeManager.CreateInstance();
        initalizeManager.StartPatch();
        #endregion
    }
    private void Update()
    {
        #region 패치 성공시 이벤트 전송
        // Destroy takes effect at the end of the frame, after which Unity's null comparison on the
        // destroyed component is true, so the success path runs once.
        if (initalizeManager != null && true == initalizeManager.IsSuccessed)
        {
            InitalizeManagerSuccess();
        }
        #endregion
    }

    void InitalizeManagerSuccess()
    {
        GameObject.Destroy(initalizeManager.gameObject);
        #region 음악 재생
        SoundManager.Get.PlayMusic("logo_bgm_1");
        #endregion

        EventManager.Get.SendGameEvent(GameEventType.EndPatch);
    }

    private void OnEnable()
    {
        EventManager.Get.AddEventListener(this);
    }
    void OnDisable()
    {
        EventManager.Get.RemoveEventListener(this);
    }

    public void OnHandleEvent(GameEventType gameEventType, params object[] args)
    {
        switch (gameEventType)
        {
            case GameEventType.StartPatch:
                OnStartPatch();
                break;
            default:
                break;
        }
    }

    private void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }
}
