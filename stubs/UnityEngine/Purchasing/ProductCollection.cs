// Stand-in for Unity IAP's ProductCollection.
using System;

namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		internal ProductCollection(Product[] products)
		{
			all = products;
		}

		public Product[] all { get; private set; }

		public Product WithID(string id)
		{
			return Array.Find(all, p => p.definition.id == id);
		}
	}
}
