/*
 * Connects game code to an Android Java plugin. Most request methods pass their arguments as one
 * static call on a single shared plugin object. The Java side replies later by calling this
 * GameObject's public *_callback methods with a JSON string. For a request that needs a per-call
 * reply, the caller takes a number from getHandlerNum and stores its delegate in the map that
 * mHandlerMap returns. The matching callback reads that number back from the JSON, looks up the
 * delegate, invokes it and removes it. Sign-in and sign-out replies carry no number and go to the
 * two events instead. Awake must run before any other method, because it creates the plugin object
 * they all use.
 */
using UnityEngine;
using System.Collections.Generic;
namespace MellaNix.Native {
	public class MellaNixAndroid : MonoBehaviour, IENPNativeBridge {
		public event ELVELIAManager.SignInDelegate onSignInDelegate;
		public event ELVELIAManager.SignOutDelegate onSignOutDelegate;

		/// <summary>
		/// Static, so every instance of this component shares it. It is created at most once, in
		/// Awake, and later instances reuse the first instance's object.
		/// </summary>
		static AndroidJavaObject _ELVELIAAndroidPlugin;
		int _mHandlerNum = 0;
		/// <summary>
		/// Pending reply delegates keyed by handler number. Callers add entries through
		/// mHandlerMap, and the callbacks below remove an entry once its delegate has run.
		/// </summary>
		Dictionary<int, object> _mHandlerMap = new Dictionary<int, object>();

		Dictionary<int,object> IENPNativeBridge.mHandlerMap() {
			return _mHandlerMap;
		}

		int IENPNativeBridge.getHandlerNum() {
			// Post-increment returns the current value and then advances it, so the first three
			// calls yield 0, 1 and 2.
			return _mHandlerNum++;
		}

		object getHandler(int handlerNum){
			// The guard holds for every negative number, because Count is never negative, so
			// negatives yield null. Any other number is read straight from the dictionary and must
			// already be registered, since the indexer throws for an absent key.
			if (handlerNum < 0 && _mHandlerMap.Count > handlerNum) {
				return null;
			}
			return _mHandlerMap[handlerNum];
		}

		void deleteHandler(int handlerNum){
			// Same guard as getHandler, so negatives are ignored. Removing a number that is not
			// present leaves the map unchanged.
			if (handlerNum < 0 && _mHandlerMap.Count > handlerNum) {
				return;
			}
			_mHandlerMap.Remove (handlerNum);
		}

		void Awake() {
			// DontDestroyOnLoad only works for root gameobject

			if (_ELVELIAAndroidPlugin == null) {
				_ELVELIAAndroidPlugin = new AndroidJavaObject("com.ELVELIA.mobileplatform.sidekick.plugins.UnityPlugin");
			}
			// Keeps the object that the native side addresses by name alive across scene loads.
			DontDestroyOnLoad (gameObject);
		}

		/// <summary>
		/// Configure MellaNix
		/// </summary>
		public void Configure() {

			// Like every plugin call here, this throws a NullReferenceException if Awake has not
			// yet created the plugin object.
			_ELVELIAAndroidPlugin.CallStatic("configure");
		}
		public void CreateELVELIAUser_Guest(string nickname, string locale){
			_ELVELIAAndroidPlugin.CallStatic("createELVELIAUser_Guest",nickname,locale);
		}
		/// <summary>
		/// Native reply to the CreateELVELIAUser_* calls. An empty reply is dropped without
		/// notifying anyone.
		/// </summary>
		public void CreateELVELIAUser_callback(string res){
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			ELVELIAUser user = new ELVELIAUser (new JSONObject (res));

			// The event is raised without a null check, so a sign-in listener must be subscribed
			// before a non-empty reply arrives, or this call throws.
			onSignInDelegate (user); // forward to client
		}
		public void CreateELVELIAUser_GoogleId(string google_id, string nickname, string locale){
			_ELVELIAAndroidPlugin.CallStatic ("createELVELIAUser_GoogleId", google_id,nickname,locale);
		}
		/// <summary>
		/// Has an empty body, so on Android this request sends nothing to the plugin.
		/// </summary>
		public void CreateELVELIAUser_GamecenterId(string gamecenter_id, string nickname, string locale){
		}
		public void CreateELVELIAUser_FBId(string fb_id, string nickname, string locale){
			_ELVELIAAndroidPlugin.CallStatic ("createELVELIAUser_FBId", fb_id,nickname,locale);
		}

