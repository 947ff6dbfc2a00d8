/*
 * Loads the game's static tables from CSV resources once at startup and serves them by key. Awake
 * runs the loaders in a fixed order, and each loader reads its rows with CSVReader, keeps the full
 * list and indexes it into a dictionary where the first row for a key wins. Zombie collection
 * entries are matched against the already loaded wave table to find the wave that first lists each
 * zombie, so wave data has to be read before zombie data. Getters return null for unknown keys,
 * except skill lookups above level 100, which are built from the level-1 row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class GameDataManager : Singleton<GameDataManager>
{
	List<TowerData> towerDataList = new List<TowerData>();
	Dictionary<int, TowerData> towerDataDict = new Dictionary<int, TowerData>();
	
	List<ZombieData> zombieDataList = new List<ZombieData>();
	Dictionary<int, ZombieData> zombieDataDict = new Dictionary<int, ZombieData>();
	
	List<ZombieCollectionData> zombieCollectionDataList = new List<ZombieCollectionData>();
	
	List<ZombieWaveData> zombieWaveDataList = new List<ZombieWaveData>();
	Dictionary<int, ZombieWaveData> zombieWaveDataDict = new Dictionary<int, ZombieWaveData>();
	/// <summary>
	/// Gold waves are kept only as a list for GetGoldZombieWaveData; they are not indexed and play
	/// no part in the collection unlock lookup.
	/// </summary>
	List<ZombieWaveData> goldZombieWaveDataList = new List<ZombieWaveData>();
	
	/// <summary>
	/// Each skill table is keyed by level; GetSkillData reads entry 1 for levels above 100, so each
	/// table needs a level-1 row.
	/// </summary>
	Dictionary<int, SkillData> towerDamageSkillDataDict = new Dictionary<int, SkillData>();
	Dictionary<int, SkillData> criticalHitSkillDataDict = new Dictionary<int, SkillData>();
	Dictionary<int, SkillData> attackRangeDataDict = new Dictionary<int, SkillData>();
	
	Dictionary<string, IapData> iapDataDict = new Dictionary<string, IapData>();
	
	void Awake()
	{
		// Config is initialized before any table is read, and the wave loader runs before the
		// zombie loader because the collection pass in LoadZombieDataFromCSV scans
		// zombieWaveDataList.
		Config.Init();
		LoadTowerDataFromCSV();
		LoadZombieWaveDataFromCSV();
		LoadZombieDataFromCSV();
		LoadSkillDataFromCSV();
		LoadSIapDataFromCSV();
		
		Singleton<AchievementExManager>.Instance.LoadAchievementDataFromCSV();
		
		IAPHelper iap = IAPHelper.Instance; //初始化只要呼叫一次就好
	}
	
	void LoadTowerDataFromCSV()
	{
		towerDataList = CSVReader.Read<TowerData>("CSV/rawTowerData");
		
		for (int i = 0; i < towerDataList.Count; i++)
		{
			TowerData data = towerDataList[i];
			
			// Rows with a duplicate Value stay in the list, but only the first one is reachable
			// through GetTowerData.
			if (!towerDataDict.ContainsKey(data.Value))
			{
				towerDataDict.Add(data.Value, data);
			}
		}
	}
	
	void LoadZombieDataFromCSV()
	{
		zombieDataList = CSVReader.Read<ZombieData>("CSV/rawZombieData");
		
		for (int i = 0; i < zombieDataList.Count; i++)
		{
			ZombieData data = zombieDataList[i];
			
			if (!zombieDataDict.ContainsKey(data.Index))
			{
				zombieDataDict.Add(data.Index, data);
			}
		}
		
		zombieCollectionDataList = CSVReader.Read<ZombieCollectionData>("CSV/rawZombieCollectionData");
		
		for (int i = 0; i < zombieCollectionDataList.Count; i++)
		{
			ZombieCollectionData collectionData = zombieCollectionDataList[i];
			
			// For each collection entry, waves are scanned in file order and unlockWave becomes
			// the Index of the first non-generator wave that lists this zombie; isEnd carries the
			// inner break out to the outer loop.
			bool isEnd = false;
			
			for (int j = 0; j < zombieWaveDataList.Count; j++)
			{
				ZombieWaveData waveData = zombieWaveDataList[j];
				
				if (!waveData.Generator)
				{
					foreach (ZombieIndexCount zombieCount in waveData.WaveDataList)
					{
						if (zombieCount.ZombieIndex == collectionData.Index)
						{
							collectionData.unlockWave = waveData.Index;
							
							isEnd = true;
							break;
						}
					}
					
					if (isEnd)
					{
						break;
					}
				}
				else
				{
					// A generator wave met before a match sets -1, but a later matching wave
					// overwrites it. With no match, the result is -1 if any generator wave exists,
					// else the row's own value. Example: waves [generator, normal wave listing
					// zombie 3] give zombie 3 the second wave's Index.
					collectionData.unlockWave = -1;
				}
			}
		}
	}
	
	void LoadZombieWaveDataFromCSV()
	{
		goldZombieWaveDataList = CSVReader.Read<ZombieWaveData>("CSV/rawGoldZombieWave");
		zombieWaveDataList = CSVReader.Read<ZombieWaveData>("CSV/rawZombieWaveData");
		
		for (int i = 0; i < zombieWaveDataList.Count; i++)
		{
			ZombieWaveData data = zombieWaveDataList[i];
			
			if (!zombieWaveDataDict.ContainsKey(data.Index))
			{
				zombieWaveDataDict.Add(data.Index, data);
			}
		}
	}
	
	void LoadSkillDataFromCSV()
	{
		List<SkillData> towerDamageLevelList = CSVReader.Read<SkillData>("CSV/rawTowerDamageSkillData");
		List<SkillData> towerCriticalHitLevelList = CSVReader.Read<SkillData>("CSV/rawCriticalHitSkillData");
		List<SkillData> attackRangeLevelList = CSVReader.Read<SkillData>("CSV/rawAttackRange");
		
		for (int i = 0; i < towerDamageLevelList.Count; i++)
		{
			SkillData data = towerDamageLevelList[i];
			
			if (!towerDamageSkillDataDict.ContainsKey(data.Level))
			{
				towerDamageSkillDataDict.Add(data.Level, data);
			}
		}
		
		for (int i = 0; i < towerCriticalHitLevelList.Count; i++)
		{
			SkillData data = towerCriticalHitLevelList[i];
			
			if (!criticalHitSkillDataDict.ContainsKey(data.Level))
			{
				criticalHitSkillDataDict.Add(data.Level, data);
			}
		}
		
		for (int i = 0; i < attackRangeLevelList.Count; i++)
		{
			SkillData data = attackRangeLevelList[i];
			
			if (!attackRangeDataDict.ContainsKey(data.Level))
			{
				attackRangeDataDict.Add(data.Level, data);
			}
		}
	}
	
	void LoadSIapDataFromCSV()
	{
		List<IapData> iapList = CSVReader.Read<IapData>("CSV/rawIapData");
		
		for (int i = 0; i < iapList.Count; i++)
		{
			IapData data = iapList[i];
			
			if (!iapDataDict.ContainsKey(data.Sku))
			{
				iapDataDict.Add(data.Sku, data);
			}
		}
	}
	
	public TowerData GetTowerData(int value)
	{
		if (towerDataDict.ContainsKey(value))
		{
			return towerDataDict[value];
		}
		
		return null;
	}
	
	public ZombieData GetZombieData(int zombieIndex)
	{
		if (zombieDataDict.ContainsKey(zombieIndex))
		{
			return zombieDataDict[zombieIndex];
		}
		
		return null;
	}
	
	public ZombieWaveData GetZombieWaveData(int waveIndex)
	{
		if (zombieWaveDataDict.ContainsKey(waveIndex))
		{
			ZombieWaveData data = zombieWaveDataDict[waveIndex];
			
			// Generator rows are not returned as stored; the row is passed to
			// ZombieWaveDataGenerator and its result is returned instead.
			if (data.Generator)
			{
				return ZombieWaveDataGenerator.GeneratorZombieWaveData(data);
			}
			else
			{
				return data;
			}
		}
		
		return null;
	}
	
	public ZombieWaveData GetGoldZombieWaveData()
	{
		// The integer Random.Range excludes its upper bound, so any index from 0 to Count-1 can be
		// picked; the gold list must not be empty.
		return goldZombieWaveDataList[UnityEngine.Random.Range(0, goldZombieWaveDataList.Count)];
	}
	
	public SkillData GetSkillData(ESkillType skillType, int level)
	{
		if (skillType == ESkillType.Skill_TowerDamage)
		{
			if (towerDamageSkillDataDict.ContainsKey(level))
			{
				return towerDamageSkillDataDict[level];
			}
			else
			{
				//找不到的代表超過skill data最大等級
				if (level > 100)
				{
					// Past the table, price and value scale linearly from level 1: a level-1 price
					// of 10 and value 0.5 give level 150 a price of 1500 and a value of 75. Levels
					// missing from the table at 100 or below fall through to null.
					SkillData firstSkillData = towerDamageSkillDataDict[1];
					int levelPrice = firstSkillData.Price * level;
					float levelValue = firstSkillData.Value * level;
					
					return new SkillData(level, levelPrice, levelValue);
				}
			}
		}
		else if (skillType == ESkillType.Skill_TowerCriticalHit)
		{
			if (criticalHitSkillDataDict.ContainsKey(level))
			{
				return criticalHitSkillDataDict[level];
			}
			else
			{
				//找不到的代表超過skill data最大等級
				if (level > 100)
				{
					SkillData firstSkillData = criticalHitSkillDataDict[1];
					int levelPrice = firstSkillData.Price * level;
					// Unlike tower damage, critical hit and attack range keep the level-1 value
					// and scale only the price.
					float levelValue = firstSkillData.Value;
					
					return new SkillData(level, levelPrice, levelValue);
				}
			}
		}
		else if (skillType == ESkillType.Skill_AttackRange)
		{
			if (attackRangeDataDict.ContainsKey(level))
			{
				return attackRangeDataDict[level];
			}
			else
			{
				//找不到的代表超過skill data最大等級
				if (level > 100)
				{
					SkillData firstSkillData = attackRangeDataDict[1];
					int levelPrice = firstSkillData.Price * level;
					float levelValue = firstSkillData.Value;
					
					return new SkillData(level, levelPrice, levelValue);
				}
			}
		}
		
		return null;
	}
	
	public IapData GetIapData(string sku)
	{
		if (iapDataDict.ContainsKey(sku))
		{
			return iapDataDict[sku];
		}
		
		return null;
	}
	
	public List<IapData> GetAllIapDataList()
	{
		// Builds a new list on each call, so changes to it leave the dictionary alone.
		return iapDataDict.Values.ToList();
	}
	
	public List<ZombieCollectionData> GetAllZombieDataCollectionList()
	{
		// Returns the stored list itself, so callers share and can change the manager's data; the
		// same holds for the list getters below.
		return zombieCollectionDataList;
	}
	
	public List<TowerData> GetAllTowerDataList()
	{
		return towerDataList;
	}
	
	public List<ZombieWaveData> GetAllZombieWaveDataList()
	{
		return zombieWaveDataList;
	}
	
	public List<ZombieData> GetAllZombieDataList()
	{
		return zombieDataList;
	}
}
