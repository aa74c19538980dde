/*
 * Interstitial client contract, with events for loaded, failed to load, opening, closed and
 * leaving the application. The methods cover creating the ad for an ad unit id, loading a request,
 * polling IsLoaded, showing and destroying.
 */
namespace GoogleMobileAds.Common
{
    using System;

    using UnityEngine;

    using GoogleMobileAds.Api;

    // internal interface for Interstitial.
    public interface IInterstitialClient
    {
        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        void CreateInterstitialAd(string adUnitId);

        void LoadAd(AdRequest request);

        bool IsLoaded();

        void ShowInterstitial();

        void DestroyInterstitial();
    }
}