		public void LoginELVELIAUser(){
			_ELVELIAAndroidPlugin.CallStatic ("loginELVELIAUser");
		}

		public void LogoutELVELIAUser(){
			_ELVELIAAndroidPlugin.CallStatic ("logoutELVELIAUser");
		}
		public void LogoutELVELIAUser_callback(string res){
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			ELVELIAUser user = new ELVELIAUser (new JSONObject (res));

			// Same requirement as the sign-in path: the sign-out event needs a subscriber before a
			// non-empty reply arrives.
			onSignOutDelegate (user); // forward to client
		}

		/// <summary>
		/// Updates the server info.
		/// </summary>
		/// <param name="serverid">Serverid.</param>
		public void UpdateServerInfo(string serverid) {

			_ELVELIAAndroidPlugin.CallStatic("updateServerInfo", serverid);
		}

		public void UpdatePushRegistrationId(string registrationId) {

			_ELVELIAAndroidPlugin.CallStatic("updatePushRegistrationId", registrationId);
		}

		public void PutPurchaseLog(string transactionid,  string iapsku, double price, string currency) {

			_ELVELIAAndroidPlugin.CallStatic("putPurchaseLog", transactionid, iapsku, price, currency);
		}
		public void PutRefundLog(string transactionid,  string iapsku, double price, string currency) {

			_ELVELIAAndroidPlugin.CallStatic("putRefundLog", transactionid, iapsku, price, currency);
		}

		public void GetAdsFlag(int handlerNum) {
			// Passes this GameObject's name and the callback method's name so the native side can
			// address its reply to GetAdsFlag_callback. Renaming either the object or that method
			// cuts the reply path.
			_ELVELIAAndroidPlugin.CallStatic ("getAdsFlag", name, "GetAdsFlag_callback", handlerNum);
		}

		public void GetAdsFlag_callback(string res) {
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			JSONObject jObj = new JSONObject(res);
			// callback_num echoes the handlerNum sent with the request; its numeric value is cast
			// to int to find the delegate.
			int handlerNum = (int)jObj.GetField ("callback_num").n;
			object handler = getHandler (handlerNum);
			// The delegate is invoked and removed only when it has the expected type. Otherwise it
			// stays in the map untouched.
			if(handler != null && handler is ELVELIAManager.GetAdsFlagDelegate){
				string flag = jObj.GetField("result").str;
				((ELVELIAManager.GetAdsFlagDelegate)handler)(flag);
				deleteHandler (handlerNum);
			}
		}

		/// <summary>
		/// Sign in to Google platform for Android
		/// </summary>
		/// <param name="isSign">isSign</param>
		public void SignInGoogle(bool isSign) {
			// The flag is sent as text: true goes as "True" and false as "False".
			_ELVELIAAndroidPlugin.CallStatic("signInGoogle", isSign.ToString ());
		}

		
		public void SignInGoogle_callback(string res) {
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			ELVELIAUser user = new ELVELIAUser (new JSONObject (res));
			// Writes the raw reply to the error log before the event fires.
			Debug.LogError (res);
			onSignInDelegate (user); // forward to client
		}
		
		/// <summary>
		/// Signs out google for Android
		/// </summary>
		public void SignOutGoogle () {
			_ELVELIAAndroidPlugin.CallStatic("signOutGoogle");
		}
		public void SignOutGoogle_callback (string res) {
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			ELVELIAUser user = new ELVELIAUser (new JSONObject (res));
			Debug.LogError (res);
			onSignOutDelegate (user); // forward to client
		}





		/// <summary>
		/// Called to show notices like: maintenance or app reviews
		/// </summary>
		public void ShowNoticeDialog() {
			
			_ELVELIAAndroidPlugin.CallStatic("showNoticeDialog");
		}

