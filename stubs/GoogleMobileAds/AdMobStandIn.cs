// Test hook of the Google Mobile Ads stand-in (not in the real plugin): make loads fail; raise events.
using System;

namespace GoogleMobileAds.Api
{
	internal static class AdMobStandIn
	{
		internal static bool failLoads;

		// Handlers of destroyed components (from an earlier scene) are dropped instead of called.
		internal static void Raise<T>(ref EventHandler<T> handler, object sender, T args)
		{
			if (handler == null)
				return;
			foreach (EventHandler<T> d in handler.GetInvocationList())
			{
				if (d.Target is UnityEngine.Object o && o == null)
					handler = (EventHandler<T>)Delegate.Remove(handler, d);
				else
					d(sender, args);
			}
		}

		// A load succeeds unless failLoads is set: raises the one event that says so.
		internal static void Load(object sender, ref EventHandler<EventArgs> onLoaded, ref EventHandler<AdFailedToLoadEventArgs> onFailed)
		{
			if (failLoads)
				Raise(ref onFailed, sender, new AdFailedToLoadEventArgs { Message = "No fill" });
			else
				Raise(ref onLoaded, sender, EventArgs.Empty);
		}
	}
}
