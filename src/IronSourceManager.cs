using UnityEngine;

/// <summary>
/// Ad wrapper created on first access to Get and kept across scene loads.
/// </summary>
public class IronSourceManager : MonoBehaviour
{
    public static IronSourceManager _Instance;
    public static string appKey = "YOUR_IRONSOURCE_APP_KEY";
    public static IronSourceManager Get
    {
        get
        {
            if (_Instance == null)
            {
                GameObject temp = new GameObject("IronSourceManager");
                _Instance = temp.AddComponent<IronSourceManager>();
                GameObject.DontDestroyOnLoad(temp);
                // Needs GameManager.Get.m_cElveliaUser to be set on first access. The user id is
                // set before init.
                IronSource.Agent.setUserId(GameManager.Get.m_cElveliaUser.ELVELIAUserID);
                // Only interstitial and rewarded video units are initialized. Other ad unit calls
                // through this SDK instance have no unit to serve.
                IronSource.Agent.init(appKey, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.REWARDED_VIDEO);
            }
            return IronSourceManager._Instance;
        }
    }
	// Use this for initialization
	void Start () {
        //Add Interstitial Events
        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
        IronSourceEvents.onInterstitialAdRewardedEvent += InterstitialAdRewardedEvent;

        //Add Rewarded Video Events
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        IronSourceEvents.onRewardedVideoAdClickedEvent += RewardedVideoAdClickedEvent;
    }

    #region IronSource
    /************* Interstitial API *************/

    public void LoadInterstitial()
    {
        IronSource.Agent.loadInterstitial();
    }

    /// <summary>
    /// Does nothing when no interstitial is loaded. Callers get no signal that it was skipped.
    /// </summary>
    public void ShowInterstitial(){
        if (IronSource.Agent.isInterstitialReady())
        {
            IronSource.Agent.showInterstitial();
        }
    }

    //Invoked when an Interstitial ad is ready to be shown.
    void InterstitialAdReadyEvent()
    {
    }
    //Invoked when loading an Interstitial ad has failed.
    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
    }
    //Invoked right before the Interstitial screen is about to open.
    void InterstitialAdShowSucceededEvent()
    {
    }
    //Invoked when showing the Interstitial ad has failed.
    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
    }
    // Invoked when the user clicks on the Interstitial Ad Unit.
    void InterstitialAdClickedEvent()
    {
    }
    //Invoked when the Interstitial Ad Unit has opened.
    void InterstitialAdOpenedEvent()
    {
    }
    //Invoked when the Interstitial is Closed.
    void InterstitialAdClosedEvent()
    {
        // Loads the next interstitial as soon as one closes, so a later ShowInterstitial has one
        // ready.
        LoadInterstitial();
    }
    //Invoked when the Interstitial ad grants a reward.
    void InterstitialAdRewardedEvent()
    {
    }

    /************* RewardedVideo API *************/
    public void ShowRewardedVideo()
    {
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo();
        }
    }

    //Invoked when there is a change in the ad availability status.
    void RewardedVideoAvailabilityChangedEvent(bool canShowAd)
    {
    }
    //Invoked when the RewardedVideo ad view has opened.
    //Your Activity will lose focus. Please avoid performing heavy 
    //tasks till the video ad will be closed.
    void RewardedVideoAdOpenedEvent()
    {
    }
    //Invoked when the user completed the video and should be rewarded. 
    //If using server-to-server callbacks you may ignore this events and wait for the callback from the ironSource server.
    //The placement indicates which Placement to reward.
    void RewardedVideoAdRewardedEvent(IronSourcePlacement ssp)
    {
        // The reward is granted only through this game event. Handlers of RewardedVideoAD must
        // apply it.
        EventManager.Get.SendGameEvent(GameEventType.RewardedVideoAD);
    }

    //Invoked when the RewardedVideo ad view is about to be closed.
    //Your activity will now regain its focus.
    void RewardedVideoAdClosedEvent()
    {
        Debug.Log("unity-script: I got RewardedVideoAdClosedEvent");
    }
    //Invoked when the RewardedVideo ad starts to play.
    void RewardedVideoAdStartedEvent()
    {
        Debug.Log("unity-script: I got RewardedVideoAdStartedEvent");
    }
    //Invoked when the RewardedVideo ad finishes playing.
    void RewardedVideoAdEndedEvent()
    {
        Debug.Log("unity-script: I got RewardedVideoAdEndedEvent");
    }
    //Invoked when the video ad failed to show.
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("unity-script: I got RewardedVideoAdShowFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }
    //Invoked when the end user clicked on the RewardedVideo ad
    void RewardedVideoAdClickedEvent(IronSourcePlacement ssp)
    {
        Debug.Log("unity-script: I got RewardedVideoAdClickedEvent, name = " + ssp.getRewardName());
    }
    #endregion
}
