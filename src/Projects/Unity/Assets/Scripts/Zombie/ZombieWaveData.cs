/*
 * Holds one serialized wave row and turns its compact fields into usable values on first access.
 * WaveDataList parses waveData into zombie index and count pairs and caches them; TotalWaveTime
 * sums each entry's zombie Delay times its count, looking zombies up through GameDataManager, and
 * caches that sum.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ZombieWaveData 
{
	[SerializeField]
	private int index;
	[SerializeField]
	private int turns;
	[SerializeField]
	private int times;
	[SerializeField]
	private string waveData;
	[SerializeField]
	private int itemHammer;
	[SerializeField]
	private int generator;
	[SerializeField]
	private float balance;
	[SerializeField]
	private string zombieWay;

	private float totalWaveTime;


	private List<ZombieIndexCount> zombieCountList;

	public int Index
	{
		get
		{
			return this.index;
		}
	}

	public int Turns
	{
		get
		{
			return this.turns;
		}
	}
	
	public int Times
	{
		get
		{
			return this.times;
		}
	}
	
	public List<ZombieIndexCount> WaveDataList
	{
		get
		{
			if(zombieCountList == null)
			{
				zombieCountList = new List<ZombieIndexCount>();
				if(string.IsNullOrEmpty(waveData))
				{
					return zombieCountList;
				}
				// Entries are index:count joined by '|', so "1:5|3:2" yields (1,5) and (3,2);
				// entries without a colon are skipped, and non-numeric parts make int.Parse throw.
				string[] array = waveData.Split('|');
				foreach(string str in array)
				{
					string[] indexCounts = str.Split(':');
					if(indexCounts.Length < 2)
					{
						continue;
					}
					int zombieIndex = int.Parse(indexCounts[0]);
					int count = int.Parse(indexCounts[1]);
					ZombieIndexCount zombieIndexCount = new ZombieIndexCount(zombieIndex, count);

					zombieCountList.Add(zombieIndexCount);
				}
			}
			return zombieCountList;
		}		
		set
		{
			// Assigning replaces the cache, so waveData is not parsed again unless null is
			// assigned.
			zombieCountList = value;
		}
	}

	public int ItemHammer
	{
		get
		{
			return this.itemHammer;
		}
	}

	public float Balance
	{
		get
		{
			return this.balance;
		}
	}

	public bool Generator
	{
		get
		{
			return this.generator > 0 ? true : false;
		}
	}

	public float TotalWaveTime
	{
		get
		{
			return GetTotalWaveTime();
		}
	}
	
	public string ZombieWay
	{
		get
		{
			return this.zombieWay;
		}
	}

	private float GetTotalWaveTime()
	{
		// Zero means not yet computed, so a wave whose sum is 0 is recomputed on each call. With
		// Delays 0.5 and 2 for "1:4|2:1" the sum is 0.5*4 + 2*1 = 4.
		if(this.totalWaveTime == 0)
		{
			foreach(ZombieIndexCount indexCount in WaveDataList)
			{
				ZombieData zombieData = GameDataManager.Instance.GetZombieData(indexCount.ZombieIndex);
				totalWaveTime += zombieData.Delay * indexCount.Count;
			}
		}
		return totalWaveTime;
	}	
}
