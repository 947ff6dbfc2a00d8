/*
 * Wraps Unity IAP in one persistent instance. It registers products from GameDataManager's IAP
 * list, receives the store callbacks and forwards results to IIAPHelperListener objects. Purchase
 * shows the loading panel and records the listener by SKU. ProcessPurchase or OnPurchaseFailed
 * later calls that listener and hides the panel, and on success the reward is granted. Listeners
 * asking for the item list before initialization are queued and answered in OnInitialized, which
 * also copies each product's localized price into its IapData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>
/// IAP helper. <br/>
/// 참조 주소는 여기 - http://docs.unity3d.com/450/Documentation/Manual/UnityIAPAddingPurchasing.html
/// </summary>
public class IAPHelper : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Static so a later instance still sees an existing initialization and skips
	/// InitializePurchasing in Awake.
	/// </summary>
	private static IStoreController m_StoreController = null;
	private static IExtensionProvider m_StoreExtensionProvider;
	
	private bool mIAPLoaded = false;
	private static IAPHelper _instance;
	/// <summary>
	/// Listeners from InitializeItemList that arrived before OnInitialized; they are drained there
	/// in arrival order.
	/// </summary>
	private Queue<IIAPHelperListener> waitingListenerQueue = new Queue<IIAPHelperListener>();
	/// <summary>
	/// Holds one listener per SKU. A new Purchase of the same SKU replaces the earlier entry, and
	/// entries stay after completion.
	/// </summary>
	public Dictionary<string, IIAPHelperListener> purchaseListenerDict = new Dictionary<string, IIAPHelperListener>();
	public bool iapLoaded
	{
		set{ mIAPLoaded = value; }
		get{ return mIAPLoaded; }
	}
	
	/// <summary>
	/// Finds an existing IAPHelper in the scene; if none exists, it creates one on a new GameObject
	/// kept across scene loads.
	/// </summary>
	public static IAPHelper Instance
	{
		get
		{
			if( _instance == null ) {
				_instance = FindObjectOfType( typeof( IAPHelper ) ) as IAPHelper;
				if( _instance == null ) {
					Debug.LogWarning( "CANNOT FIND IAPHELPER" );
					var obj = new GameObject("IAPHelper" );
					_instance = obj.AddComponent<IAPHelper>();
					DontDestroyOnLoad( obj );
				} 
			} 

			return _instance;                                                  
		}
	}
	
	void Awake()
	{
		IAPHelper[] iaphelpers = FindObjectsOfType<IAPHelper>();
		Debug.Log(iaphelpers.Length);
		// More than one instance means another one already exists, so this component removes
		// itself before initialization and the other one stays in charge.
		if( iaphelpers.Length > 1 )
		{
			DestroyImmediate(this);
			Debug.Log( "IAPHelper Self Destroyed" );
			return;
		}

		Debug.Log( "IAPHelper DontDestroyOnLoad" );
		DontDestroyOnLoad(gameObject);
		if( m_StoreController == null ) {
			// 1회 인앱 초기 설정.
			InitializePurchasing();	
		}
	}
	
	void OnDestroy ()
	{
	}

	public bool IsInitialized ()
	{
		Debug.Log("IsInitialized()");
		Debug.Log(string.Format("controller : {0}, extensions : {1}", m_StoreController, m_StoreExtensionProvider));
	    // Only say we are initialized if both the Purchasing references are set.
		return (m_StoreController != null && m_StoreExtensionProvider != null);
	}
	
	public void InitializePurchasing() 
	{
		// purchasing system has already initialized.
		if (IsInitialized ())
			return;
	
		// ProductType 0 registers as non-consumable and 1 as consumable; rows with any other value
		// are not registered with the store.
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		
		List<IapData> iapList = Singleton<GameDataManager>.Instance.GetAllIapDataList();
		foreach (IapData iap in iapList) 
		{
			if( iap.ProductType == 0 ) {
				builder.AddProduct(iap.Sku, ProductType.NonConsumable);
			} else if( iap.ProductType == 1 ) {
				builder.AddProduct(iap.Sku, ProductType.Consumable);
			}
		}
	
		UnityPurchasing.Initialize (this, builder);
		
	}
	
	/// <summary>
	/// A synchronous failure calls PurchaseFailed at once: not initialized, an unknown product or
	/// one not available. Otherwise the outcome arrives later through ProcessPurchase or
	/// OnPurchaseFailed. The loading panel shown here is hidden by those callbacks or by the
	/// listener.
	/// </summary>
	public void Purchase(string _skuKey, IIAPHelperListener _listener) {
		SceneSingleton<LoadingUIPannel>.Instance.Show();
		purchaseListenerDict[_skuKey] = _listener;

		AdsManager.Instance.isOutOfFocusForAds = true;

		if( !BuyProductID( _skuKey ) ) {
			_listener.PurchaseFailed(_skuKey);
		}
	}

	private bool BuyProductID (string productId)
	{
		if (IsInitialized ()) {
			Product product = m_StoreController.products.WithID (productId);
	
			if (product != null && product.availableToPurchase) {
				Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase (product);
				return true;
			} else {
				Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				return false;
			}
		} 
	
		// Otherwise ...
		else {
			Debug.Log ("BuyProductID FAIL. Not initialized.");
			return false;
		}
	}

	/// <summary>
	/// Answers at once with the full IAP list when initialized; before that the listener waits in
	/// the queue until OnInitialized.
	/// </summary>
	public void InitializeItemList( IIAPHelperListener listener ) {
		if (IsInitialized ()) {
			List<IapData> iapData = Singleton<GameDataManager>.Instance.GetAllIapDataList();
			listener.RequestComplete( iapData );
		} else {
			waitingListenerQueue.Enqueue( listener );
		}
	}
	/// <summary>
	/// Store callback for a completed purchase: it notifies the listener registered for the product
	/// id, grants the reward and hides the loading panel. Returning Complete tells Unity IAP the
	/// purchase is finished.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
	{
		AdsManager.Instance.isOutOfFocusForAds = true;
		string purchaseId = args.purchasedProduct.definition.id;
		if( purchaseListenerDict.ContainsKey( purchaseId ) ) {
			IIAPHelperListener listener = purchaseListenerDict[ purchaseId ];
			listener.PurchaseComplete( purchaseId );
		}
		
		Debug.Log ("IAPHelper::ProcessPurchase: " + purchaseId);
		ProcessPurchasedIapReward(purchaseId);
		SceneSingleton<LoadingUIPannel>.Instance.Hide();
		
		AdsManager.Instance.isOutOfFocusForAds = true;

		return PurchaseProcessingResult.Complete;
	}
	 
	public void RestorePurchase ()
	{
		SceneSingleton<LoadingUIPannel>.Instance.Show();
		// Goes through the Apple store extension. OnTransactionsRestored hides the loading panel
		// whatever the result.
		m_StoreExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(OnTransactionsRestored);
	}
	
	void OnTransactionsRestored (bool success)
	{
		SceneSingleton<LoadingUIPannel>.Instance.Hide();
	    Debug.Log("IAppleExtensions->RestoreTransactions Callback ::" + success);
	}
	
	// IAP 초기 설정이 -성공- 했을 경우 Call 되는 함수.
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		
		Debug.Log( "OnInitialized: PASS" );
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		
		Debug.Log(string.Format("controller : {0}, extensions : {1}", m_StoreController, m_StoreExtensionProvider));
		
		ProductCollection all = m_StoreController.products;
		foreach (Product product in all.all) {
			// Prices are matched by storeSpecificId and stored as the localized string. StorePopup
			// enables only buttons whose price was filled here.
			IapData iap = Singleton<GameDataManager>.Instance.GetIapData(product.definition.storeSpecificId);
			if( iap != null ) {
				iap.price = product.metadata.localizedPriceString;
			}
		}
		
		List<IapData> iapData = Singleton<GameDataManager>.Instance.GetAllIapDataList();
		while( waitingListenerQueue.Count > 0 ) {
			IIAPHelperListener listener = waitingListenerQueue.Dequeue();
			listener.RequestComplete( iapData );
		}
	}
	// IAP 초기 설정이 -실패- 했을 경우 Call 되는 함수.
	public void OnInitializeFailed (InitializationFailureReason error)
	{
		Debug.Log( "OnInitializeFailed InitializationFailureReason : " + error );
	}
	
	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log( string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		string purchaseId = product.definition.id;
		if( purchaseListenerDict.ContainsKey( purchaseId ) ) {
			IIAPHelperListener listener = purchaseListenerDict[ purchaseId ];
			listener.PurchaseFailed( purchaseId );
		}
		
		SceneSingleton<LoadingUIPannel>.Instance.Hide();
	}
	
	/// <summary>
	/// Grants a reward based on the IapData fields. ProductType 0 with Reward -1 marks the user as
	/// ad-free and hides the banner. Any other Reward is cast to EItemType and granted Value units,
	/// so Reward 2 with Value 5 calls PurchaseItem((EItemType)2, 5). A consumable with Reward -1
	/// grants nothing.
	/// </summary>
	private void ProcessPurchasedIapReward( string sku )
	{
		IapData iapData = Singleton<GameDataManager>.Instance.GetIapData( sku );
		if( iapData == null ) {
			return;
		}
		
		// 광고 제거
		if( iapData.ProductType == 0 && iapData.Reward == -1 ) 
		{
			Debug.Log( "ProcessPurchasedIapReward " + sku );
			SceneSingleton<GameManager>.Instance.SetNoAdPurchasedUser();
			SceneSingleton<AdsBannerManager>.Instance.Hide();
			SceneSingleton<AdsBannerManager>.Instance.UpdateBottomBannerLayout();
		}
		// 아이템 구매 ( 유닛 및 치료제 )
		else if( iapData.Reward != -1 ) {
			SceneSingleton<ItemManager>.Instance.PurchaseItem ( (EItemType)iapData.Reward, iapData.Value );
			SceneSingleton<EventTrackingManager>.Instance.EventBuyItem( iapData.Sku );
		}
		
	}
}
