/*
 * Declares ad kinds and result codes, the contract each ad platform wrapper implements, and
 * AdsTemplate, which bundles a name with a readiness check and a show callback.
 */
using System;

public enum EAdsType
{
	Interstitial = 0,
	RewardedVideo = 1,
}

public enum EAdsResult
{
	Failed = 0,
	Finished = 1,
	Skipped = 2,
}

public interface IAdsPlatform
{
	AdsManager AdsManager { set; }
	string Name { get; }
	void Show();
	void Show(string zoneId);
	bool IsReady();
	bool IsReady(string zoneId);
	void Load(string zoneId);
}

public class AdsTemplate
{
	public string name;
	public Func<bool> isReadyFunc;
	public Action showAction;
	
	public AdsTemplate(string name, Func<bool> isReadyFunc, Action showAction)
	{
		this.name = name;
		this.isReadyFunc = isReadyFunc;
		this.showAction = showAction;
	}
}
