// Stand-in for Google Mobile Ads' InterstitialAd: loads succeed; Show opens and closes the ad at once.
using System;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		/// <summary>
		/// Never raised here; the real ad raises it when a tap leaves the app.
		/// </summary>
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public string adUnitId { get; private set; }

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			loaded = !AdMobStandIn.failLoads;
			AdMobStandIn.Load(this, ref OnAdLoaded, ref OnAdFailedToLoad);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			AdMobStandIn.Raise(ref OnAdOpening, this, EventArgs.Empty);
			AdMobStandIn.Raise(ref OnAdClosed, this, EventArgs.Empty);
		}
	}
}
