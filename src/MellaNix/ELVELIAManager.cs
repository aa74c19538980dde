/*
 * Exposes one shared manager through which game code reaches a native bridge for user accounts,
 * sign-in, purchases, ads, coupons, leaderboards, achievements and step logging. OnInitialized
 * must run first. It finds or creates the bridge component, builds the instance, hooks sign-in and
 * sign-out so the cached user is dropped, loads the settings and configures the bridge. Most
 * instance methods forward straight to the bridge held in a static field. Methods that take a
 * callback store it in the bridge's handler map under a fresh number and send that number with the
 * request, or send -1 when no callback is given.
 */
using MellaNix;
using MellaNix.Native;
using System;

namespace MellaNix
{
    /// <summary>
    /// GetInstance returns the instance created in OnInitialized. The public constructor allows
    /// others, but every instance works through the same static bridge.
    /// </summary>
    public class ELVELIAManager
    {
        /// <summary>
        /// Set by the first OnInitialized call and never reset in this class.
        /// </summary>
        private static ELVELIAManager _instance = null;
        /// <summary>
        /// Static, so all instances share it. It stays null until OnInitialized runs, and any
        /// forwarding method called before then throws a NullReferenceException.
        /// </summary>
        private static IENPNativeBridge _nativeBridge;
        public ELVELIAManager()
        {
        }


        /// <summary>
        /// Cached current user. GetCurrentUser fills it, and the sign-in and sign-out handlers
        /// added in OnInitialized set it back to null.
        /// </summary>
        private ELVELIAUser _elveliaUser;

        /// <summary>
        /// Can be called repeatedly because each step is guarded by a null check. Once the bridge
        /// and instance exist, later calls change nothing and add no second pair of handlers.
        /// </summary>
        public static void OnInitialized()
        {
            if (_nativeBridge == null)
            {
                // An existing MellaNixAndroid in the scene is reused before a new one is made, so
                // repeated calls do not create more bridge objects.
                _nativeBridge = (MellaNixAndroid)UnityEngine.Object.FindObjectOfType(typeof(MellaNixAndroid));
                // FindObjectOfType found nothing, so a new GameObject named ElveliaUnityObject is
                // made to host the bridge component.
                if (_nativeBridge == null)
                {
                    UnityEngine.GameObject go = new UnityEngine.GameObject();
                    go.name = "ElveliaUnityObject";
                    _nativeBridge = go.AddComponent<MellaNixAndroid>();
                }
            }

            // The bridge is set by this point, and the subscriptions and the Configure call below
            // depend on it.
            if (_instance == null)
            {
                _instance = new ELVELIAManager();
                // Both handlers only clear the cached user and ignore the user they receive, so
                // the next GetCurrentUser asks the bridge again.
                _nativeBridge.onSignInDelegate += user => _instance._elveliaUser = null;
                _nativeBridge.onSignOutDelegate += user => _instance._elveliaUser = null;
                // Settings are loaded before Configure. If loading fails, the purchase key and
                // merchant ID stay null.
                ELVELIASettings.Load();
                _instance.Configure();
            }
        }

        /// <summary>
        /// Returns null until OnInitialized has run once.
        /// </summary>
        public static ELVELIAManager GetInstance()
        {
            return _instance;
        }

        public void VerifyGameInfo()
        {

        }

        public void Configure()
        {
            _nativeBridge.Configure();
        }

        public void InitializePurchase()
        {
            // Reads the values that ELVELIASettings.Load stored during OnInitialized; both are
            // null if that load failed.
            _nativeBridge.InitializePurchase(ELVELIASettings.PurchaseBase64Key, ELVELIASettings.Merchant_ID);
        }

        public void CreateELVELIAUser_Guest(string nickname, string locale)
        {
            _nativeBridge.CreateELVELIAUser_Guest(nickname, locale);
        }

        public void CreateELVELIAUser_GoogleId(string googleid, string nickname, string locale)
        {
            _nativeBridge.CreateELVELIAUser_GoogleId(googleid, nickname, locale);
        }

        public void CreateELVELIAUser_GamecenterId(string gamecenterid, string nickname, string locale)
        {
            _nativeBridge.CreateELVELIAUser_GamecenterId(gamecenterid, nickname, locale);
        }

        public void CreateELVELIAUser_FBId(string fbid, string nickname, string locale)
        {
            _nativeBridge.CreateELVELIAUser_FBId(fbid, nickname, locale);
        }

