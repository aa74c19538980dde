/*
 * Custom native template ad client: it reads the template id, asset names, and text or image bytes
 * by key, and reports clicks and impressions.
 */
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // internal interface for CustomNativeTemplateAd.

    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