		public void ShowExitFromMellaNix(int handlerNum) {

			// The Java method name differs from the C# name, and the reply comes back through
			// ShowExitFromMellaNix_callback.
			_ELVELIAAndroidPlugin.CallStatic("showExitUIWithCallback", name, "ShowExitFromMellaNix_callback", handlerNum);
		}

		public void ShowExitFromMellaNix_callback(string res) {
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			JSONObject jObj = new JSONObject(res);
			int handlerNum = (int)jObj.GetField ("callback_num").n;
			object handler = getHandler (handlerNum);
			if(handler != null && handler is ELVELIAManager.ExitDelegate){
				// The numeric "result" is cast straight to iELVELIAResultCode. Values outside the
				// enum pass through unchanged.
				int resultCode = (int)jObj.GetField ("result").n;
				((ELVELIAManager.ExitDelegate)handler) ((iELVELIAResultCode)resultCode);
				deleteHandler (handlerNum);
			}
		}




		/// <summary>
		/// Android: must call at the start of the app
		/// </summary>
		public void InitializePurchase(string PurchaseBase64Key, string MerchantID) {
			_ELVELIAAndroidPlugin.CallStatic("initializeELVELIAGoogleIAB", PurchaseBase64Key, MerchantID);
		}

		/// <summary>
		/// Initializes the Google Play Games services
		/// </summary>
		public void InitializePlatform() {

			_ELVELIAAndroidPlugin.CallStatic("initializeGPG");
		}

		/// <summary>
		/// Shows the leaderboards.
		/// </summary>
		public void ShowLeaderboards() {
			
			_ELVELIAAndroidPlugin.CallStatic("showLeaderboards");
		}

		/// <summary>
		/// Shows the leaderboard with the indicated ID.
		/// </summary>
		/// <param name="leaderboardID">Leaderboard ID.</param>
		public void ShowLeaderboards(string leaderboardID) {
		
			// Shares its C# name with the parameterless overload, but calls the singular
			// showLeaderboard method on the Java side.
			_ELVELIAAndroidPlugin.CallStatic("showLeaderboard", leaderboardID);
		}

		/// <summary>
		/// Updates a Leaderboard.
		/// </summary>
		/// <param name="leaderboardID">Leaderboard ID.</param>
		public void UpdateLeaderboards(string leaderboardID, int score) {
	
			_ELVELIAAndroidPlugin.CallStatic("updateLeaderboard", leaderboardID, score);
		}

		/// <summary>
		/// Shows the achievements.
		/// </summary>
		public void ShowAchievements() {

			_ELVELIAAndroidPlugin.CallStatic("showAchievements");
		}

		/// <summary>
		/// Unlocks an specific achievement.
		/// </summary>
		/// <param name="achievementID">Achievement id.</param>
		public void UnlockAchievements(string achievementID) {

			_ELVELIAAndroidPlugin.CallStatic("unlockAchievements", achievementID);
		}

		/// <summary>
		/// Increments an achievement.
		/// </summary>
		/// <param name="achievementID">Achievement id.</param>
		/// <param name="incrementCount">Increment count.</param>
		public void IncrementAchievements(string achievementID, int incrementCount) {

			_ELVELIAAndroidPlugin.CallStatic("incrementAchievement", achievementID, incrementCount);
		}



		public void ShowCustomerCenter() {
			
			_ELVELIAAndroidPlugin.CallStatic("showCustomerCenter");
		}

		public void PurchaseProduct(string iapsku, int SuccesshandlerNum, int FailedhandelNum) {
			// Registers two reply routes in one call: a callback method name and handler number
			// for success, and another pair for failure.
			_ELVELIAAndroidPlugin.CallStatic ("purchaseProduct", iapsku, name, "PurchaseProduct_Success_Callback", SuccesshandlerNum, "PurchaseProduct_Failed_Callback", FailedhandelNum);
		}

