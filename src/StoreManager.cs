/*
 * Drives the purchase flow through ELVELIAManager as one lazily created instance whose first Get
 * also initializes purchasing. Restoring owned purchases loads them, copies the SKU list into
 * m_listOwnedProduct and handles the first entry. A consumable is consumed, which removes it,
 * shows the reward popup and handles the next entry, while the no-ad item sets the player flag
 * instead. New purchases from BuyHint finish through the same handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MellaNix;

public class StoreManager
{
    private static StoreManager _instance;
    private List<string> m_listOwnedProduct = new List<string>();

    public static StoreManager Get
    {
        get { 
            if (_instance == null)
            {
                _instance = new StoreManager();
                ELVELIAManager.GetInstance().InitializePurchase();
            }
            return _instance; 
        }
    }

    public void OnLoadOwnedPurchaseFromGoogle()
    {
        ELVELIAManager.GetInstance().LoadOwnedPurchaseFromGoogle(OnLoadOwnedPurchaseDelegate);
    }

    void OnLoadOwnedPurchaseDelegate(bool result)
    {
        if (result)
        {
            ELVELIAManager.GetInstance().GetListOwnedProducts(OnGetListOwnProductsDelegate);
        }
    }

    void OnGetListOwnProductsDelegate(JSONObject jsonObject)
    {
        ArrayList arrList = jsonObject.GetField("purchase_list").list;
        if (arrList != null)
        {
            string iapSKU = string.Empty;
            for (int i = 0; i < arrList.Count; i++)
            {
                // Quotes are removed from each element's text to get the bare SKU, and SKUs
                // already in the list are not added twice.
                iapSKU = arrList[i].ToString().Replace("\"", string.Empty);
                if (!m_listOwnedProduct.Contains(iapSKU))
                {
                    m_listOwnedProduct.Add(iapSKU);
                }
            }
            GetPurchaseListingDetails();
        }
        else
        {
            Debug.LogError("purchase_list Error");
        }
    }

    private void onPurchaseListingDetailsDelegate(string iapsku, string receipt)
    {
        db.DB_Shop shopData = TableShop.Get.GetItem(iapsku);

        // The no-ad item is kept rather than consumed: it is saved on the player, the banner is
        // removed and the UI is told to redraw.
        if (shopData.textid.Equals("Shop_NoAD_Item"))
        {
            GameManager.Get.playerInfo.adRemove = true;
            GameManager.Get.SavePlayerInfo();
            AdMobManager.Get.DestroyBannerAD();
            EventManager.Get.SendGameEvent(GameEventType.ReShowUI);
        }
        else
        {
            ELVELIAManager.GetInstance().ConsumePurchaseProduct(iapsku, OnConsumePurchaseDelegate);
        }
    }

    void OnConsumePurchaseDelegate(string iapsku, bool result)
    {
        if (result)
        {//권한 소비 완료
            // Removing the consumed SKU before calling GetPurchaseListingDetails moves the loop on
            // to the next owned product. The popup shows hint plus bonus, so hint 5 and bonus 2
            // give 7, or 0 when the SKU has no shop row.
            m_listOwnedProduct.Remove(iapsku);
            GetPurchaseListingDetails();
            
            int hint = 0;
            db.DB_Shop shopData = TableShop.Get.GetItem(iapsku);
            if (shopData != null)
            {
                hint = shopData.hint + shopData.bonus;
            }
            UIPopupManager.Get.Show("UI_GetItem", UIGetItemType.BuyShop, hint);
        }
    }

    private void GetPurchaseListingDetails()
    {
        if (m_listOwnedProduct.Count > 0)
        {
            MellaNix.ELVELIAManager.GetInstance().GetPurchaseListingDetails(m_listOwnedProduct[0], onPurchaseListingDetailsDelegate);
        }
    }

    public void BuyHint(string iapSKU)
    {
        ELVELIAManager.GetInstance().PurchaseProduct(iapSKU, onPurchaseListingDetailsDelegate, OnProductFailed);
    }
    
    void OnProductFailed(MellaNix.Native.iELVELIABillingErrorCode res)
    {
        // Only a user cancel shows a message; other error codes end without feedback.
        if (res == MellaNix.Native.iELVELIABillingErrorCode.BILLING_RESPONSE_RESULT_USER_CANCELED)
        {
            MessageBox.Show(TableText.Get.GetUIText("Purchase_User_Cancel"));
        }
    }

    private void OnProductListingDetailsDelegate(string details)
    {
        UIPopupManager.Get.Show("UI_Shop", details);
    }

    public void GetProductListingDetails(string[] skulist)
    {
        MellaNix.ELVELIAManager.GetInstance().GetProductListingDetails(skulist, OnProductListingDetailsDelegate);
    }
}
