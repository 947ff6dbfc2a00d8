// The plain stand-in wrapper of the analytics service: it logs every event it is handed.
using UnityEngine;

public class EventTrackingManager : SceneSingleton<EventTrackingManager>
{
	/// <summary>
	/// Every public event ends up here as one log line, with the detail after the event name:
	/// EventTutorial(3) logs "[Event] tutorial 3".
	/// </summary>
	void Track(string eventName, string detail)
	{
		Debug.Log(string.Format("[Event] {0} {1}", eventName, detail));
	}

	public void EventRewardAdPopup(int type)
	{
		Track("reward_ad_popup", type.ToString());
	}

	public void EventRewardAdView(int type)
	{
		Track("reward_ad_view", type.ToString());
	}

	public void EventRetry(int totalTurns, int waveIndex, int upgradeTowerCount, int hammerUseCount, int coin)
	{
		// The detail is key=value pairs: EventRetry(12, 3, 2, 1, 50) gives "turns=12 wave=3
		// upgrade_tower=2 hammer=1 coin=50".
		Track("retry", string.Format("turns={0} wave={1} upgrade_tower={2} hammer={3} coin={4}", totalTurns, waveIndex, upgradeTowerCount, hammerUseCount, coin));
	}

	public void EventShare(string from)
	{
		Track("share", from);
	}

	public void EventUseItem(EItemType itemType)
	{
		// Enum values are logged by name, such as Item_Hammer; a value without a name is logged as
		// its number.
		Track("use_item", itemType.ToString());
	}

	public void EventUseSkill(ESkillType skillType)
	{
		// Skill_TowerDamage and Skill_AddTowerDamageByPercent share the value 0, so both log the
		// same text.
		Track("use_skill", skillType.ToString());
	}

	public void EventBuyItem(string sku)
	{
		Track("buy_item", sku);
	}

	public void EventTutorial(int index)
	{
		Track("tutorial", index.ToString());
	}

	public void EventFastButton(int timeScale)
	{
		Track("fast_button", timeScale.ToString());
	}

	public void EventMakeTower(int level)
	{
		Track("make_tower", level.ToString());
	}

	public void EventGameOver(int turn, int waveIndex, int waveCallCount, int upgradeTowerCount, int attackSpeedCount, int hammerUseCount, int coin, bool adStartGame)
	{
		// The bool at the end is logged as True or False.
		Track("game_over", string.Format("turn={0} wave={1} wave_call={2} upgrade_tower={3} attack_speed={4} hammer={5} coin={6} ad_start={7}",
			turn, waveIndex, waveCallCount, upgradeTowerCount, attackSpeedCount, hammerUseCount, coin, adStartGame));
	}
}
