/*
 * Shows a mission reward popup comparing a passive bonus before and after the mission's reward
 * level. Game speed is paused while the popup is enabled and resumed when OK is pressed. Set looks
 * the mission up in MissionManager and fetches the previous and current PassiveData for its
 * RewardKey. It then picks a display format for the passive type, and SetLabelText and
 * SetLockImage fill the before/after widgets. A static field points at the instance currently
 * shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionRewardUI : MonoBehaviour {
	public UILabel titleLabel;
	public UISprite beforeSprite;
	public UISprite afterSprite;
	public UILabel beforeLabel;
	public UILabel afterLabel;
	public UISprite beforeLockSprite;
	public UISprite afterUnlockSprite;
	public UILabel descriptionLabel;
	
	public bool debug = false;
	/// <summary>
	/// Set to this instance in OnEnable and cleared to null in OnOkButtonClocked, so it is non-null
	/// only while a popup is shown and not yet dismissed.
	/// </summary>
	public static MissionRewardUI enabledObject = null;
	void OnEnable ()
	{
		if( debug ) {
			// Stopping first keeps a single debug coroutine running when the object is enabled
			// again.
			StopAllCoroutines();
			StartCoroutine(DebugCoroutine());
		}
		
		enabledObject = this;
		
		// Paired with the Resume call in OnOkButtonClocked, the only place in this class that
		// resumes speed.
		SceneSingleton<GameSpeedManager>.Instance.Pause();
	}
	
	public void Set(string missionKey)
	{	
		MissionData missionData = SceneSingleton<MissionManager>.Instance.GetMissionData(missionKey);
		if( missionData == null ) return;
		
		// lastPassiveData is the level before this reward and may be null. In that case the before
		// label shows the type's default, and for unlock types the lock sprites turn on.
		PassiveData lastPassiveData = SceneSingleton<MissionManager>.Instance.GetLastPassiveData(missionData.RewardKey);
		PassiveData passiveData = SceneSingleton<MissionManager>.Instance.GetPassiveData(missionData.RewardKey);
		string descriptionStr = string.Empty;
		string iconName = string.Empty;
		descriptionStr = Localization.Get(missionData.RewardDescription);
		iconName = missionData.SpriteName;
		
		float lastValue = 0f;
		float value = 0f;
		value = passiveData.Value;
		if( lastPassiveData != null )
		{
			lastValue = lastPassiveData.Value;
		}
		
		beforeSprite.spriteName 	= iconName;
		afterSprite.spriteName 		= iconName;
		descriptionLabel.text 		= descriptionStr;
		// Lock sprites start hidden; only the unlock types can turn them back on through
		// SetLockImage.
		beforeLockSprite.alpha 		= 0f;
		afterUnlockSprite.alpha 	= 0f;
		if( passiveData.Type == "start_coin" ) 	// 게임 시작 코인
		{
			SetLabelText( lastPassiveData, "{0}", 0, lastValue, value );
		}
		else if( passiveData.Type == "zombie_cage_hp" ) 	// 좀비 우리 내구도
		{
			SetLabelText( lastPassiveData, "HP{0}", PassiveData.ZOMBIE_CAGE_HP_DEFAULT, lastValue, value );
		}
		else if( passiveData.Type == "attack_speed" ) 	// 대포 발사 속도
		{
			// Shown as a reciprocal in percent: a value of 0.5 gives 1/0.5*100 = 200, printed
			// "200%".
			SetLabelText( lastPassiveData, "{0:N0}%", (1f/PassiveData.ATTACK_SPEED_DEFAULT*100f), (1f/lastValue*100f), (1f/value*100f) );
		}
		else if( passiveData.Type == "attack_range" ) 	// 대포 사정 범위
		{
			SetLabelText( lastPassiveData, "{0:N0}%", (PassiveData.ATTACK_RANGE_DEFAULT*100f), (lastValue*100f), (value*100f) );
		}
		else if( passiveData.Type == "gold_zombie_coin" ) 	// 골드좀비 코인 보상
		{
			SetLabelText( lastPassiveData, "{0}", PassiveData.GOLD_ZOMBIE_COIN_DEFAULT, lastValue, value );
		}
		else if( passiveData.Type == "gold_zombie_chance" ) 	// 골드좀비 등장 기회
		{
			SetLabelText( lastPassiveData, "{0}w", PassiveData.GOLD_ZOMBIE_CHANCE_DEFAULT, lastValue, value );
		}
		else if( passiveData.Type == "unlock_slow" ) 	// 슬로우 패시브 잠금 해제
		{	
			SetLockImage( lastPassiveData );
			// Unlock types display Condition2 rather than Value; float.Parse throws a
			// FormatException if that text isn't a number.
			if( lastPassiveData != null ) lastValue = float.Parse( lastPassiveData.Condition2 );
			value = float.Parse( passiveData.Condition2 );
			SetLabelText( lastPassiveData, "{0}", Localization.Get("locked"), lastValue, value );
		}
		else if( passiveData.Type == "slow_rate" ) 	// 슬로우 적용 비율
		{	
			SetLabelText( lastPassiveData, "{0:N0}%", (1f/PassiveData.SLOW_RATE_DEFAULT*100f), (1f/lastValue*100f), (1f/value*100f) );
		}
		else if( passiveData.Type == "slow_time" ) 	// 슬로우 유지 시간
		{
			SetLabelText( lastPassiveData, "{0}s", PassiveData.SLOW_TIME_DEFAULT, lastValue, value );
		}
		else if( passiveData.Type == "unlock_splash" ) 	// 범위 공격 잠금 해제 
		{	
			SetLockImage( lastPassiveData );
			if( lastPassiveData != null ) lastValue = float.Parse( lastPassiveData.Condition2 );
			value = float.Parse( passiveData.Condition2 );
			SetLabelText( lastPassiveData, "{0}", Localization.Get("locked"), lastValue, value );
		}
		else if( passiveData.Type == "splash_range" ) 	// 범위 공격 범위
		{	
			// Scaled by ten for display: a value of 1.5 prints as "15m".
			SetLabelText( lastPassiveData, "{0}m", PassiveData.SPLASH_RANGE_DEFAULT*10f, lastValue*10f, value*10f );
		}
		else if( passiveData.Type == "critical_chance" ) 	// 떡대포 발동 확률
		{
			// A type matching none of these branches leaves both value labels as they were.
			SetLabelText( lastPassiveData, "{0:N0}%", PassiveData.CRITICAL_CHANCE_DEFAULT, lastValue, value );
		}
	}
	
	void SetLockImage( PassiveData lastPassiveData )
	{
		if( lastPassiveData != null ) {
			beforeLockSprite.alpha 		= 0f;
			afterUnlockSprite.alpha		= 0f;
		} else {
			beforeLockSprite.alpha 		= 1f;
			afterUnlockSprite.alpha		= 1f;
		}
	}
	
	/// <summary>
	/// With no previous level the before label takes def, otherwise before; the after label always
	/// takes after. All three go through the same format string, so "{0}s" with 3 gives "3s".
	/// </summary>
	void SetLabelText( PassiveData lastPassiveData, string str, object def, object before, object after )
	{
		if( lastPassiveData == null ) {
			beforeLabel.text = string.Format( str, def );
		} else {
			beforeLabel.text = string.Format( str, before );
		}
		afterLabel.text = string.Format( str, after );
	}
	
	public void OnOkButtonClocked ()
	{
		enabledObject = null;
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);
		SceneSingleton<GameSpeedManager>.Instance.Resume();
		
		// Clearing enabledObject and resuming speed happen before the object is handed to
		// GameObjectPool.Destroy.
		GameObjectPool.Destroy (gameObject);
	}

	/// <summary>
	/// Steps through every mission, one per Z press. When Z isn't down this frame, i-- cancels the
	/// loop's i++, so the same index is tried again next frame. The coroutine ends after the last
	/// mission is shown.
	/// </summary>
	IEnumerator DebugCoroutine ()
	{
		List<MissionData> list = SceneSingleton<MissionManager>.Instance.GetAllMissionDataList();
		
		for( int i=0; i<list.Count; i++ ) 
		{
			if( Input.GetKeyDown(KeyCode.Z) ) 
			{
				Set( list[i].Key );
				Debug.Log( list[i].Key );
			} else {
				i--;
			}
			
			yield return null;
		}
	}
}
