/*
 * Shop popup that pairs table shop rows with store listing data. When exactly one argument is
 * given, OnShow parses args[0] as JSON and keeps it in json. SetShopElement matches each row's
 * google_IAP against the iapsku of every entry in the listing's result array and hands matches to
 * that row's ShopElement. A ReShowUI event reruns the matching with the stored JSON.
 */
using System;
using System.Collections;
using UnityEngine;
using MellaNix;

public class UIShop : UIPopup, IEventListener
{

	#region Component

	UILabel titleLabel;
	UILabel restoreLabel;

	ShopElement[] shopElements;

	Transform transformContainer;

	JSONObject json;

	#endregion

	#region Unity Method

	protected override void OnAwake() {
		int shopCount = TableShop.Get.GetSize();

		shopElements = new ShopElement[shopCount];

		transformContainer = Utility.GetComponent<Transform>(transform, "Container");

		titleLabel = Utility.GetComponent<UILabel>(transformContainer, "Message");

		for (int i = 0; i < shopCount; i++) {
			// Elements are named from 1: i = 0 finds shop_01 and i = 1 finds shop_02.
			shopElements[i] = Utility.GetComponent<ShopElement>(transformContainer, string.Format("shop_0{0}", (i + 1)));
		}

		restoreLabel = Utility.GetComponent<UILabel>(transformContainer, "Restore/BtnLabel");

		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformContainer, "Restore"), Restore);


		UIEventDelegateUtils.SetOnClick(Utility.GetComponent<UIButton>(transformContainer, "Close"), Close);
	}

	protected override void OnShow() {
		if (args != null && args.Length == 1) {

			// A show with no args or more than one leaves json at the listing parsed earlier.
			json = new JSONObject(args[0] as string);
		}

		SoundManager.Get.PlaySFX("Drop");

		Utility.UITweenPosition(transformContainer);
		Utility.UITweenScale(transformContainer);

		titleLabel.text = TableText.Get.GetUIText("Shop");

		SetShopElement();
	}

	#endregion

	#region Private Method

	void SetShopElement() {
		ArrayList arrayList = json.GetField("result").list;

		for (int i = 0; i < shopElements.Length; i++) {

			// Shop rows are read by 1-based id, one per element.
			db.DB_Shop shopData = TableShop.Get.GetItem(i + 1);
		
			for (int j = 0; j < arrayList.Count; j++) {

				JSONObject jsonObject = new JSONObject(arrayList[j].ToString());

				// Every matching entry calls SetUI, so with duplicate SKUs the last match wins; a
				// row with no match keeps its previous UI.
				if (jsonObject.GetField("iapsku").str.Equals(shopData.google_IAP)) {
					shopElements[i].SetUI(shopData, jsonObject);
				}

			}
		}

		restoreLabel.text = TableText.Get.GetUIText("Restore");
	}

	void Restore() {
		StoreManager.Get.OnLoadOwnedPurchaseFromGoogle();
	}
	#endregion

	#region Event Method

	void OnEnable() {
		EventManager.Get.AddEventListener(this);
	}

	void OnDisable() {
		EventManager.Get.RemoveEventListener(this);
	}

	public void OnHandleEvent(GameEventType gameEventType, params object[] args) {
		switch(gameEventType) {
			case GameEventType.ReShowUI:
				SetShopElement();
				break;
		}
	}

	#endregion
}
