/*
 * Store button bound to one SKU. It shows the amount and price from GameDataManager's IapData and
 * starts a purchase through IAPHelper with the listener its popup assigned. It can be enabled or
 * disabled by turning its BoxCollider on or off.
 */
using UnityEngine;

public class IapPurchaseButton : MonoBehaviour {
	public string sku;

	public UILabel countLabel;
	public UILabel priceLabel;
	private Collider collider;
	public IIAPHelperListener iApHelperListener;

	void Awake(){
		collider = gameObject.GetComponent<BoxCollider> ();
	}

	// Use this for initialization
	void Start () {
		InitControl();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void InitControl() {
		IapData iapData = Singleton<GameDataManager>.Instance.GetIapData( sku );

		// Price may still be empty if the store hasn't reported prices yet; this label is set only
		// once, at Start.
		if( iapData != null ) {
			if( countLabel != null ) {
				countLabel.text = string.Format("x{0}", iapData.Value);
			}
			if( priceLabel != null ) {
				priceLabel.text = iapData.Price;
			}
		} else {
			if( countLabel != null ) {
				countLabel.text = string.Format("SOLD OUT");
			}
			if( priceLabel != null ) {
				priceLabel.text = "ERROR";
			}
		}
	}
	
	public void OnPurchaseButtonClicked()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);
		Debug.Log ("Purchase Iap Item : " + sku);
		IAPHelper.Instance.Purchase (sku, iApHelperListener);
	}

	/// <summary>
	/// NGUI takes clicks through the collider, so disabling it blocks taps while the widgets stay
	/// visible.
	/// </summary>
	public void SetEnable(bool enable) {
		if (enable) {
			if (collider) {
				collider.enabled = true;
			}
		}
		else {
			if (collider) {
				collider.enabled = false;
			}
		}
	}
}
