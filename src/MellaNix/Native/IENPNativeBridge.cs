using System.Collections.Generic;
using UnityEngine;

namespace MellaNix.Native
{
  /// <summary>
  /// Contract between game code and the native platform layer. A request that takes a handler
  /// number reports back through its matching callback method with a string result. The number
  /// selects the entry in mHandlerMap that receives that result.
  /// </summary>
  public interface IENPNativeBridge
  {
    /// <summary>
    /// HandlerNum을 가져오려면 반드시 구현해야 함.
    /// </summary>
    /// <returns></returns>
    int getHandlerNum();

    /// <summary>
    /// 각 기능별로 들어온 정보를 handlerNum를 통해 각 기능별 Handler로 정보 전송을 하기 위한 Map 변수
    /// 반드시 생성해서 넘겨 주어야 함.
    /// </summary>
    /// <returns></returns>
    Dictionary<int, object> mHandlerMap();

    /// <summary>
    /// Both delegate types are declared on ELVELIAManager, so changing their signatures there
    /// affects every implementation of this interface.
    /// </summary>
    event ELVELIAManager.SignInDelegate onSignInDelegate;
    event ELVELIAManager.SignOutDelegate onSignOutDelegate;

    /// <summary>
    /// 초기화 구현 필요... 실제 초기화 name 변경은 가능.
    /// Cocos의 경우 AppController 참고.
    /// Unity의 경우 UnityPlayerActivity 참고
    /// </summary>
    void Configure();
    /// <summary>
    /// The purchase key is passed as Base64 text, together with the merchant ID.
    /// </summary>
    void InitializePurchase(string PurchaseBase64Key, string MerchantID);
    void InitializePlatform();

    /// <summary>
    /// 종료관련... 구현 필요 X
    /// </summary>
    /// <param name="handlerNum"></param>
    void ShowExitFromMellaNix(int handlerNum);
    /// <summary>
    /// Dontcare
    /// </summary>
    /// <param name="res"></param>
    void ShowExitFromMellaNix_callback(string res);

    /// <summary>
    /// 리더보드 관련... 구현 필요 X
    /// </summary>
    void ShowLeaderboards();
    /// <summary>
    /// Overload of the parameterless ShowLeaderboards that names a single leaderboard.
    /// </summary>
    void ShowLeaderboards(string leaderboardID);
    /// <summary>
    /// The score is an int, so values above Int32.MaxValue cannot be submitted.
    /// </summary>
    void UpdateLeaderboards(string leaderboardID, int score);
    void ShowAchievements();
    void UnlockAchievements(string achievementID);
    void IncrementAchievements(string achievementID, int incrementCount);

    /// <summary>
    /// use only ios
    /// </summary>
    void ShowCustomerCenter();

    /// <summary>
    /// use only ios
    /// </summary>
    void ShowNoticeDialog();

    /// <summary>
    /// 인앱결제 구매관련... 구현 필요 X
    /// </summary>
    /// <param name="iapsku"></param>
    /// <param name="SuccesshandlerNum"></param>
    /// <param name="FailedhandelNum"></param>
    void PurchaseProduct(string iapsku, int SuccesshandlerNum, int FailedhandelNum);
    /// <summary>
    /// Dontcare
    /// </summary>
    /// <param name="res"></param>
    void PurchaseProduct_Success_Callback(string res);
    /// <summary>
    /// DontCare
    /// </summary>
    /// <param name="res"></param>
    void PurchaseProduct_Failed_Callback(string res);

    /// <summary>
    /// Only applies to managed in-app purchases.
    /// </summary>
    /// <param name="iapsku"></param>
    /// <param name="handlerNum"></param>
    void ConsumePurchaseProduct(string iapsku, int handlerNum);
    /// <summary>
    /// DontCare
    /// </summary>
    /// <param name="res"></param>
    void ConsumePurchaseProduct_Callback(string res);

    /// <summary>
    /// Return to UNConsumeItem
    /// </summary>
    /// <param name="handlerNum"></param>
    void LoadOwnedPurchaseFromGoogle(int handlerNum);
    /// <summary>
    /// DontCare
    /// </summary>
    /// <param name="res"></param>
    void LoadOwnedPurchaseFromGoogle_Callback(string res);

    /// <summary>
    /// Print all items the user has purchased yet.
    /// Using LoadOwnedPurchaseFromGoogle() if there are unconsumed items. / LoadOwnedPurchaseFromGoogle(int handlerNum)
    /// </summary>
    /// <param name="handlerNum"></param>
    void GetListOwnedProducts(int handlerNum);
    /// <summary>
    /// DontCare
    /// </summary>
    /// <param name="res"></param>
    void GetListOwnedProducts_Callback(string res);


    /// <summary>
    /// Looks up a single SKU, while GetProductListingDetails below takes a list. Either result
    /// comes back as a string in its matching callback.
    /// </summary>
    void GetPurchaseListingDetails(string iapsku, int handlerNum);
    void GetPurchaseListingDetails_Callback(string res);
    /// <summary>
    /// Sends an array of SKUs in one request, answered through GetProductListingDetails_Callback.
    /// </summary>
    void GetProductListingDetails(string[] skulist, int handlerNum);
    void GetProductListingDetails_Callback(string res);

