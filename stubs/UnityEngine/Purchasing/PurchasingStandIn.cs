// Test hook of the Unity IAP stand-in (not in Unity IAP): only a test may let the next purchase through.
namespace UnityEngine.Purchasing
{
	internal static class PurchasingStandIn
	{
		internal static bool payNextPurchase;
	}
}