		public void PurchaseProduct_Success_Callback(string res) {
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			JSONObject jObj = new JSONObject (res);
			int successHandlerNum = (int)jObj.GetField ("success_callback_num").n;
			int failHandlerNum = (int)jObj.GetField ("failed_callback_num").n;
			object successhandler = getHandler (successHandlerNum);
			// Each reply carries both the success number and the failure number, whichever outcome
			// it reports.
			if(successhandler != null && successhandler is ELVELIAManager.PurchaseSuccessDelegate){
				((ELVELIAManager.PurchaseSuccessDelegate)successhandler)(jObj.GetField("iapsku").str, jObj.GetField("result").ToString());
				// Both numbers are removed, so the delegate for the outcome that did not happen is
				// not left in the map.
				deleteHandler (failHandlerNum);
				deleteHandler (successHandlerNum);
			}
		}

		public void PurchaseProduct_Failed_Callback(string res) {
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			JSONObject jObj = new JSONObject (res);
			int successHandlerNum = (int)jObj.GetField ("success_callback_num").n;
			int failHandlerNum = (int)jObj.GetField ("failed_callback_num").n;
			object failhandler = getHandler (failHandlerNum);

			if(failhandler != null && failhandler is ELVELIAManager.PurchaseFailedExitDelegate){
				// Convert.ToInt32 rounds errorCode to an int, which is then cast to
				// iELVELIABillingErrorCode. Values outside the enum pass through unchanged.
				int errorcode = System.Convert.ToInt32(jObj.GetField("errorCode").n);
				((ELVELIAManager.PurchaseFailedExitDelegate)failhandler)((iELVELIABillingErrorCode)errorcode);
				// Mirrors the success path by removing both numbers, not only the failure one.
				deleteHandler (failHandlerNum);
				deleteHandler (successHandlerNum);
			}
		}

		public void ConsumePurchaseProduct(string iapsku, int handlerNum) {
			_ELVELIAAndroidPlugin.CallStatic ("consumePurchaseProduct", iapsku, name, "ConsumePurchaseProduct_Callback", handlerNum);
		}
		public void ConsumePurchaseProduct_Callback(string res) {
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			JSONObject jObj = new JSONObject (res);
			int handlerNum = (int)jObj.GetField ("callback_num").n;
			object handler = getHandler (handlerNum);
			// The delegate receives the sku and the boolean consumePurchaseResult field.
			if(handler != null && handler is ELVELIAManager.ConsumePurchaseDelegate){
				((ELVELIAManager.ConsumePurchaseDelegate)handler)(jObj.GetField("iapsku").str, jObj.GetField("consumePurchaseResult").b);
				deleteHandler (handlerNum);
			}
		}

		public void LoadOwnedPurchaseFromGoogle(int handlerNum) {
			_ELVELIAAndroidPlugin.CallStatic ("loadOwnedPurchaseFromGoogle", name, "LoadOwnedPurchaseFromGoogle_Callback", handlerNum);
		}
		public void LoadOwnedPurchaseFromGoogle_Callback(string res) {
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			JSONObject jObj = new JSONObject (res);
			int handlerNum = (int)jObj.GetField ("callback_num").n;
			object handler = getHandler (handlerNum);
			if(handler != null && handler is ELVELIAManager.LoadOwnedPurchaseDelegate){
				((ELVELIAManager.LoadOwnedPurchaseDelegate)handler)(jObj.GetField("loadOwnedPurchaseResult").b);
				deleteHandler (handlerNum);
			}
		}

		public void GetListOwnedProducts(int handlerNum) {
			_ELVELIAAndroidPlugin.CallStatic ("getListOwnedProducts", name, "GetListOwnedProducts_Callback", handlerNum);
		}
		public void GetListOwnedProducts_Callback(string res) {
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			JSONObject jObj = new JSONObject (res);
			int handlerNum = (int)jObj.GetField ("callback_num").n;
			object handler = getHandler (handlerNum);
			if(handler != null && handler is ELVELIAManager.GetListOwnProductsDelegate){
				// The result field is serialized and parsed again, so the delegate receives a new
				// JSONObject built from its text rather than the field object held inside jObj.
				JSONObject products = new JSONObject (jObj.GetField("getListOwnedProductsResult").ToString());
				((ELVELIAManager.GetListOwnProductsDelegate)handler)(products);
				deleteHandler (handlerNum);
			}
		}

