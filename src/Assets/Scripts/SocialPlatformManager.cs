// The plain stand-in wrapper of the social platform (leaderboards, achievements): it logs each call.
using UnityEngine;

public class SocialPlatformManager : Singleton<SocialPlatformManager>
{
	public void InitSocialPlatform()
	{
		Debug.Log("[Social] init");
	}

	public void ShowLeaderboardUI()
	{
		Debug.Log("[Social] show leaderboard");
	}

	public void ShowAchievementUI()
	{
		Debug.Log("[Social] show achievements");
	}

	public void ReportScore(int score, string leaderboardId)
	{
		Debug.Log(string.Format("[Social] score {0} to {1}", score, leaderboardId));
	}

	public void ReportAchievement(string achievementId)
	{
		Debug.Log("[Social] achievement " + achievementId);
	}
}
