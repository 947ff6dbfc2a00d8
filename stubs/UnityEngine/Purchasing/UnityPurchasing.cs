// Stand-in for Unity IAP's UnityPurchasing: initialisation succeeds at once with the builder's products.
using System.Linq;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			ProductCollection products = new ProductCollection(builder.products.Select(d => new Product(d)).ToArray());
			listener.OnInitialized(new StandInStoreController(listener, products), new StandInExtensionProvider());
		}
	}
}