		public void GetPurchaseListingDetails(string iapsku, int handlerNum) {
			_ELVELIAAndroidPlugin.CallStatic ("getPurchaseListingDetails", iapsku, name, "GetPurchaseListingDetails_Callback", handlerNum);
		}
		public void GetPurchaseListingDetails_Callback(string res) {
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			JSONObject jObj = new JSONObject (res);
			int handlerNum = (int)jObj.GetField ("callback_num").n;
			object handler = getHandler (handlerNum);
			// result is handed on as its JSON text, not as a parsed object, matching the success
			// purchase path.
			if(handler != null && handler is ELVELIAManager.PurchaseListingDetailsDelegate){
				((ELVELIAManager.PurchaseListingDetailsDelegate)handler)(jObj.GetField("iapsku").str, jObj.GetField("result").ToString());
				deleteHandler (handlerNum);
			}
		}

		public void GetProductListingDetails(string[] skulist, int handlerNum) {
			// The whole sku array goes to the Java method as a single argument.
			_ELVELIAAndroidPlugin.CallStatic ("getProductListingDetails", skulist, name, "GetProductListingDetails_Callback", handlerNum);
		}
		public void GetProductListingDetails_Callback(string res) {
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			JSONObject jObj = new JSONObject (res);
			int handlerNum = (int)jObj.GetField ("callback_num").n;
			object handler = getHandler (handlerNum);
			if(handler != null && handler is ELVELIAManager.ProductListingDetailsDelegate){
				((ELVELIAManager.ProductListingDetailsDelegate)handler)(jObj.GetField("result").ToString());
				deleteHandler (handlerNum);
			}
		}


		public ELVELIAUser GetCurrentUser () { // fetches in our client, not via native delegate
			
			string userJson = _ELVELIAAndroidPlugin.CallStatic<string>("getCurrentUser");
			ELVELIALog.Info (userJson);
			// A reply counts as a user only if the substring "id" occurs anywhere in it; otherwise
			// the method returns null. A null reply makes Contains throw.
			if (!userJson.Contains ("id")) {
				return null;
			}
			JSONObject json = new JSONObject(userJson);
			ELVELIAUser user = new ELVELIAUser(json);
			return user;
		}
		public bool IsCurrentUserAuthenticated () {
			
			// Synchronous: the bool comes straight back from the Java call rather than through a
			// callback.
			return _ELVELIAAndroidPlugin.CallStatic<bool> ("isCurrentUserAuthenticated");
		}



		/// <summary>
		/// Redeemes the coupon code.
		/// </summary>
		public void InputCouponCode(int handlerNum) {
			_ELVELIAAndroidPlugin.CallStatic ("showInputCouponCodeWithCallback", name, "InputCouponCode_callback", handlerNum);
		}
		public void InputCouponCode_callback(string res) {
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			JSONObject jObj = new JSONObject(res);
			int handlerNum = (int)jObj.GetField ("callback_num").n;
			object handler = getHandler (handlerNum);
			// The delegate receives the whole reply object, including callback_num.
			if(handler != null && handler is ELVELIAManager.InputCouponCodeDelegate){
				((ELVELIAManager.InputCouponCodeDelegate)handler)(jObj);
				deleteHandler (handlerNum);
			}
		}

		public void ConfirmCouponCode(string couponcode) {
			
			_ELVELIAAndroidPlugin.CallStatic ("confirmCouponCode", couponcode);
		}
		public void CancelCouponCode(string couponcode) {
			
			_ELVELIAAndroidPlugin.CallStatic ("cancelCouponCode", couponcode);
		}




