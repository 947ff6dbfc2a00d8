using UnityEngine;
using System.Collections.Generic;

//A generator row of the wave table is not played as written: each time it is asked for, its zombies are drawn anew.
//Every kind in the row's own wave_data comes count * balance times (rounded, at least once; no balance counts as 1),
//shuffled into a fresh spawn order; consecutive zombies of one kind make one entry.
//The per-kind totals never change, so the row's cached TotalWaveTime stays right for every draw.
public static class ZombieWaveDataGenerator
{
	static Dictionary<ZombieWaveData, List<ZombieIndexCount>> baseWaveDataDict = new Dictionary<ZombieWaveData, List<ZombieIndexCount>>();

	public static ZombieWaveData GeneratorZombieWaveData(ZombieWaveData data)
	{
		List<ZombieIndexCount> baseList;
		if (!baseWaveDataDict.TryGetValue(data, out baseList))
		{
			baseList = data.WaveDataList;
			baseWaveDataDict.Add(data, baseList);
		}

		float balance = data.Balance > 0 ? data.Balance : 1f;
		List<int> zombies = new List<int>();
		foreach (ZombieIndexCount indexCount in baseList)
		{
			int count = Mathf.Max(1, Mathf.RoundToInt(indexCount.Count * balance));
			for (int i = 0; i < count; i++)
			{
				zombies.Add(indexCount.ZombieIndex);
			}
		}

		for (int i = zombies.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			int tmp = zombies[i];
			zombies[i] = zombies[j];
			zombies[j] = tmp;
		}

		List<ZombieIndexCount> waveDataList = new List<ZombieIndexCount>();
		int start = 0;
		for (int i = 1; i <= zombies.Count; i++)
		{
			if (i == zombies.Count || zombies[i] != zombies[start])
			{
				waveDataList.Add(new ZombieIndexCount(zombies[start], i - start));
				start = i;
			}
		}

		data.WaveDataList = waveDataList;
		return data;
	}
}
