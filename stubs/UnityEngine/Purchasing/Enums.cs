// Stand-in for Unity IAP's enums (only the members this project names, plus the failure reasons the stand-in gives).
namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public enum PurchaseProcessingResult { Complete }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason { PaymentDeclined, UserCancelled, Unknown }
}