    /// <summary>
    /// 계정 관리 로직..
    /// </summary>
    /// <returns></returns>
    ELVELIAUser GetCurrentUser();
    /// <summary>
    /// This returns a bool directly and has no callback, unlike most requests here.
    /// </summary>
    bool IsCurrentUserAuthenticated();
    /// <summary>
    /// All four account-creation variants take a nickname and locale. They share
    /// CreateELVELIAUser_callback for their result.
    /// </summary>
    void CreateELVELIAUser_Guest(string nickname, string locale);
    void CreateELVELIAUser_GoogleId(string google_id, string nickname, string locale );
    void CreateELVELIAUser_GamecenterId(string gamecenter_id, string nickname, string locale );
    void CreateELVELIAUser_FBId(string fb_id, string nickname, string locale );
    /// <summary>
    /// Shared by every CreateELVELIAUser_ variant, and res is the raw string result.
    /// </summary>
    void CreateELVELIAUser_callback(string res);
    

    /// <summary>
    /// using only LoginWEBGL... 
    /// </summary>
    void LoginELVELIAUser();

    /// <summary>
    /// Takes no handler number, and the result arrives in LogoutELVELIAUser_callback.
    /// </summary>
    void LogoutELVELIAUser();

    /// <summary>
    /// DontCare
    /// </summary>
    /// <param name="res"></param>
    void LogoutELVELIAUser_callback(string res);

    /// <summary>
    /// 서버정보 관련
    /// </summary>
    /// <param name="serverid"></param>
    void UpdateServerInfo(string serverid);


    /// <summary>
    /// 푸시 레지스트레이션 아이디 서버에 업데이트 하기
    /// 런칭 후 설치되는 시점에 처리해 주어야 함.
    /// GCM ID도 마찬가지.
    /// 만약.. 푸시가 필요 없는 RPG 류는 클라에서 처리해도 무방하나.
    /// 서버에서 받아 푸시 보내는 방식으로 구현되므로... 너무 자주 보면 에러날 수 있음.
    /// 따라서 optUpdateServerPushRegId() 를 실행해 주어야 함.
    /// </summary>
    /// <param name="registrationId"></param>
    void UpdatePushRegistrationId(string registrationId);

    /// <summary>
    /// Deprecated, using Unity IAP instead of this function. or Google Analytics for Firebase.
    /// </summary>
    void PutPurchaseLog(string transactionid, string iapsku, double price, string currency);

    /// <summary>
    /// Deprecated, using Unity IAP instead of this function. or Google Analytics for Firebase.
    /// </summary>
    void PutRefundLog(string transactionid, string iapsku, double price, string currency);

    /// <summary>
    /// 광고 Flag
    /// </summary>
    /// <param name="handlerNum"></param>
    void GetAdsFlag(int handlerNum);

    /// <summary>
    /// Android only... iOS unsupported.
    /// </summary>
    /// <param name="isSign"></param>
    void SignInGoogle(bool isSign);
    /// <summary>
    /// DontCare
    /// Use Firebase Auth instead of this function
    /// </summary>
    /// <param name="res"></param>
    void SignInGoogle_callback(string res);

    /// <summary>
    /// Android only... iOS unsupported.
    /// </summary>
    void SignOutGoogle();
    /// <summary>
    ///DontCare
    /// </summary>
    /// <param name="res"></param>
    void SignOutGoogle_callback(string res);

    /// <summary>
    /// 쿠폰코드
    /// </summary>
    /// <param name="handerNum"></param>
    void InputCouponCode(int handerNum);
    /// <summary>
    /// DontCare
    /// </summary>
    /// <param name="res"></param>
    void InputCouponCode_callback(string res);
    /// <summary>
    /// Unlike InputCouponCode, confirm and cancel take the code text itself and no handler number.
    /// </summary>
    void ConfirmCouponCode(string couponcode);
    void CancelCouponCode(string couponcode);

    // Deprecated. please use Google Analytics for Firebase
    // interface for Google Analytics service.
    // using analytics : event start, success, fail
    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogPatchStart();
    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogPatchSuccess();
    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogPatchFail();

    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogConnectStart();
    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogConnectSuccess();
    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogConnectFail();

    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogChooseSvrStart();
    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogChooseSvrSuccess();
    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogChooseSvrFail();

    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogChooseCharStart();
    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogChooseCharSuccess();
    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogChooseCharFail();

    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogEnterStart();
    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogEnterSuccess();
    /// <summary>
    /// Deprecated. Please use Google Analytics for Firebase
    /// </summary>
    void LogEnterFail();

    /// <summary>
    /// show cross promotion banner... deprecated
    /// </summary>
    void LoadCrossBanner();
    /// <summary>
    /// show cross promotion banner... deprecated
    /// </summary>
    void UnloadCrossBanner();

    /// <summary>
    /// using iOS & Android
    /// </summary>
    void LoadTopBannerAds();

    /// <summary>
    /// using iOS & Android
    /// </summary>
    void LoadBottomBannerAds();

    /// <summary>
    /// using iOS & Android
    /// </summary>
    void LoadMidBannerAds();

    /// <summary>
    /// using iOS & Android
    /// </summary>
    void UnloadBannerAds();

    /// <summary>
    /// only iOS
    /// </summary>
    void LoadInterstitialAds();

    /// <summary>
    /// DontCare
    /// </summary>
    /// <param name="handlerNum"></param>
    void LoadRewardAds(int handlerNum);

    /// <summary>
    /// Takes no arguments and has no matching callback in this interface.
    /// </summary>
    void ShareWithFriends();
  }
}