        public void LoginELVELIAUser()
        {
            _nativeBridge.LoginELVELIAUser();
        }

        public void LogoutELVELIAUser()
        {
            _nativeBridge.LogoutELVELIAUser();
        }

        public void UpdateServerInfo(string serverid)
        {
            _nativeBridge.UpdateServerInfo(serverid);
        }

        public void UpdatePushRegistrationId(string registrationId)
        {
            _nativeBridge.UpdatePushRegistrationId(registrationId);
        }

        /// <summary>
        /// Transaction ID, SKU, price and currency are forwarded unchanged. PutRefundLog takes the
        /// same four values in the same order.
        /// </summary>
        public void PutPurchaseLog(string transactionid, string iapsku, double price, string currency)
        {
            _nativeBridge.PutPurchaseLog(transactionid, iapsku, price, currency);
        }

        public void PutRefundLog(string transactionid, string iapsku, double price, string currency)
        {
            _nativeBridge.PutRefundLog(transactionid, iapsku, price, currency);
        }




        public delegate void GetAdsFlagDelegate(string adsFlag);

        /// <summary>
        /// A new handler number from the bridge is stored with the callback in the bridge's map,
        /// and the same number goes with the request. With a null callback nothing is stored and -1
        /// is sent. The other single-callback methods below follow the same steps.
        /// </summary>
        public void GetAdsFlag(GetAdsFlagDelegate callback)
        {
            int code = -1;
            if (callback != null)
            {
                code = _nativeBridge.getHandlerNum();
                _nativeBridge.mHandlerMap().Add(code, callback);
            }
            _nativeBridge.GetAdsFlag(code);
        }




        /// <summary>
        /// Initializes the platform and then calls SignInGoogle with false, whereas SignIn passes
        /// true. The effect of the flag is decided by the bridge.
        /// </summary>
        public void InitializePlatform()
        {
            _nativeBridge.InitializePlatform();
            _nativeBridge.SignInGoogle(false);
        }

        /// <summary>
        /// Not cached: every call asks the bridge, unlike GetCurrentUser.
        /// </summary>
        public bool IsCurrentUserAuthenticated()
        {
            return _nativeBridge.IsCurrentUserAuthenticated();
        }

        public void SignIn()
        {
            _nativeBridge.SignInGoogle(true);
        }

        public void SignOut()
        {
            _nativeBridge.SignOutGoogle();
        }

        /// <summary>
        /// Same parameter as SignOutDelegate; both receive an ELVELIAUser from the bridge.
        /// </summary>
        public delegate void SignInDelegate(ELVELIAUser result);

        /// <summary>
        /// The handler joins the bridge's own delegate chain next to the cache-clearing handler
        /// from OnInitialized. RemoveSignInEvent never removes that handler because it only takes
        /// off the delegate passed to it.
        /// </summary>
        public void AddSignInEvent(SignInDelegate signinDelegate)
        {
            _nativeBridge.onSignInDelegate += signinDelegate;
        }

        public void AddSignOutEvent(SignOutDelegate signOutDelegate)
        {
            _nativeBridge.onSignOutDelegate += signOutDelegate;
        }

        /// <summary>
        /// Removal only changes the chain when an equal delegate was added before. Otherwise the
        /// chain is left as it was.
        /// </summary>
        public void RemoveSignInEvent(SignInDelegate signinDelegate)
        {
            _nativeBridge.onSignInDelegate -= signinDelegate;
        }

        public void RemoveSignOutEvent(SignOutDelegate signOutDelegate)
        {
            _nativeBridge.onSignOutDelegate -= signOutDelegate;
        }

        public delegate void SignOutDelegate(ELVELIAUser result);

        public delegate void ExitDelegate(iELVELIAResultCode res);

        public void ShowExitDialog(ExitDelegate callback)
        {
            int code = -1;
            if (callback != null)
            {
                code = _nativeBridge.getHandlerNum();
                _nativeBridge.mHandlerMap().Add(code, callback);
            }
            _nativeBridge.ShowExitFromMellaNix(code);
        }

        public void GetProductInfo(string[] iapskus, GetProductInfoDelegate productInfoCallback)
        {
        }

        public delegate void PurchaseSuccessDelegate(string iapsku, string receipt);

        public delegate void PurchaseFailedExitDelegate(iELVELIABillingErrorCode res);

