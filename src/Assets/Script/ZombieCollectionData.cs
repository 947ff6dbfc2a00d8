using UnityEngine;

//CSV row of CSV/rawZombieCollectionData (header: index). unlockWave is worked out by GameDataManager.
[System.Serializable]
public class ZombieCollectionData
{
	[SerializeField]
	private int index;

	public int unlockWave;

	public int Index
	{
		get
		{
			return this.index;
		}
	}
}
