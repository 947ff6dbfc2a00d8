#define USE_AD

using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdsAdMob : MonoBehaviour, IAdsPlatform
{
	private string appId = "YOUR_ADMOB_APP_ID";
	
	private AdsManager manager;
	private RewardBasedVideoAd rewardBasedVideoAd = null;
	private string lastLoadedRewardVideoZoneId = null;
	private Dictionary<string, InterstitialAd> interstitialAdDict = null;
	
	public string Name { get { return "admob"; } }
	public AdsManager AdsManager{ set { this.manager = value; } }
	
	
	AdZoneIdType[] GetZoneIdTypes()
	{
		if (!this.manager.zoneIdDictByAdsPlatform.ContainsKey(Name))
		{
			Debug.LogWarning("adcolony zoneid not exist!!");
			return null;
		}
		
		Dictionary<string, AdZoneIdType> zoneAdsDict = this.manager.zoneIdDictByAdsPlatform[Name];
		AdZoneIdType[] zoneAdsTypes = new AdZoneIdType[zoneAdsDict.Count];
		int i = 0;
		foreach (var item in zoneAdsDict.Values)
		{
			zoneAdsTypes[i] = item;
			i ++;
		}
		return zoneAdsTypes;
	}
	
	
	
	
	
	
	void Awake()
	{
		// AdsManager must be on the same GameObject. The setter has to run first, because
		// AdsPlatformInitialized and GetZoneIdTypes both dereference manager.
		this.AdsManager = this.GetComponent<AdsManager>();
		this.manager.AdsPlatformInitialized(this);
		
		MobileAds.Initialize(appId);
		AdZoneIdType[] zoneAdsTypes = this.GetZoneIdTypes();
		
		rewardBasedVideoAd = RewardBasedVideoAd.Instance;
		// This dictionary must exist before the zone loop and before any Load, IsReady or Show
		// call, since all of them look ids up in it.
		interstitialAdDict = new Dictionary<string, InterstitialAd>();
		// AddEvent
		rewardBasedVideoAd.OnAdLoaded += this.HandleOnAdLoaded;
		rewardBasedVideoAd.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
		rewardBasedVideoAd.OnAdOpening += this.HandleOnAdOpening;
		rewardBasedVideoAd.OnAdStarted += this.HandleOnAdStarted;
		rewardBasedVideoAd.OnAdRewarded += this.HandleOnAdRewarded;
		rewardBasedVideoAd.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;
		rewardBasedVideoAd.OnAdClosed += this.HandleOnAdClosed;
		
		// A null result means no zones are registered under "admob", and then nothing is loaded.
		// An interstitial zone id listed twice makes Add throw.
		for(int i=0; zoneAdsTypes != null && i<zoneAdsTypes.Length;i ++)
		{
			AdZoneIdType zoneIdType = zoneAdsTypes[i];
			if(zoneIdType.adType == EAdsType.Interstitial)
			{
				InterstitialAd interstitialAd = new InterstitialAd(zoneIdType.zoneId);
			    interstitialAd.OnAdLoaded += this.HandleOnAdLoaded;
			    interstitialAd.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
			    interstitialAd.OnAdOpening += this.HandleOnAdOpening;
			    interstitialAd.OnAdClosed += this.HandleOnAdClosed;
			    interstitialAd.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;
				interstitialAdDict.Add(zoneIdType.zoneId, interstitialAd);
				
				this.LoadInterstitialAd(zoneIdType.zoneId);
			}
			else
			if(zoneIdType.adType == EAdsType.RewardedVideo)
			{
				// Every rewarded zone loads into the same RewardBasedVideoAd instance.
				this.LoadVideoAd(zoneIdType.zoneId);
			}
		}
	}
	
	
	
	
	//--------------------- Interface
	
		
	void LoadVideoAd(string placementId)
	{
		AdRequest request = new AdRequest.Builder().Build();
		rewardBasedVideoAd.LoadAd(request, placementId);
	}
	
	void LoadInterstitialAd(string placementId)
	{
		AdRequest request = new AdRequest.Builder().Build();
		// Ids not registered as interstitials are ignored without a log.
		if(interstitialAdDict.ContainsKey(placementId))
		{
			var interstitialAd = this.interstitialAdDict[placementId];
			interstitialAd.LoadAd(request);
		}
	}
	
	
	public bool IsReady()
	{
		Debug.LogWarning("AdMob not support this method [IsReady()]. you must use zoneId!!");
		return false;
	}

	public bool IsReady(string placementId)
	{
		Debug.Log("AdsAbmob Ad IsReady()");
		if(interstitialAdDict.ContainsKey(placementId))
		{
			var interstitialAd = this.interstitialAdDict[placementId];
			if(interstitialAd != null)
			{
				Debug.Log("AdsAbmob Ad IsReady return " + interstitialAd.IsLoaded());
		        return interstitialAd.IsLoaded();
			}
		}
		else
		{
			// The rewarded video is one shared instance, so it counts as ready only when the unit
			// it last loaded is the one asked for. Another rewarded zone's ad may be the one that
			// is loaded.
			if(rewardBasedVideoAd.IsLoaded() && placementId.Equals(this.lastLoadedRewardVideoZoneId)) 
	        	return true;
		}
        return false;
	}

	public void Show()
	{
		Debug.LogWarning("AdMob not support this method [Show()]. you must use zoneId!!");
	}

	public void Show(string placement)
	{
		Debug.Log("AdsAbmob Show() :" + placement);
		// Any id not registered as an interstitial is treated as rewarded video, and the shared
		// instance shows whatever ad it currently holds.
		if(interstitialAdDict.ContainsKey(placement))
		{
			var interstitialAd = this.interstitialAdDict[placement];
			if(interstitialAd != null)
			{
				Debug.Log("AdsAbmob interstitialAd - Show() :" + placement);
				interstitialAd.Show();
			}
		}
		else
		{
			Debug.Log("AdsAbmob rewardBasedVideoAd - Show() :" + placement);
			rewardBasedVideoAd.Show();
		}
	}

	public void Load(string placementId)
	{
		if(interstitialAdDict.ContainsKey(placementId))
		{
			this.LoadInterstitialAd(placementId);
		}
		else
		{
			this.LoadVideoAd(placementId);
		}
	}

	
	
	
	
	public void HandleOnAdLoaded(object sender, EventArgs args)
	{
		// Both ad types share these handlers, and the sender's type picks the branch. Any sender
		// that is not a RewardBasedVideoAd is cast to InterstitialAd.
		if(sender is RewardBasedVideoAd)
		{
			RewardBasedVideoAd theSender = (RewardBasedVideoAd)sender;
			Debug.Log("RewardVideo ad loaded.:" + theSender.adUnitId);
			// Remembered so that IsReady(placementId) can match the loaded ad to a rewarded zone
			// id.
			this.lastLoadedRewardVideoZoneId = theSender.adUnitId;	
		}
		else
		{
			InterstitialAd theSender = (InterstitialAd)sender;
			Debug.Log("InterstitialAd ad loaded." + theSender.adUnitId);
		}
		
		manager.AdsLoadComplete(this);
	}

	/// <summary>
	/// This fires for both ad types, and the manager is not told which zone failed.
	/// </summary>
	public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("RewardVideo Failed to load: " + args.Message);
		manager.AdsLoadFail(this);
	}

	public void HandleOnAdOpening(object sender, EventArgs args)
	{
		Debug.Log("RewardVideo ad opening.");
		manager.isOutOfFocusForAds = true;
	}

	public void HandleOnAdStarted(object sender, EventArgs args)
	{
		Debug.Log("RewardVideo ad started playing.");
		manager.isOutOfFocusForAds = true;
	}

	public void HandleOnAdRewarded(object sender, Reward args)
	{
		string type = args.Type;
		double amount = args.Amount;
		Debug.Log("User rewarded with: " + amount.ToString() + " " + type);
		// On a rewarded view the close handler also reports Skipped, so the manager gets both
		// Finished and Skipped for one view.
		manager.AdsCallbackhandler(EAdsResult.Finished);
	}

	public void HandleOnAdLeavingApplication(object sender, EventArgs args)
	{
		Debug.Log("RewardVideo ad LeavingApplication.");
		manager.isOutOfFocusForAds = true;
	}

	public void HandleOnAdClosed(object sender, EventArgs args)
	{
		Debug.Log("RewardVideo ad did closed.");
		// Reload right after close so the same unit has an ad ready for its next show.
		if(sender is RewardBasedVideoAd)
		{
			RewardBasedVideoAd theSender = (RewardBasedVideoAd)sender;
			LoadVideoAd(theSender.adUnitId);
		}
		else
		{
			InterstitialAd theSender = (InterstitialAd)sender;
			this.LoadInterstitialAd(theSender.adUnitId);
		}
		
		manager.AdsCallbackhandler(EAdsResult.Skipped);
	}

}
