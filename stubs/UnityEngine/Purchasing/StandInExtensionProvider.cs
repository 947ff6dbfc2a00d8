// The Unity IAP stand-in's extensions: Apple's restore finds nothing to restore.
using System;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	internal class StandInExtensionProvider : IExtensionProvider, IAppleExtensions
	{
		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T extension ? extension : default(T);
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			callback(true);
		}
	}
}
