// The Unity IAP stand-in's store: every purchase is declined unless PurchasingStandIn.payNextPurchase was set.
namespace UnityEngine.Purchasing
{
	internal class StandInStoreController : IStoreController
	{
		IStoreListener listener;

		internal StandInStoreController(IStoreListener listener, ProductCollection products)
		{
			this.listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; private set; }

		public void InitiatePurchase(Product product)
		{
			// A listener destroyed with an earlier scene hands over to the live one of its type.
			if (listener is Object dead && dead == null && Object.FindObjectOfType(listener.GetType()) is IStoreListener live)
				listener = live;
			if (PurchasingStandIn.payNextPurchase)
			{
				PurchasingStandIn.payNextPurchase = false;
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
			else
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}
	}
}
