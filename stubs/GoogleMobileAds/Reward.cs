// Stand-in for Google Mobile Ads' Reward (what a rewarded video grants).
using System;

namespace GoogleMobileAds.Api
{
	public class Reward : EventArgs
	{
		public string Type { get; internal set; }
		public double Amount { get; internal set; }
	}
}
