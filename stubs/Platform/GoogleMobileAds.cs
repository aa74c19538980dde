// Stands in for the Google Mobile Ads (AdMob) SDK types the game uses: BannerView prints what it is given; AdRequest,
// AdSize, AdPosition and the event argument types the GoogleMobileAds.Common interfaces name.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        readonly int width, height;
        public AdSize(int width, int height) { this.width = width; this.height = height; }
        public override string ToString() { return width + "x" + height; }
    }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public class Builder { public AdRequest Build() { return new AdRequest(); } }
    }

    public class BannerView
    {
        readonly string adUnitId;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            Debug.Log("[AdMob] BannerView " + adUnitId + " " + adSize + " " + position);
        }
        public void LoadAd(AdRequest request) { Debug.Log("[AdMob] LoadAd " + adUnitId); }
        public void Hide() { Debug.Log("[AdMob] Hide " + adUnitId); }
        public void Destroy() { Debug.Log("[AdMob] Destroy " + adUnitId); }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }
    public class CustomNativeEventArgs : EventArgs { }
}