		public void LogPatchStart() {
			// Each Log* method forwards one fixed event name with no arguments. The Svr methods
			// map to Java names spelled with Server.
			_ELVELIAAndroidPlugin.CallStatic ("logPatchStart");
		}
		public void LogPatchSuccess() {
			_ELVELIAAndroidPlugin.CallStatic ("logPatchSuccess");
		}
		public void LogPatchFail() {
			_ELVELIAAndroidPlugin.CallStatic ("logPatchFail");
		}
		public void LogConnectStart() {
			_ELVELIAAndroidPlugin.CallStatic ("logConnectStart");
		}
		public void LogConnectSuccess() {
			_ELVELIAAndroidPlugin.CallStatic ("logConnectSuccess");
		}
		public void LogConnectFail() {
			_ELVELIAAndroidPlugin.CallStatic ("logConnectFail");
		}
		public void LogChooseSvrStart() {
			_ELVELIAAndroidPlugin.CallStatic ("logChooseServerStart");
		}
		public void LogChooseSvrSuccess() {
			_ELVELIAAndroidPlugin.CallStatic ("logChooseServerSuccess");
		}
		public void LogChooseSvrFail() {
			_ELVELIAAndroidPlugin.CallStatic ("logChooseServerFail");
		}
		public void LogChooseCharStart() {
			_ELVELIAAndroidPlugin.CallStatic ("logChooseCharStart");
		}
		public void LogChooseCharSuccess() {
			_ELVELIAAndroidPlugin.CallStatic ("logChooseCharSuccess");
		}
		public void LogChooseCharFail() {
			_ELVELIAAndroidPlugin.CallStatic ("logChooseCharFail");
		}
		public void LogEnterStart() {
			_ELVELIAAndroidPlugin.CallStatic ("logEnterStart");
		}
		public void LogEnterSuccess() {
			_ELVELIAAndroidPlugin.CallStatic ("logEnterSuccess");
		}
		public void LogEnterFail() {
			_ELVELIAAndroidPlugin.CallStatic ("logEnterFail");
		}

		#region ELVELIAAds

		/// <summary>
		/// Android: Cross banner ads.
		/// </summary>
		public void LoadCrossBanner() {
			
			// The Load and Unload names map to show and hide calls on the Java side.
			_ELVELIAAndroidPlugin.CallStatic("showCrossBannerAds");
		}
		public void UnloadCrossBanner() {
			
			_ELVELIAAndroidPlugin.CallStatic ("hideCrossBannerAds");
		}


		public void LoadTopBannerAds() {

			_ELVELIAAndroidPlugin.CallStatic ("showTopBannerAds");
		}
		public void LoadBottomBannerAds() {

			_ELVELIAAndroidPlugin.CallStatic ("showBottomBannerAds");
		}
		public void LoadMidBannerAds() {

			_ELVELIAAndroidPlugin.CallStatic ("showMidBannerAds");
		}
		public void UnloadBannerAds() {

			_ELVELIAAndroidPlugin.CallStatic ("hideBannerAds");
		}


		/// <summary>
		/// Android: appear at MELLANIX Network's convenient time
		/// </summary>
		public void LoadInterstitialAds() {

			_ELVELIAAndroidPlugin.CallStatic("showInterAds");
		}

		public void LoadRewardAds(int handlerNum) {

			_ELVELIAAndroidPlugin.CallStatic ("showRewardAds", name, "LoadRewardAds_callback", handlerNum);
		}
		public void LoadRewardAds_callback(string res) {
			if (string.IsNullOrEmpty (res)) {
				return;
			}
			JSONObject jObj = new JSONObject(res);
			int handlerNum = (int)jObj.GetField ("callback_num").n;
			object handler = getHandler (handlerNum);
			// Only null is checked here, and the handler is cast without an is test. This number
			// must therefore have been registered with a RewardAdsDelegate.
			if(handler != null){
				// result is passed on as the JSONObject field itself, not as text.
				JSONObject result = jObj.GetField("result");
				((ELVELIAManager.RewardAdsDelegate)handler)(result);
				deleteHandler (handlerNum);
			}
		}


		/// <summary>
		/// Android: share to PLATFORM community
		/// </summary>
		public void ShareWithFriends() {

			_ELVELIAAndroidPlugin.CallStatic ("shareWithFriends");
		}
		#endregion
	}
}
