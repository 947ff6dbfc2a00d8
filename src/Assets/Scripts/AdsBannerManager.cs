// The plain stand-in wrapper of the banner ad service: it logs each call.
using UnityEngine;

public class AdsBannerManager : SceneSingleton<AdsBannerManager>
{
	public void Load()
	{
		Debug.Log("[Banner] Load");
	}

	public void Hide()
	{
		Debug.Log("[Banner] Hide");
	}

	public void UpdateBottomBannerLayout()
	{
		Debug.Log("[Banner] UpdateBottomBannerLayout");
	}
}
