// Stands in for the IronSource ads SDK (IronSource.Agent, IronSourceConfig, IronSourceEvents, IronSourceAdUnits,
// IronSourceError, IronSourcePlacement): a rewarded video is always available, an interstitial is ready once loaded;
// showing one raises its events on the next frame. Each call prints a line.
using System;
using UnityEngine;

public class IronSource
{
    public static readonly IronSource Agent = new IronSource();
    bool interstitialReady;

    static void Log(string s) { Debug.Log("[IronSource] " + s); }

    public void reportAppStarted() { Log("reportAppStarted"); }
    public void validateIntegration() { Log("validateIntegration"); }
    public void onApplicationPause(bool isPaused) { Log("onApplicationPause " + isPaused); }
    public void setUserId(string userId) { Log("setUserId " + userId); }
    public void init(string appKey, params string[] adUnits) { Log("init " + appKey + " " + string.Join(",", adUnits)); }

    public void loadInterstitial()
    {
        Log("loadInterstitial");
        EngineHost.Later(() => { interstitialReady = true; IronSourceEvents.InterstitialReady(); });
    }
    public bool isInterstitialReady() { return interstitialReady; }
    public void showInterstitial()
    {
        Log("showInterstitial");
        // Without a ready ad this only returns, whereas the real SDK raises
        // onInterstitialAdShowFailedEvent.
        if (!interstitialReady) return;
        interstitialReady = false;
        EngineHost.Later(IronSourceEvents.InterstitialShown);
    }

    /// <summary>
    /// Always true here; the real SDK reports a rewarded video as available only once one has
    /// loaded.
    /// </summary>
    public bool isRewardedVideoAvailable() { return true; }
    public void showRewardedVideo()
    {
        Log("showRewardedVideo");
        // The reward name is fixed here; the real SDK passes the placement configured for the ad
        // unit.
        EngineHost.Later(() => IronSourceEvents.RewardedVideoShown(new IronSourcePlacement("Virtual Item")));
    }
}

public class IronSourceConfig
{
    public static readonly IronSourceConfig Instance = new IronSourceConfig();
    public void setClientSideCallbacks(bool status) { Debug.Log("[IronSource] setClientSideCallbacks " + status); }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo", INTERSTITIAL = "interstitial";
}

public static class IronSourceEvents
{
    public static event Action onInterstitialAdReadyEvent, onInterstitialAdShowSucceededEvent, onInterstitialAdClickedEvent,
        onInterstitialAdOpenedEvent, onInterstitialAdClosedEvent, onInterstitialAdRewardedEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent, onInterstitialAdShowFailedEvent, onRewardedVideoAdShowFailedEvent;
    public static event Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onRewardedVideoAdStartedEvent, onRewardedVideoAdEndedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent, onRewardedVideoAdClickedEvent;

    internal static void InterstitialReady() { onInterstitialAdReadyEvent?.Invoke(); }
    internal static void InterstitialShown()
    {
        onInterstitialAdOpenedEvent?.Invoke();
        onInterstitialAdClosedEvent?.Invoke();
    }
    internal static void RewardedVideoShown(IronSourcePlacement placement)
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}

public class IronSourceError
{
    // never raised here (an ad is always ready); the game's handlers read these
    public int getCode() { return 0; }
    public string getDescription() { return string.Empty; }
}

public class IronSourcePlacement
{
    readonly string rewardName;
    public IronSourcePlacement(string rewardName) { this.rewardName = rewardName; }
    public string getRewardName() { return rewardName; }
}