        /// <summary>
        /// Callbacks are registered only as a pair. If either is null, neither is stored and both
        /// numbers sent are -1. Otherwise the success handler takes the first new number and the
        /// failure handler the next.
        /// </summary>
        public void PurchaseProduct(string iapsku, PurchaseSuccessDelegate successCallback, PurchaseFailedExitDelegate failedCallback)
        {
            int successcode = -1;
            int failedcode = -1;

            if (successCallback != null && failedCallback != null)
            {
                successcode = _nativeBridge.getHandlerNum();
                _nativeBridge.mHandlerMap().Add(successcode, successCallback);

                failedcode = _nativeBridge.getHandlerNum();
                _nativeBridge.mHandlerMap().Add(failedcode, failedCallback);
            }

            _nativeBridge.PurchaseProduct(iapsku, successcode, failedcode);
        }

        public delegate void ConsumePurchaseDelegate(string iapsku, bool result);

        /// <summary>
        /// Same registration steps as GetAdsFlag, with the SKU sent alongside the handler number.
        /// </summary>
        public void ConsumePurchaseProduct(string iapsku, ConsumePurchaseDelegate callback)
        {
            int code = -1;
            if (callback != null)
            {
                code = _nativeBridge.getHandlerNum();
                _nativeBridge.mHandlerMap().Add(code, callback);
            }

            _nativeBridge.ConsumePurchaseProduct(iapsku, code);
        }

        public delegate void LoadOwnedPurchaseDelegate(bool result);

        public void LoadOwnedPurchaseFromGoogle(LoadOwnedPurchaseDelegate callback)
        {
            int code = -1;
            if (callback != null)
            {
                code = _nativeBridge.getHandlerNum();
                _nativeBridge.mHandlerMap().Add(code, callback);
            }

            _nativeBridge.LoadOwnedPurchaseFromGoogle(code);
        }

        /// <summary>
        /// The owned products arrive as a JSONObject rather than as strings.
        /// </summary>
        public delegate void GetListOwnProductsDelegate(JSONObject json);

        public void GetListOwnedProducts(GetListOwnProductsDelegate callback)
        {
            int code = -1;
            if (callback != null)
            {
                code = _nativeBridge.getHandlerNum();
                _nativeBridge.mHandlerMap().Add(code, callback);
            }
            _nativeBridge.GetListOwnedProducts(code);
        }

        /// <summary>
        /// Same parameters as PurchaseSuccessDelegate but a separate delegate type. A handler
        /// created as one cannot be passed as the other without wrapping it.
        /// </summary>
        public delegate void PurchaseListingDetailsDelegate(string iapsku, string receipt);

        public void GetPurchaseListingDetails(string iapsku, PurchaseListingDetailsDelegate callback)
        {
            int code = -1;
            if (callback != null)
            {
                code = _nativeBridge.getHandlerNum();
                _nativeBridge.mHandlerMap().Add(code, callback);
            }
            _nativeBridge.GetPurchaseListingDetails(iapsku, code);
        }

        public delegate void ProductListingDetailsDelegate(string details);

        /// <summary>
        /// The whole SKU array goes to the bridge in one request, with a single handler number for
        /// the reply.
        /// </summary>
        public void GetProductListingDetails(string[] skulist, ProductListingDetailsDelegate callback)
        {
            int code = -1;
            if (callback != null)
            {
                code = _nativeBridge.getHandlerNum();
                _nativeBridge.mHandlerMap().Add(code, callback);
            }
            _nativeBridge.GetProductListingDetails(skulist, code);
        }

        public delegate void GetProductInfoDelegate(string iapsku, string receipt);

        public ELVELIAUser GetCurrentUser()
        {
            // The user is fetched from the bridge and cached until the next sign-in or sign-out
            // reply. If the bridge returns null, the next call asks again.
            if (_elveliaUser == null)
            {
                _elveliaUser = _nativeBridge.GetCurrentUser();
            }
            return _elveliaUser;
        }

        public void ShowCustomerCenter()
        {
            _nativeBridge.ShowCustomerCenter();
        }

        public void ShowNoticeDialog()
        {
            _nativeBridge.ShowNoticeDialog();
        }

        public void ShowLeaderboards()
        {
            _nativeBridge.ShowLeaderboards();
        }

        public void ShowLeaderboards(string leaderboardID)
        {
            _nativeBridge.ShowLeaderboards(leaderboardID);
        }

        public void UpdateLeaderboards(string leaderboardID, int score)
        {
            _nativeBridge.UpdateLeaderboards(leaderboardID, score);
        }

