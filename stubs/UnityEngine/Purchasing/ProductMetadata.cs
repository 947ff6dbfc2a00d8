// Stand-in for Unity IAP's ProductMetadata.
namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		internal ProductMetadata(string localizedPriceString)
		{
			this.localizedPriceString = localizedPriceString;
		}

		public string localizedPriceString { get; private set; }
	}
}
