// Stand-in for Unity IAP's IStoreExtension.
namespace UnityEngine.Purchasing.Extension
{
	public interface IStoreExtension
	{
	}
}
