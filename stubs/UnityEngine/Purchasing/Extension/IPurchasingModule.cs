// Stand-in for Unity IAP's IPurchasingModule.
namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}
}
