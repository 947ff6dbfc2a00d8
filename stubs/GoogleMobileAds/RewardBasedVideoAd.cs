// Stand-in for Google Mobile Ads' RewardBasedVideoAd: loads succeed; Show plays the video to the end and rewards.
using System;

namespace GoogleMobileAds.Api
{
	public class RewardBasedVideoAd
	{
		bool loaded;

		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public string adUnitId { get; private set; }

		RewardBasedVideoAd() { }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			this.adUnitId = adUnitId;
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
			AdMobStandIn.Raise(ref OnAdStarted, this, EventArgs.Empty);
			// The reward is fixed here at type "reward" and amount 1; the real ad reports the type
			// and amount set for the ad unit.
			AdMobStandIn.Raise(ref OnAdRewarded, this, new Reward { Type = "reward", Amount = 1 });
			AdMobStandIn.Raise(ref OnAdClosed, this, EventArgs.Empty);
		}
	}
}
