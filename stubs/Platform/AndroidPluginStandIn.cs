// Stands in for the maker's Android plugin "com.ELVELIA.mobileplatform.sidekick.plugins.UnityPlugin" that MellaNixAndroid
// calls through AndroidJavaObject.CallStatic. Replies go, on the next frame, as SendMessage(object, callback, JSON) to the
// object and callback the call names (calls that name none answer the bridge object "ElveliaUnityObject"). A local
// account is kept in PlayerPrefs ("Platform.*"); billing is unpaid unless a test sets PayForTests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class AndroidPluginStandIn
{
    /// <summary>Only a test sets this: purchases then succeed and the SKU is owned until consumed.</summary>
    public static bool PayForTests;

    const string Bridge = "ElveliaUnityObject"; // the object ELVELIAManager creates for MellaNixAndroid
    // iELVELIABillingErrorCode: BILLING_RESPONSE_RESULT_USER_CANCELED, BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED
    const int UserCanceled = 1, AlreadyOwned = 7;
    const int ExitOK = 0; // iELVELIAResultCode.ExitOK

    public static object CallStatic(string method, object[] args)
    {
        args = args ?? new object[0];
        Debug.Log("[Platform] " + method + string.Concat(args.Select(a => " " + Text(a))));
        string S(int i) => (string)args[i];
        switch (method)
        {
            case "getCurrentUser": return User();
            case "isCurrentUserAuthenticated": return Get("id") != "";
            case "signInGoogle":
                EnsureId();
                Set("google_id", S(0) == "True" ? "google-" + Get("id") : "");
                Answer(Bridge, "SignInGoogle_callback", User());
                break;
            case "signOutGoogle":
                Set("google_id", "");
                Answer(Bridge, "SignOutGoogle_callback", User());
                break;
            case "createELVELIAUser_Guest":
                foreach (var k in Fields) Set(k, "");
                EnsureId(); Set("nick", S(0));
                Answer(Bridge, "CreateELVELIAUser_callback", User());
                break;
            case "createELVELIAUser_GoogleId":
            case "createELVELIAUser_FBId":
                EnsureId(); Set(method.EndsWith("GoogleId") ? "google_id" : "fb_id", S(0)); Set("nick", S(1));
                Answer(Bridge, "CreateELVELIAUser_callback", User());
                break;
            case "loginELVELIAUser": // the bridge has no login callback: the reply comes as the create reply
                Answer(Bridge, "CreateELVELIAUser_callback", User());
                break;
            case "logoutELVELIAUser":
                foreach (var k in Fields) Set(k, "");
                Answer(Bridge, "LogoutELVELIAUser_callback", User());
                break;
            case "getAdsFlag":
                Answer(S(0), S(1), "{\"callback_num\":" + args[2] + ",\"result\":\"T\"}");
                break;
            case "showExitUIWithCallback":
                Answer(S(0), S(1), "{\"callback_num\":" + args[2] + ",\"result\":" + ExitOK + "}");
                break;
            case "showRewardAds":
                Answer(S(0), S(1), "{\"callback_num\":" + args[2] + ",\"result\":{}}");
                break;
            case "showInputCouponCodeWithCallback":
                Answer(S(0), S(1), "{\"callback_num\":" + args[2] + "}");
                break;
            case "purchaseProduct":
            {
                // args: sku, object, success callback, success number, failed callback, failed number
                string nums = "\"success_callback_num\":" + args[3] + ",\"failed_callback_num\":" + args[5] + ",\"iapsku\":" + Q(S(0));
                List<string> owned = Owned();
                if (PayForTests && !owned.Contains(S(0)))
                {
                    owned.Add(S(0)); SetOwned(owned);
                    Answer(S(1), S(2), "{" + nums + ",\"result\":" + Receipt(S(0)) + "}");
                }
                else
                    Answer(S(1), S(4), "{" + nums + ",\"errorCode\":" + (PayForTests ? AlreadyOwned : UserCanceled) + "}");
                break;
            }
            case "consumePurchaseProduct":
            {
                List<string> owned = Owned();
                bool consumed = owned.Remove(S(0));
                SetOwned(owned);
                Answer(S(1), S(2), "{\"callback_num\":" + args[3] + ",\"iapsku\":" + Q(S(0)) + ",\"consumePurchaseResult\":" + (consumed ? "true" : "false") + "}");
                break;
            }
            case "loadOwnedPurchaseFromGoogle":
                Answer(S(0), S(1), "{\"callback_num\":" + args[2] + ",\"loadOwnedPurchaseResult\":true}");
                break;
            case "getListOwnedProducts":
                Answer(S(0), S(1), "{\"callback_num\":" + args[2] + ",\"getListOwnedProductsResult\":{\"purchase_list\":["
                    + string.Join(",", Owned().Select(Q)) + "]}}");
                break;
            case "getPurchaseListingDetails":
                Answer(S(1), S(2), "{\"callback_num\":" + args[3] + ",\"iapsku\":" + Q(S(0)) + ",\"result\":"
                    + (Owned().Contains(S(0)) ? Receipt(S(0)) : "{}") + "}");
                break;
            case "getProductListingDetails":
            {
                // the bridge hands on "result" as text and UI_Shop reads its "result" list: {iapsku, price} per asked SKU
                string[] skus = (string[])args[0];
                // Prices here are fixed by position in the asked list ($0.99, $1.99, and so on)
                // rather than coming from a store listing.
                string items = string.Join(",", skus.Select((s, i) => "{\"iapsku\":" + Q(s) + ",\"price\":" + Q("$" + i + ".99") + "}"));
                Answer(S(1), S(2), "{\"callback_num\":" + args[3] + ",\"result\":{\"result\":[" + items + "]}}");
                break;
            }
        }
        return null;
    }

    static readonly string[] Fields = { "id", "google_id", "fb_id", "nick" };
    static string Get(string k) => PlayerPrefs.GetString("Platform." + k) ?? "";
    static void Set(string k, string v) => PlayerPrefs.SetString("Platform." + k, v ?? "");

    static void EnsureId()
    {
        if (Get("id") != "") return;
        int seq = int.TryParse(Get("seq"), out int n) ? n + 1 : 1;
        Set("seq", seq.ToString());
        Set("id", "guest-" + seq);
    }

    static string User() => "{" + string.Join(",", Fields.Where(k => Get(k) != "").Select(k => Q(k) + ":" + Q(Get(k)))) + "}";

    static List<string> Owned() => Get("owned").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
    static void SetOwned(List<string> owned) => Set("owned", string.Join(",", owned));
    static string Receipt(string sku) => "{\"orderId\":" + Q("local." + sku) + ",\"productId\":" + Q(sku) + ",\"purchaseState\":0}";

    static void Answer(string objectName, string callback, string json)
    {
        EngineHost.Later(() =>
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null) Debug.Log("[Platform] no object " + objectName + " for " + callback);
            else go.SendMessage(callback, json, SendMessageOptions.RequireReceiver);
        });
    }

    static string Q(string s) => "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    static string Text(object a) => a is string[] list ? string.Join(",", list) : Convert.ToString(a, CultureInfo.InvariantCulture);
}
