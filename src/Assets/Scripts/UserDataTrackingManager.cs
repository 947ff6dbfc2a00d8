/*
 * Keeps a play counter in PlayerPrefs: PlayCount adds one and saves at once, and GetPlayCount
 * reads 0 before the first count.
 */
using UnityEngine;

public class UserDataTrackingManager : SceneSingleton<UserDataTrackingManager>
{
	const string PLAY_COUNT_KEY = "user_play_count";

	public void PlayCount()
	{
		PlayerPrefs.SetInt(PLAY_COUNT_KEY, GetPlayCount() + 1);
		PlayerPrefs.Save();
	}

	public int GetPlayCount()
	{
		if (!PlayerPrefs.HasKey(PLAY_COUNT_KEY))
		{
			return 0;
		}

		return PlayerPrefs.GetInt(PLAY_COUNT_KEY);
	}
}
