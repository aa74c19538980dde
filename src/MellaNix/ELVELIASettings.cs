/*
 * Reads two settings, a purchase key and a merchant ID, from a text resource and keeps them in
 * static fields that other code reads. Load fetches the resource and hands its text to
 * ParseSettings. ParseSettings splits the text into lines and accepts it only when there are
 * exactly two. Every failure is logged and leaves earlier values untouched.
 */
#region file-header
using System;
using UnityEngine;
#endregion

namespace MellaNix
{
    public class ELVELIASettings
    {
        private static string purchaseBase64Key = null;
        private static string merchant_ID = null;

        private const string errorMsgFailedToLoad = "Failed to load MellaNix settings - you must configure MellaNix in the Unity Editor by using the MellaNix menu before deploying builds!";
        private const string errorMsgCorrupt = "MellaNix settings file is corrupt - you must configure MellaNix in the Unity Editor by using the MellaNix menu before deploying builds!";

        private const string persistentFilename = "ELVELIASettings";

        public ELVELIASettings()
        {
        }

        public static string PurchaseBase64Key { get { return purchaseBase64Key; } }
        public static string Merchant_ID { get { return merchant_ID; } }

        /// <summary>
        /// Loads the text resource named ELVELIASettings from a Resources folder. On any failure
        /// it logs an error and returns, leaving any earlier values unchanged.
        /// </summary>
        public static void Load()
        {
            TextAsset txtAsset = Resources.Load(persistentFilename) as TextAsset;
            if (txtAsset == null)
            {
                Debug.LogError(errorMsgFailedToLoad);
                return;
            }

            string settings = txtAsset.text;
            ParseSettings(settings);
        }

        /// <summary>
        /// Null text logs the load error, and the second check then skips all parsing. Empty text
        /// logs the corrupt error and returns.
        /// </summary>
        private static void ParseSettings(string settings)
        {
            if (settings == null)
            {
                Debug.LogError(errorMsgFailedToLoad);
            }

            if (settings != null)
            {
                if (string.IsNullOrEmpty(settings))
                {
                    Debug.LogError(errorMsgCorrupt);
                    return;
                }

                // The split uses the platform's newline. On Windows, a file separated only by \n
                // yields one component and is rejected. A trailing newline adds a third, empty
                // component and is rejected too. Example: "K" + NewLine + "M" gives ["K", "M"].
                string[] components = settings.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

                if (components.Length != 2)
                {
                    Debug.LogError(errorMsgCorrupt);
                    return;
                }

                // Both fields are assigned only after the line count check passes, so a rejected
                // file never changes either value.
                ELVELIASettings.purchaseBase64Key = components[0];
                ELVELIASettings.merchant_ID = components[1];

            }
        }
    }
}
