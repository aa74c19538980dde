/*
 * Drives a test screen for the ELVELIAManager singleton through Unity's immediate-mode GUI. Awake
 * initializes the manager, OnEnable hooks OnSignCallback to both sign-in and sign-out events, and
 * that callback stores the reported user and the status text that OnGUI prints at the top. OnGUI
 * always shows the guest login and exit buttons, and adds account, game-log, purchase-log and ad
 * buttons once a user is stored. A purchase chain runs through callbacks: the owned-product list
 * fills m_listOwnedProduct, the first SKU is queried for details, and each consumed SKU is removed
 * before the next one is queried.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MellaNix;
using MellaNix.Native;

public class Sample :
        MonoBehaviour {

    /// <summary>
    /// Status text set only by OnSignCallback. It stays null until the first sign event, and
    /// string.Format prints null as an empty string, so until then the label reads just "User State
    /// :".
    /// </summary>
    string m_strEnpuserMessage = null;
    /// <summary>
    /// Last user passed to OnSignCallback, kept even after a sign-out event. While it is null,
    /// OnGUI draws only the guest and exit buttons.
    /// </summary>
    ELVELIAUser m_cElveliaUser;

    /// <summary>
    /// SKUs gathered from the owned-product response, with quote characters stripped and no
    /// duplicates. Index 0 is always the SKU whose listing details are requested next.
    /// </summary>
    List<string> m_listOwnedProduct = new List<string>();

    /// <summary>
    /// ELVELIAManager.OnInitialized runs in Awake so the manager is set up before OnEnable registers
    /// the sign-in handler and before the first OnGUI draws.
    /// </summary>
    void Awake() {
        ELVELIAManager.OnInitialized();
    }

    private void OnGUI() {

        // OnGUI can run several times per frame for layout and repaint events. GUILayout.Button
        // returns true only while the click is being handled, so each action fires once per click.
        GUILayout.Label(string.Format("User State :{0}", m_strEnpuserMessage));

        if (GUILayout.Button("CreateELVELIAUser_Guest")) {
            // A guest account is created only when no user is authenticated. Otherwise the click
            // logs a message and calls LoginELVELIAUser again.
            if (!ELVELIAManager.GetInstance().IsCurrentUserAuthenticated()) {
                ELVELIAManager.GetInstance().CreateELVELIAUser_Guest("ELVELIA Guest", string.Empty);
            }
            else {
                Debug.Log("Already Created");
                ELVELIAManager.GetInstance().LoginELVELIAUser();
            }
        }

        if (GUILayout.Button("Exit")) {
            // Quitting is left to OnExitCallback, which receives the dialog's result code.
            ELVELIAManager.GetInstance().ShowExitDialog(OnExitCallback);
        }          

        // Buttons past this point only appear after a sign-in callback has stored a user, so they
        // never run with m_cElveliaUser null.
        if (m_cElveliaUser != null) {
            // These buttons need a non-empty GoogleID. Their Sign Out calls SignOut, while the
            // ELVELIA Sign Out buttons below call LogoutELVELIAUser.
            if (!string.IsNullOrEmpty(m_cElveliaUser.GoogleID)) {
                if (GUILayout.Button("Sign Out")) {
                    ELVELIAManager.GetInstance().SignOut();
                }

                if (GUILayout.Button("Leaderboard")) {
                    ELVELIAManager.GetInstance().ShowLeaderboards();
                }

                if (GUILayout.Button("ShowAchievement")) {
                    ELVELIAManager.GetInstance().ShowAchievements();
                }
			}
			if (!string.IsNullOrEmpty(m_cElveliaUser.ELVELIAUserID)) {
                if (GUILayout.Button("Sign Out")) {
                    ELVELIAManager.GetInstance().LogoutELVELIAUser();
                }
			}
            // This Sign Out button is drawn for every stored user, so a user with an ELVELIAUserID
            // sees two buttons with the same label and action.
            if (GUILayout.Button("Sign Out")) {
                ELVELIAManager.GetInstance().LogoutELVELIAUser();
            }

            if (GUILayout.Button("CustomerCenter")) {
                ELVELIAManager.GetInstance().ShowCustomerCenter();
            }

            if (GUILayout.Button("Notice Dialog")) {
                ELVELIAManager.GetInstance().ShowNoticeDialog();
            }                        

            // GameLog
            {
                if (GUILayout.Button("Patch Start")) {
                    ELVELIAManager.GetInstance().LogPatchStart();
                }
                if (GUILayout.Button("Patch Success")) {
                    ELVELIAManager.GetInstance().LogPatchSuccess();
                }
                if (GUILayout.Button("Patch Fail")) {
                    ELVELIAManager.GetInstance().LogPatchFail();
                }

                if (GUILayout.Button("Connection Start")) {
                    ELVELIAManager.GetInstance().LogConnectStart();
                }
                if (GUILayout.Button("Connection Success")) {
                    ELVELIAManager.GetInstance().LogConnectSuccess();
                }
                if (GUILayout.Button("Connection Fail")) {
                    ELVELIAManager.GetInstance().LogConnectFail();
                }

                if (GUILayout.Button("Server Start")) {
                    ELVELIAManager.GetInstance().LogChooseSvrStart();
                }
                if (GUILayout.Button("Server Success")) {
                    ELVELIAManager.GetInstance().LogChooseSvrSuccess();
                }
                if (GUILayout.Button("Server Fail")) {
                    ELVELIAManager.GetInstance().LogChooseSvrFail();
                }

                if (GUILayout.Button("Chracter Start")) {
                    ELVELIAManager.GetInstance().LogChooseCharStart();
                }
                if (GUILayout.Button("Character Success")) {
                    ELVELIAManager.GetInstance().LogChooseCharSuccess();
                }
                if (GUILayout.Button("Character Fail")) {
                    ELVELIAManager.GetInstance().LogChooseCharFail();
                }

                if (GUILayout.Button("Enter Start")) {
                    ELVELIAManager.GetInstance().LogEnterStart();
                }
                if (GUILayout.Button("Enter Success")) {
                    ELVELIAManager.GetInstance().LogEnterSuccess();
                }
                if (GUILayout.Button("Enter Fail")) {
                    ELVELIAManager.GetInstance().LogEnterFail();
                }
            }

			// GameLog

			// Purchase Log
			{
				if (GUILayout.Button("Put Purchase Log")) {
					// Every argument is a fixed literal, so each click logs an identical purchase
					// entry. The refund button below works the same way.
					ELVELIAManager.GetInstance().PutPurchaseLog("111", "m_fixed_charge_gold", 4.99, "USD");
				}

				if (GUILayout.Button("Put Refund Log")) {
					ELVELIAManager.GetInstance().PutRefundLog("111", "111", 9.99, "USD");
				}
			}
			// PurchaseLog

			// Banner Log
			{
				if (GUILayout.Button("Show Top Banner Ads")) {
					ELVELIAManager.GetInstance().LoadTopBannerAds();
				}

				if (GUILayout.Button("Show Bottom Banner Ads")) {
					ELVELIAManager.GetInstance().LoadBottomBannerAds();
				}

				if (GUILayout.Button("Show Mid Banner Ads")) {
					ELVELIAManager.GetInstance().LoadMidBannerAds();
				}

				if (GUILayout.Button("Show Interstitial Ads")) {
					ELVELIAManager.GetInstance().LoadInterstitialAds();
				}

				if (GUILayout.Button("Show Reward Ads")) {
					ELVELIAManager.GetInstance().LoadRewardAds(OnRewardAdsCallback);
				}
			}
			// Banner Log
		}
	}

	/// <summary>
	/// A false result ends the purchase chain here with no message. A true result requests the
	/// owned-product list, which arrives in OnGetListOwnProductsDelegate.
	/// </summary>
	void OnLoadOwnedPurchaseDelegate(bool result) {
		if(result) {
			ELVELIAManager.GetInstance().GetListOwnedProducts(OnGetListOwnProductsDelegate);
		}
	}

	void OnGetListOwnProductsDelegate(JSONObject jsonObject) {
		// A null list takes the error branch below, which leaves m_listOwnedProduct unchanged and
		// requests no listing details.
		ArrayList list = jsonObject.GetField("purchase_list").list;
		
		if(list != null) {
			string sku = string.Empty;
			for(int i = 0; i < list.Count; i++) {
				// Replace removes every double-quote character from the element's text, so an
				// element printed as "abc" with its quotes is stored as abc.
				sku = list[i].ToString().Replace("\"", string.Empty);
				// Duplicates are skipped, so repeated responses only append new SKUs and keep the
				// earlier ones first.
				if(!m_listOwnedProduct.Contains(sku)) {
					m_listOwnedProduct.Add(sku);
				}
			}
			// This runs even when the response list was empty. In that case
			// GetPurchaseListingDetails does nothing, because m_listOwnedProduct is still empty.
			GetPurchaseListingDetails();
		}
		else {
			Debug.LogError("purchase_list Error");
		}
	}
	
	void GetPurchaseListingDetails() {
		// Only the first SKU is requested. The next one is requested after
		// OnConsumePurchaseDelegate removes the first.
		if(m_listOwnedProduct.Count > 0) {
			ELVELIAManager.GetInstance().GetPurchaseListingDetails(m_listOwnedProduct[0], onPurchaseListingDetailsDelegate);
		}
	}

	void onPurchaseListingDetailsDelegate(string iapsku, string receipt) {
		JSONObject jsonObject = new JSONObject(receipt);
	}

	void ConsumePurchaseProduct() {
		// Passes the literal SKU "iapSKU". The result, together with that SKU, arrives in
		// OnConsumePurchaseDelegate.
		ELVELIAManager.GetInstance().ConsumePurchaseProduct("iapSKU", OnConsumePurchaseDelegate);
	}

	void OnConsumePurchaseDelegate(string iapsku, bool result) {
		
		if(result) {
			// Remove does nothing when the SKU is absent. Otherwise the rest of the list shifts
			// down: for example [a, b] becomes [b], and details are then requested for b.
			m_listOwnedProduct.Remove(iapsku);
			GetPurchaseListingDetails();
		}
	}

    void OnProductFailed(iELVELIABillingErrorCode res) {
        switch (res) {
            case iELVELIABillingErrorCode.BILLING_RESPONSE_RESULT_USER_CANCELED:
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// The handler is added in OnEnable and removed in OnDisable so a disabled or destroyed
    /// component never gets sign-in or sign-out events.
    /// </summary>
    private void OnEnable() {
        // One handler serves both events. OnSignCallback tells the states apart only by whether
        // ELVELIAUserID is empty.
        ELVELIAManager.GetInstance().AddSignInEvent(OnSignCallback);
        ELVELIAManager.GetInstance().AddSignOutEvent(OnSignCallback);
    }

    private void OnDisable() {
        // Removal finds the handlers added in OnEnable because delegates built from the same
        // instance method on the same object compare equal.
        ELVELIAManager.GetInstance().RemoveSignInEvent(OnSignCallback);
        ELVELIAManager.GetInstance().RemoveSignOutEvent(OnSignCallback);
    }

    /// <summary>
    /// An empty ELVELIAUserID still stores the user, so the GoogleID buttons can appear even when the
    /// ELVELIA account is not signed in.
    /// </summary>
    private void OnSignCallback(ELVELIAUser enpuser) {
        m_cElveliaUser = enpuser;
        if (string.IsNullOrEmpty(enpuser.ELVELIAUserID)) {
            // Sign-out events arrive here too, so the message reports only whether the user passed
            // in has an ELVELIAUserID, not which event fired.
            m_strEnpuserMessage = "ElveliaUser Not Signed In";
        }
        else {
            m_strEnpuserMessage = "ElveliaUser Signed In";
        }
        Debug.Log(m_strEnpuserMessage);
    }

    private void OnExitCallback(iELVELIAResultCode result) {
        // The app quits only when the exit dialog reports ExitOK; any other result leaves
        // it running.
        if(result == iELVELIAResultCode.ExitOK) {
            // Application.Quit has no effect in the Unity editor, so this branch ends only a built
            // player.
            Application.Quit();
        }
    }

    private void OnRewardAdsCallback(JSONObject jsonObject) {
    }
}
