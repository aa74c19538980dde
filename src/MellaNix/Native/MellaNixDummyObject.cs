/*
 * Implements the bridge interface without a native plugin. It has the same events, handler counter
 * and handler map as the Android bridge, but nearly every request and callback has an empty body,
 * so calls have no effect. Only GetCurrentUser, IsCurrentUserAuthenticated and
 * ShowExitFromMellaNix_callback contain code, and the object persists across scene loads like the
 * Android bridge.
 */
using UnityEngine;
using System.Collections.Generic;
namespace MellaNix.Native {
	public class MellaNixDummyObject : MonoBehaviour, IENPNativeBridge  {
		/// <summary>
		/// Declared to satisfy the interface; nothing in this class raises them.
		/// </summary>
		public event ELVELIAManager.SignInDelegate onSignInDelegate;
		public event ELVELIAManager.SignOutDelegate onSignOutDelegate;

		int _mHandlerNum = 0;
		Dictionary<int, object> _mHandlerMap = new Dictionary<int, object>();

		Dictionary<int,object> IENPNativeBridge.mHandlerMap() {
			return _mHandlerMap;
		}

		int IENPNativeBridge.getHandlerNum() {
			// Numbers still count up from 0, even though no request method here sends them
			// anywhere.
			return _mHandlerNum++;
		}

		object getHandler(int handlerNum){
			// Same lookup rule as the Android bridge: negatives yield null, and any other number
			// must already be present in the map.
			if (handlerNum < 0 && _mHandlerMap.Count > handlerNum) {
				return null;
			}
			return _mHandlerMap[handlerNum];
		}

		void Awake() {
			// DontDestroyOnLoad only works for root gameobject
			DontDestroyOnLoad (gameObject);
		}

		public void Configure() {}
		public void InitializePlatform() {}
		public void SignInGoogle(bool isSign) {}
		public void SignInGoogle_callback(string res) {}
		public void SignOutGoogle() {}
		public void SignOutGoogle_callback(string res) {}
		public void ShowExitFromMellaNix(int handlerNum) {}
		/// <summary>
		/// Parses res as JSON, so it expects the same callback_num and result fields that the
		/// Android reply carries.
		/// </summary>
		public void ShowExitFromMellaNix_callback(string res) {
			JSONObject jObj = new JSONObject(res);
			int handlerNum = (int)jObj.GetField ("callback_num").n;
			object handler = getHandler (handlerNum);
			if(handler != null && handler is ELVELIAManager.ExitDelegate){
				// Reads result through its text form and converts that text. For example, a field
				// that prints as 2 gives code 2, while text that is not an integer makes
				// Convert.ToInt32 throw.
				int resultCode = System.Convert.ToInt32(jObj.GetField ("result").ToString());
				((ELVELIAManager.ExitDelegate)handler) ((iELVELIAResultCode)resultCode);
			}
		}
		/// <summary>
		/// Returns null, the same value the Android bridge gives when the reply holds no user.
		/// </summary>
		public ELVELIAUser GetCurrentUser () { return null; }
		public bool IsCurrentUserAuthenticated () {
			// Logs an error on every call and reports that no user is authenticated.
			ELVELIALog.Error ("Can't check for ELVELIAUser in unity, must use iOS or Android");
			return false;
		}
		public void CreateELVELIAUser_Guest(string nickname, string locale) {}
		public void CreateELVELIAUser_GoogleId(string google_id, string nickname, string locale){}
		public void CreateELVELIAUser_GamecenterId(string gamecenter_id, string nickname, string locale){}
		public void CreateELVELIAUser_FBId(string fb_id, string nickname, string locale){}
		public void CreateELVELIAUser_callback(string res) {}
		public void LoginELVELIAUser(){}
		public void LogoutELVELIAUser(){}
		public void LogoutELVELIAUser_callback(string res){}
		public void UpdateServerInfo(string serverid) {}
		public void UpdatePushRegistrationId(string registrationId) {}
		public void PutPurchaseLog(string transactionid,  string iapsku, double price, string currency) {}
		public void PutRefundLog(string transactionid,  string iapsku, double price, string currency) {}
		/// <summary>
		/// Request methods that take a handler number do nothing with it, so a delegate stored for
		/// that number stays in the map and none of these methods calls it.
		/// </summary>
		public void GetAdsFlag(int handlerNum) {}
		public void ShowLeaderboards() {}
		public void ShowLeaderboards(string leaderboardID) {}
		public void UpdateLeaderboards(string leaderboardID, int score) {}
		public void ShowAchievements() {}
		public void UnlockAchievements(string achievementID) {}
		public void IncrementAchievements(string achievementID, int incrementCount) {}
		public void ShowCustomerCenter() {}
		public void ShowNoticeDialog() {}
		public void InitializePurchase(string PurchaseBase64Key, string MerchantID) { }
		public void PurchaseProduct(string iapsku, int SuccesshandlerNum, int FailedhandelNum) { }
		public void PurchaseProduct_Success_Callback(string res) { }
		public void PurchaseProduct_Failed_Callback(string res) { }
		public void ConsumePurchaseProduct(string iapsku, int handlerNum) { }
		public void ConsumePurchaseProduct_Callback(string res) { }
		public void LoadOwnedPurchaseFromGoogle(int handlerNum) { }
		public void LoadOwnedPurchaseFromGoogle_Callback(string res) { }
		public void GetListOwnedProducts(int handlerNum) { }
		public void GetListOwnedProducts_Callback(string res) { }
		public void GetPurchaseListingDetails(string iapsku, int handlerNum) { }
		public void GetPurchaseListingDetails_Callback(string res) { }
		public void GetProductListingDetails(string[] skulist, int handlerNum) { }
		public void GetProductListingDetails_Callback(string res) { }
		public void InputCouponCode(int handlerNum) {}
		public void InputCouponCode_callback(string res) {}
		public void ConfirmCouponCode(string couponcode) {}
		public void CancelCouponCode(string couponcode) {}
		public void LogPatchStart() {}
		public void LogPatchSuccess() {}
		public void LogPatchFail() {}
		public void LogConnectStart() {}
		public void LogConnectSuccess() {}
		public void LogConnectFail() {}
		public void LogChooseSvrStart() {}
		public void LogChooseSvrSuccess() {}
		public void LogChooseSvrFail() {}
		public void LogChooseCharStart() {}
		public void LogChooseCharSuccess() {}
		public void LogChooseCharFail() {}
		public void LogEnterStart() {}
		public void LogEnterSuccess() {}
		public void LogEnterFail() {}
		public void LoadCrossBanner() {}
		public void UnloadCrossBanner() {}
		public void LoadTopBannerAds() {}
		public void LoadBottomBannerAds() {}
		public void LoadMidBannerAds() {}
		public void UnloadBannerAds() {}
		public void LoadInterstitialAds() {}
		public void LoadRewardAds(int handlerNum) {}
		public void ShareWithFriends() {}
	}
}
