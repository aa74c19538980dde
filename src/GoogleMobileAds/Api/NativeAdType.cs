/*
 * Native ad kinds; CustomTemplate is the only member and holds zero.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate
    }
}
