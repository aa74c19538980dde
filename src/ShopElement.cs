/*
 * Shows one shop product and buys it on click: Awake wires the button to Shop_Item, and SetUI
 * fills the labels from a DB_Shop row and optional store JSON.
 */
using UnityEngine;

public class ShopElement : MonoBehaviour
{
    private UILabel item_Context_Label;
    private UILabel item_Price_Label;
    private UILabel item_Bonus_Label;

    private db.DB_Shop dbShopElement;

    private UIButton buy_Button;

    private void Awake()
    {
        item_Context_Label = Utility.GetComponent<UILabel>(transform, "Title");
        item_Price_Label = Utility.GetComponent<UILabel>(transform, "button/BtnLabel");
        item_Bonus_Label = Utility.GetComponent<UILabel>(transform, "Bouns");

        buy_Button = Utility.GetComponent<UIButton>(transform, "button");
        UIEventDelegateUtils.SetOnClick(buy_Button, Shop_Item);
    }

    public void SetUI(db.DB_Shop dbShopElement, MellaNix.JSONObject json)
    {
        this.dbShopElement = dbShopElement;

		// The title shows hint plus bonus; for example, hint 10 and bonus 5 give 15.
		item_Context_Label.text = TableText.Get.GetUIText (dbShopElement.textid, "{Number}", (dbShopElement.hint + dbShopElement.bonus).ToString());
		item_Bonus_Label.text = TableText.Get.GetUIText ("ShopBouns", "{Number}" ,dbShopElement.bonus.ToString());

		//광고제거
		if (dbShopElement.textid.Equals("Shop_NoAD_Item") && GameManager.Get.playerInfo.adRemove) {
			buy_Button.isEnabled = false;
		}

        // Without store data the price label is left empty.
        if (json != null)
        {
            item_Price_Label.text = json.GetField("price").str;
        }
        else
        {
            item_Price_Label.text = string.Empty;
        }
    }

    private void Shop_Item()
    {
        // SetUI must run first, because dbShopElement is set only there.
        StoreManager.Get.BuyHint(dbShopElement.google_IAP);
    }
}
