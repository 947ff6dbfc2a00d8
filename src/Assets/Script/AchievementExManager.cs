// The plain stand-in wrapper of the achievement service: achievements from the shipped CSV are reported once each to SocialPlatformManager.
using UnityEngine;
using System.Collections.Generic;

public class AchievementExManager : Singleton<AchievementExManager>
{
	/// <summary>
	/// Each achievement gets its own PlayerPrefs key, this prefix followed by its id.
	/// </summary>
	const string REPORTED_KEY_PREFIX = "achievement_reported_";

	/// <summary>
	/// Stays empty until LoadAchievementDataFromCSV runs, so reports made before loading send
	/// nothing.
	/// </summary>
	List<AchievementData> achievementDataList = new List<AchievementData>();

	public void LoadAchievementDataFromCSV()
	{
		achievementDataList = CSVReader.Read<AchievementData>("CSV/rawAchievementData");

		if (achievementDataList == null)
		{
			achievementDataList = new List<AchievementData>();
		}
	}

	public void ReportAchievementCreateTower(int towerValue)
	{
		ReportReached(AchievementData.KIND_CREATE_TOWER, towerValue);
	}

	public void ReportAchievementClearStage(int stageNo)
	{
		ReportReached(AchievementData.KIND_CLEAR_STAGE, stageNo);
	}

	void ReportReached(string kind, int reachedValue)
	{
		foreach (AchievementData data in achievementDataList)
		{
			// A row counts as reached once the reported number is at least its value: a row with
			// value 256 fires for 256 or 512, but not for 128.
			if (data.Kind != kind || data.Value > reachedValue)
			{
				continue;
			}

			string reportedKey = REPORTED_KEY_PREFIX + data.Id;
			if (PlayerPrefs.HasKey(reportedKey))
			{
				continue;
			}

			// The flag is stored and saved before the report goes out, so an id whose flag is
			// stored is never sent again from here, even when a later, higher number reaches it.
			PlayerPrefs.SetInt(reportedKey, 1);
			PlayerPrefs.Save();

			Singleton<SocialPlatformManager>.Instance.ReportAchievement(data.Id);
		}
	}
}
