// Stand-in for Unity IAP's Product: every product is offered at a fixed price string.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata("$0.99");
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get { return true; } }
	}
}
