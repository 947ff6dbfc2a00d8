/*
 * Fills one mission row in the UI from MissionData and the player's progress held by
 * MissionManager: a numbered, localized description, the reward icon, the completion check and
 * background, and a current/target label with a progress bar.
 */
using UnityEngine;

public class CompleteMissionObject : MonoBehaviour {
	public UILabel titleLabel;
	public UILabel missionTitleLabel;
	
	public UISprite rewardIconSprite;
	
	public UIProgressBar progress;
	public UILabel progressLabel;
	public UISprite checkSprite;
	
	public UISprite bgSprite;
	
	protected MissionData missionData;
	
	protected string missionKey;

	void Start () {
		missionKey = string.Empty;
	}

	void Update () {
	
	}
	
	public void SetMissionData(string key)
	{
		missionKey = key;
		
		MissionData missionData = SceneSingleton<MissionManager>.Instance.GetMissionData(key);
		SetMissionData(missionData);
	}
	
	public void SetMissionData(MissionData missionData)
	{
		// Even through the string overload, missionKey ends up as missionData.Key, and every later
		// MissionManager call uses that value.
		missionKey = missionData.Key;
		
		if (string.IsNullOrEmpty(missionData.Description))
		{
			missionTitleLabel.text = "Null String";
		}
		else
		{
			// The N00 format prints the 1-based number with no decimals, so Index 0 shows as "1. "
			// followed by the localized description.
			missionTitleLabel.text = string.Format("{0:N00}. {1}", (missionData.Index + 1), Localization.Get(missionData.Description, true));
		}
		
		rewardIconSprite.spriteName = missionData.SpriteName;
		
		if (SceneSingleton<MissionManager>.Instance.IsComplete(missionKey))
		{
			checkSprite.gameObject.SetActive(true);
			
			bgSprite.spriteName = "2048_ui_quest_ingamebg03";
		}
		else
		{
			checkSprite.gameObject.SetActive(false);
			
			bgSprite.spriteName = "2048_ui_quest_ingamebg02";
		}
		
		int target = missionData.Value;
		int current = 0;
		
		UserMissionData userMissionData = SceneSingleton<MissionManager>.Instance.GetUserMissionData(missionKey);
		
		if (userMissionData != null)
		{
			// With no user record the row shows 0/target.
			current = userMissionData.value;
		}
		
		progressLabel.text = string.Format("{0}/{1}", current, target);
		
		float progressValue = SceneSingleton<MissionManager>.Instance.GetProgress(missionKey);
		progress.Set(progressValue, true);
	}
	
	public void SetComplete(bool complete)
	{
		// Sets the same check and background states as SetMissionData without reading the mission
		// data again.
		if (complete)
		{
			checkSprite.gameObject.SetActive(true);
			bgSprite.spriteName = "2048_ui_quest_ingamebg03";
		}
		else
		{
			checkSprite.gameObject.SetActive(false);
			bgSprite.spriteName = "2048_ui_quest_ingamebg02";
		}
	}
}
