/*
 * Holds the message keys that components pass to NotificationCenter to send and observe
 * notifications. Each value is its own field name spelled out, so the text NotificationCenter
 * stores in currentMessage names the field it came from.
 */
using UnityEngine;

public class Message
{
	/// <summary>
	/// NotificationCenter matches keys by whole-string equality, so any literal with the same text
	/// reaches the same observers as these fields. Each key must therefore stay distinct from every
	/// other key.
	/// </summary>
	public static string BlockManager_AllBlockMoveEnded = "BlockManager_AllBlockMoveEnded";
	public static string BlockManager_FirstCreatedBlock = "BlockManager_FirstCreatedBlock";
	
	public static string Bullet_MakeDamage = "Bullet_MakeDamage";
	public static string Create_GameOver_Popup = "Create_GameOver_Popup";
	public static string Create_Store_Popup = "Create_Store_Popup";
	public static string Create_Option_Popup = "Create_Option_Popup";
	public static string Create_GameAlert_Popup = "Create_GameAlert_Popup";
	public static string Closed_GameAlert_Popup = "Closed_GameAlert_Popup";
	public static string Create_Tutorial_Popup = "Create_Tutorial_Popup";
	public static string Create_Collection_Popup = "Create_Collection_Popup";
	public static string Create_DailyBonus_Popup = "Create_DailyBonus_Popup";
	public static string Create_MissionList_Popup = "Create_MissionList_Popup";
	public static string Create_TutorialReward_Popup = "Create_TutorialReward_Popup";
	public static string Create_Language_Popup = "Create_Language_Popup";
	
	/// <summary>
	/// The two AdsManager keys share a prefix, but an observer of one never receives the other,
	/// since no prefix matching takes place.
	/// </summary>
	public static string AdsManager_Ads_WatchFinished = "AdsManager_Ads_WatchFinished";
	public static string AdsManager_Ads_RequestFinished = "AdsManager_Ads_RequestFinished";
	
	public static string TileManager_TileFull = "TileManager_TileFull";
	
	public static string Zombie_Initialized = "Zombie_Initialized";
	public static string Zombie_ArrivedCage = "Zombie_ArrivedCage";

	/// <summary>
	/// Wave start, finish and clear are separate keys, so an observer that wants all three must
	/// register once per key.
	/// </summary>
	public static string ZombieManager_ZombieWave_Start = "ZombieManager_ZombieWave_Start";
	
	public static string ZombieManager_ZombieWave_Finish = "ZombieManager_ZombieWave_Finish";
	
	public static string ZombieManager_ZombieWave_Clear = "ZombieManager_ZombieWave_Clear";

	public static string ZombieAnimationController_Attack = "ZombieAnimationController_Attack";
		
	public static string Update_Collection_Status = "Update_Collection_Status";
	
	public static string GameManager_UpdateTimer = "GameManager_UpdateTimer";
	
	public static string GameManager_Zombie_Throw_End = "GameManager_Zombie_Throw_End";
	
	public static string GameManager_GameOver = "GameManager_GameOver";
	
	/// <summary>
	/// Like every key here, these mission keys are plain strings, and observers see only the text
	/// that was sent.
	/// </summary>
	public static string MissionManager_Clear_Mission = "MissionManager_Clear_Mission";
	
	public static string MissionManager_New_Mission = "MissionManager_New_Mission";
	
	public static string MissionManager_CheckPassive = "MissionManager_CheckPassive";
	
	public static string TutorialManager_Tutorial_Started = "TutorialManager_Tutorial_Started";
	
	public static string TutorialManager_Tutorial_Finished = "TutorialManager_Tutorial_Finished";
}
