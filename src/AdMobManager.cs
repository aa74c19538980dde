/*
 * Shows a bottom banner through Google Mobile Ads from a component that Get creates on first use.
 * Get puts the component on a new GameObject marked DontDestroyOnLoad, so it survives scene
 * changes. Each ShowBannerAd builds a fresh request and first destroys any banner already held, so
 * only one BannerView is kept.
 */
using UnityEngine;

using GoogleMobileAds.Api;

public class AdMobManager : MonoBehaviour
{
    public static AdMobManager _Instance;

    BannerView bannerView;

    public AdMobManager()
    {

    }

    public static AdMobManager Get
    {
        get
        {
            if (_Instance == null)
            {
                GameObject AdMob = new GameObject("AdMobManager");
                _Instance = AdMob.AddComponent<AdMobManager>();
                DontDestroyOnLoad(AdMob);
            }

            return _Instance;
        }
    }



    void RequestBannerAd()
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";

        // A banner still held from an earlier call is hidden and destroyed before it is replaced.
        if (bannerView != null)
        {
            DestroyBannerAD();
        }

        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);

        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        bannerView.LoadAd(request);
    }

    public void ShowBannerAd()
    {
        RequestBannerAd();
    }

    public void DestroyBannerAD()
    {
        if (bannerView == null) return; // no banner when ads were removed before this start (a restore)
        bannerView.Hide();
        bannerView.Destroy();
    }
}
