// Stand-in for Google Mobile Ads' MobileAds (no network).
namespace GoogleMobileAds.Api
{
	public class MobileAds
	{
		/// <summary>
		/// This is empty here, while the real SDK initialises on this call.
		/// </summary>
		public static void Initialize(string appId) { }
	}
}
