/*
 * Store popup that acts as the IAP listener for its buttons. Start hands itself to every button
 * and asks IAPHelper for the item list. When the answer comes, at once or after initialization,
 * only buttons whose SKU has data and a known price are enabled. Purchase callbacks hide the
 * loading panel, and a successful purchase also closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorePopup : MonoBehaviour, IIAPHelperListener {
	public List<IapPurchaseButton> iapPurchaseButtonList;

	// Use this for initialization
	void Start () {
		foreach (IapPurchaseButton iapButton in iapPurchaseButtonList) {
			iapButton.iApHelperListener = this;
		}
		IAPHelper.Instance.InitializeItemList (this);
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void OnCloseButtonClicked ()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);
		SceneSingleton<PopupManager>.Instance.ClosedPopup (gameObject);
		DestroyObject (gameObject);
	}
	
	/// <summary>
	/// Missing data and an empty price both disable the button.
	/// </summary>
	private void UpdateIapButtonStatus() {
		foreach (IapPurchaseButton iapButton in iapPurchaseButtonList) {
			IapData iap = Singleton<GameDataManager>.Instance.GetIapData(iapButton.sku);
			if( iap == null ) {
				iapButton.SetEnable(false);
			}
			else if( string.IsNullOrEmpty( iap.price ) ) {
				iapButton.SetEnable(false);
			}
			else {
				Debug.Log ("UpdateIapButtonStatus :: SKU: " + iap.Sku + " Price: " + iap.price);
				iapButton.SetEnable(true);
			}
		}
	}
	
	
	public void RequestComplete( List<IapData> _itemList ) {
		UpdateIapButtonStatus();
	}
	public void RequestFailed() {
		SceneSingleton<LoadingUIPannel>.Instance.Hide();
		UpdateIapButtonStatus();
	}
	
	public void PurchaseComplete(string _sku) {
		SceneSingleton<LoadingUIPannel>.Instance.Hide();
		OnCloseButtonClicked();
	}
	public void PurchaseFailed(string _sku) {
		SceneSingleton<LoadingUIPannel>.Instance.Hide();
		Debug.Log ("Fail to buy iap item");
	}

}