        public void ShowAchievements()
        {
            _nativeBridge.ShowAchievements();
        }

        public void UnlockAchievements(string achievementID)
        {
            _nativeBridge.UnlockAchievements(achievementID);
        }

        public void IncrementAchievements(string achievementID, int finalScore)
        {
            _nativeBridge.IncrementAchievements(achievementID, finalScore);
        }

        public delegate void InputCouponCodeDelegate(JSONObject json);

        /// <summary>
        /// Only this method registers a callback. ConfirmCouponCode and CancelCouponCode send just
        /// the coupon code.
        /// </summary>
        public void ShowInputCouponCode(InputCouponCodeDelegate callback)
        {
            int code = -1;
            if (callback != null)
            {
                code = _nativeBridge.getHandlerNum();
                _nativeBridge.mHandlerMap().Add(code, callback);
            }
            _nativeBridge.InputCouponCode(code);
        }

        public void ConfirmCouponCode(string couponcode)
        {
            _nativeBridge.ConfirmCouponCode(couponcode);
        }

        public void CancelCouponCode(string couponcode)
        {
            _nativeBridge.CancelCouponCode(couponcode);
        }
        /// <summary>
        /// Start, success and fail logging calls cover five steps: patch, connect, server choice,
        /// character choice and enter. Each call forwards to the bridge with no arguments.
        /// </summary>
        public void LogPatchStart()
        {
            _nativeBridge.LogPatchStart();
        }

        public void LogPatchSuccess()
        {
            _nativeBridge.LogPatchSuccess();
        }

        public void LogPatchFail()
        {
            _nativeBridge.LogPatchFail();
        }
        public void LogConnectStart()
        {
            _nativeBridge.LogConnectStart();
        }

        public void LogConnectSuccess()
        {
            _nativeBridge.LogConnectSuccess();
        }

        public void LogConnectFail()
        {
            _nativeBridge.LogConnectFail();
        }
        public void LogChooseSvrStart()
        {
            _nativeBridge.LogChooseSvrStart();
        }

        public void LogChooseSvrSuccess()
        {
            _nativeBridge.LogChooseSvrSuccess();
        }

        public void LogChooseSvrFail()
        {
            _nativeBridge.LogChooseSvrFail();
        }
        public void LogChooseCharStart()
        {
            _nativeBridge.LogChooseCharStart();
        }

        public void LogChooseCharSuccess()
        {
            _nativeBridge.LogChooseCharSuccess();
        }

        public void LogChooseCharFail()
        {
            _nativeBridge.LogChooseCharFail();
        }
        public void LogEnterStart()
        {
            _nativeBridge.LogEnterStart();
        }

        public void LogEnterSuccess()
        {
            _nativeBridge.LogEnterSuccess();
        }

        public void LogEnterFail()
        {
            _nativeBridge.LogEnterFail();
        }

        /// <summary>
        /// The banner and interstitial calls take no arguments. Among the ad calls, only
        /// LoadRewardAds registers a callback for its reply.
        /// </summary>
        public void LoadCrossBanner()
        {
            _nativeBridge.LoadCrossBanner();
        }
        public void UnloadCrossBanner()
        {
            _nativeBridge.UnloadCrossBanner();
        }
        public void LoadTopBannerAds()
        {
            _nativeBridge.LoadTopBannerAds();
        }
        public void LoadBottomBannerAds()
        {
            _nativeBridge.LoadBottomBannerAds();
        }

        public void LoadMidBannerAds()
        {
            _nativeBridge.LoadMidBannerAds();
        }

        public void UnloadBannerAds()
        {
            _nativeBridge.UnloadBannerAds();
        }

        public void LoadInterstitialAds()
        {
            _nativeBridge.LoadInterstitialAds();
        }

        public delegate void RewardAdsDelegate(JSONObject json);

        /// <summary>
        /// The reward result comes back as a JSONObject, using the same handler-number steps as
        /// GetAdsFlag.
        /// </summary>
        public void LoadRewardAds(RewardAdsDelegate callback)
        {
            int code = -1;
            if (callback != null)
            {
                code = _nativeBridge.getHandlerNum();
                _nativeBridge.mHandlerMap().Add(code, callback);
            }
            _nativeBridge.LoadRewardAds(code);
        }

        public void ShareWithFriends()
        {
            _nativeBridge.ShareWithFriends();
        }
    }
}
