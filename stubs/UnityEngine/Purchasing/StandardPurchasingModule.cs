// Stand-in for Unity IAP's StandardPurchasingModule (no store behind it).
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule : IPurchasingModule
	{
		StandardPurchasingModule() { }

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}
}
