/*
 * Tracks the level of each skill type and shows each level on a button whose list index equals the
 * enum's integer value. Awake creates the level dictionary, and Reset seeds three types at level 0
 * and refreshes every button. UseSkill records a new level, plays that skill's feedback, updates
 * the matching upgrade counter and refreshes the button. It then shows an effect on every tile
 * whose block can attack. Levels can be exported to and restored from an int-keyed dictionary for
 * saving.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillManager : SceneSingleton<SkillManager> {
	#region public
	public List<SkillButton> skillButtonList;
	#endregion
	
	#region private
	/// <summary>
	/// Maps each skill type to its current level. Entries come from Reset, UseSkill and
	/// RestoreArchiveData.
	/// </summary>
	private Dictionary<ESkillType, int> skillStatusDict;
	private bool attackSpeedSKillEnabled = false;
	public bool IsAttakSpeedSkillEnabled { get { return attackSpeedSKillEnabled; } }

	/// <summary>
	/// Each counter grows by one per UseSkill call of its type, and Reset zeroes all four.
	/// </summary>
	public int upgradeTowerCount;
	public int attackSpeedCount;
	public int upgradeCriticalHit;
	public int upgradeAttakRange;
	#endregion

	void Awake()
	{
		this.skillStatusDict = new Dictionary<ESkillType, int> ();
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// The dictionary is cleared before the Add calls, because Add throws on a key that already
	/// exists.
	/// </summary>
	public void Reset()
	{
		this.skillStatusDict.Clear ();

		this.attackSpeedSKillEnabled = false;

		this.skillStatusDict.Add (ESkillType.Skill_TowerDamage, 0);
		this.skillStatusDict.Add (ESkillType.Skill_TowerCriticalHit, 0);
		this.skillStatusDict.Add (ESkillType.Skill_AttackRange, 0);

		this.UpdateSkillButtons (ESkillType.Skill_All);

		upgradeTowerCount = 0;
		attackSpeedCount = 0;
		upgradeAttakRange = 0;
		upgradeCriticalHit = 0;
	}

	/// <summary>
	/// Stores the given level as it is, rather than adding one, so the caller must pass the new
	/// level. Unknown types are added, not rejected.
	/// </summary>
	public void UseSkill(ESkillType type, int level)
	{
		if (!this.skillStatusDict.ContainsKey (type)) 
		{
			this.skillStatusDict.Add(type, level);
		}
		else
		{
			this.skillStatusDict[type] = level;
		}

		if (type == ESkillType.Skill_TowerDamage)
		{
			SceneSingleton<GameManager>.Instance.ShowTutorialUI(ETutoralType.SkillDamageUpgrade);

			GameSceneSound.Instance.PlaySound(EGameSceneSound.SkillTowerUpgrade);
			this.upgradeTowerCount++;
		}
		else if (type == ESkillType.Skill_TowerCriticalHit)
		{
			SceneSingleton<GameManager>.Instance.ShowTutorialUI(ETutoralType.SkillCriticalHit);

			GameSceneSound.Instance.PlaySound(EGameSceneSound.SkillTowerUpgrade);
			this.upgradeCriticalHit++;
		}
		else if (type == ESkillType.Skill_AttackRange)
		{
			SceneSingleton<TileManager>.Instance.DrawAttakRange();
			SceneSingleton<GameManager>.Instance.ShowTutorialUI(ETutoralType.SkillAttakRange);

			GameSceneSound.Instance.PlaySound(EGameSceneSound.SkillTowerUpgrade);
			this.upgradeAttakRange++;
		}

		SceneSingleton<EventTrackingManager>.Instance.EventUseSkill (type);

		this.UpdateSkillButtons (type);

		// Only the damage and critical skills add a UI effect on the block. The attack-range skill
		// shows just the shared upgrade effect.
		List<Tile> tileList = SceneSingleton<TileManager>.Instance.GetAllTiles ();
		foreach (var tile in tileList) 
		{
			if (tile.IsEmpty ())
				continue;
			
			if (tile.CurrentBlock.CanAttack)
			{
				SceneSingleton<EffectManager>.Instance.DamageUpgradeEffect(tile.transform.position);

				if (type == ESkillType.Skill_TowerDamage)
				{
					SceneSingleton<UIDamageEffectPanel>.Instance.DamageUpgradeEffect(tile.CurrentBlock.gameObject);
				}
				else if (type == ESkillType.Skill_TowerCriticalHit)
				{
					SceneSingleton<UIDamageEffectPanel>.Instance.CriticalUpgradeEffect(tile.CurrentBlock.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Each button receives the data for both the current and the next level, so level 0 fetches
	/// data for levels 0 and 1. The single-type path has no bounds check. It needs the type already
	/// in the dictionary and the button list long enough for its index.
	/// </summary>
	public void UpdateSkillButtons(ESkillType targetSkillType)
	{
		if (targetSkillType == ESkillType.Skill_All)
		{
			foreach (var pair in this.skillStatusDict)
			{
				ESkillType type = pair.Key;
				int level = pair.Value;
				
				SkillData skillData = Singleton<GameDataManager>.Instance.GetSkillData(type, level);
				SkillData nextSkillData = Singleton<GameDataManager>.Instance.GetSkillData(type, level + 1);
				
				// Types whose integer value has no matching button are skipped rather than
				// throwing.
				if (this.skillButtonList.Count > (int)type)
				{
					this.skillButtonList[(int)type].SetSkillData(skillData, nextSkillData);
				}
			}
		}
		else
		{
			int level = this.skillStatusDict[targetSkillType];
			
			SkillData skillData = Singleton<GameDataManager>.Instance.GetSkillData(targetSkillType, level);
			SkillData nextSkillData = Singleton<GameDataManager>.Instance.GetSkillData(targetSkillType, level + 1);
			
			this.skillButtonList[(int)targetSkillType].SetSkillData(skillData, nextSkillData);
		}
	}

	public void UpdateSkillButtonsForCoin()
	{
		for (int i = 0; i < this.skillButtonList.Count; ++i) 
		{
			this.skillButtonList[i].UpdateButtonStatus();
		}
	}

	/// <summary>
	/// Returns a default of 1 when the type is not tracked or no data exists for its level.
	/// </summary>
	public float GetCurrentSkillValue(ESkillType skillType)
	{
		if (this.skillStatusDict.ContainsKey (skillType)) 
		{
			int currentLevel = this.skillStatusDict[skillType];
			SkillData skillData = Singleton<GameDataManager>.Instance.GetSkillData(skillType, currentLevel);
			if (skillData == null)
				return 1;
			
			return skillData.Value;
		}	

		return 1;
	}

	#region archive
	/// <summary>
	/// Stores each enum key as its integer value so the result can be saved as plain ints.
	/// </summary>
	public Dictionary<int, int> GetSkillArchiveData()
	{
		Dictionary<int, int> skillArchiveData = new Dictionary<int, int> ();
		foreach (var data in skillStatusDict) 
		{
			int skillType = (int)data.Key;
			int skillLevel = data.Value;
			
			skillArchiveData.Add (skillType, skillLevel);
		}

		return skillArchiveData;
	}

	/// <summary>
	/// Overwrites or adds only the archived types and does not clear the dictionary first. Types
	/// missing from the archive keep their current level.
	/// </summary>
	public void RestoreArchiveData(Dictionary<int, int> archiveData)
	{
		foreach (var data in archiveData)
		{
			ESkillType skillType = (ESkillType)data.Key;
			int skillLevel = data.Value;
			this.skillStatusDict[skillType] = skillLevel;
		}

		this.UpdateSkillButtons (ESkillType.Skill_All);
	}
	#endregion
}
