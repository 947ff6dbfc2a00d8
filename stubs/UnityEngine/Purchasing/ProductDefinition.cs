// Stand-in for Unity IAP's ProductDefinition.
namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		internal ProductDefinition(string id)
		{
			this.id = id;
			storeSpecificId = id;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
	}
}
