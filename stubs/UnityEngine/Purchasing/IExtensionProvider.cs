// Stand-in for Unity IAP's IExtensionProvider.
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}
}
