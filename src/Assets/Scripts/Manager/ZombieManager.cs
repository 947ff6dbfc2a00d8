using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieManager : SceneSingleton<ZombieManager> 
{
	#region public
	public GameObject zombieReadyPosObject;
	public GameObject startPosObject;
	public GameObject goalPosObject;
	public GameObject zombieLayoutParent;
	public GameObject cage;
	public GameObject zombieWaveTrail;

	public Dictionary<string, GameObject> zombiePrefabSampleDict;
	#endregion

	#region private
	private List<Zombie> zombiesOnWaveList;
	public List<Zombie> ZombiesOnWaveList { get { return zombiesOnWaveList; } }
	[SerializeField]
	private List<Zombie> zombiesInCageList;
	public List<Zombie> ZombiesInCageList { get { return zombiesInCageList; } }
	private int zombieKills = 0;

	public bool doingZombieWave;

	public ZombieWaveButton zombieWaveButton;

	private string zombieCollectionFilePath = "zombie.collection.file";
	private List<int> zombieCollectionList;
	private List<int> zombieNewCollectionList;

	private bool clearWave = false;
	#endregion

	void Start () 
	{
		this.zombiesOnWaveList = new List<Zombie> ();
		this.zombiesInCageList = new List<Zombie> ();
		this.zombieNewCollectionList = new List<int>();

		this.LoadZombiePrefabs ();
		this.LoadZombieCollectionList ();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	private void LoadZombiePrefabs()
	{
		this.zombiePrefabSampleDict = new Dictionary<string, GameObject> ();

		GameObject[] loadedPrefabs = Resources.LoadAll<GameObject> ("Prefabs/Zombie/");
		List<GameObject> pooledObjectList = new List<GameObject> ();

		for (int i = 0; i < loadedPrefabs.Length; ++i)
		{
			string name = loadedPrefabs [i].name;

			if (!this.zombiePrefabSampleDict.ContainsKey (name))
			{
				this.zombiePrefabSampleDict.Add (name, loadedPrefabs[i]);

				//pooling
				for (int j = 0; j < 8; ++j) 
				{
					GameObject instantiateObject = GameObjectPool.Instantiate (loadedPrefabs [i]);
					instantiateObject.transform.parent = this.zombieLayoutParent.transform;
					pooledObjectList.Add (instantiateObject);
				}
			}
		}

		for (int i = 0; i < pooledObjectList.Count; ++i)
			GameObjectPool.Destroy (pooledObjectList [i]);
		
		pooledObjectList.Clear ();
	}

	public void Reset()
	{
		this.zombieKills = 0;
		this.doingZombieWave = false;

		this.StopCoroutine ("CreateZombieCoroutine");
		
		foreach (var currentZombie in zombiesOnWaveList) 
		{
			GameObjectPool.Destroy (currentZombie.gameObject);
		}
		zombiesOnWaveList.Clear();

		foreach (var currentZombie in zombiesInCageList) 
		{
			GameObjectPool.Destroy (currentZombie.gameObject);
		}
		zombiesInCageList.Clear();

		this.PlayZombieInCageSound ();
	}


	#region zombie pex
	public bool CreateZombie(int zombieIndex)
	{
		ZombieData zombieData = Singleton<GameDataManager>.Instance.GetZombieData (zombieIndex);
		if (zombieData == null)
		{
			return false;
		}

		if (!this.zombiePrefabSampleDict.ContainsKey(zombieData.PrefabName))
		{
			return false;
		}

		if (!this.IsCollectedZombie (zombieIndex))
		{
			this.AddZombieCollection (zombieIndex);
			this.AddNewCollectionZombie (zombieIndex);
		}

		Zombie zombie = GameObjectPool.Instantiate<Zombie> (zombiePrefabSampleDict [zombieData.PrefabName]);
		zombie.transform.parent = this.zombieLayoutParent.transform;
		zombie.transform.localScale = Vector3.one * zombieData.Scale;
		zombie.transform.localPosition = this.zombieReadyPosObject.transform.localPosition;
		zombie.transform.forward = new Vector3 (1, 0, 0);
		zombie.SetZombieData (zombieData);

		this.zombiesOnWaveList.Add (zombie);
		zombie.Move ();

		return true;
	}

	public void KillZombie(Zombie zombie)
	{
		if (this.zombiesOnWaveList.Contains (zombie))
		{
			this.zombiesOnWaveList.Remove (zombie);

			if (this.zombiesOnWaveList.Count == 0 && this.clearWave && !this.doingZombieWave)
			{
				SceneSingleton<MissionManager>.Instance.Check ("clear_wave", string.Empty, string.Empty);
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.ZombieManager_ZombieWave_Clear);
				SceneSingleton<UIDamageEffectPanel>.Instance.PerfectEffect(zombie.gameObject);
			}

			this.zombieKills++;
		}
	}
	#endregion

	#region cage
	public int GetZombieCountInCage()
	{
		return this.zombiesInCageList.Count;
	}

	public Zombie GetZombieInCage()
	{
		for (int i = 0; i < zombiesInCageList.Count; ++i) 
		{
			Zombie currentZombie = zombiesInCageList [i];
			if (!string.IsNullOrEmpty (currentZombie.ZombieData.Option) && currentZombie.ZombieData.Option.Contains ("dont_throw")) 
			{
				continue;
			}
			
			zombiesInCageList.RemoveAt (i);
			
			PlayZombieInCageSound ();
			
			if (!string.IsNullOrEmpty (currentZombie.ZombieData.Option) && currentZombie.ZombieData.Option.Contains ("zoom_throw")) 
			{
				SceneSingleton<CameraEffectController>.Instance.AddTarget (currentZombie.gameObject);
				SceneSingleton<CameraEffectController>.Instance.ZoomIn ();
			}
			
			return currentZombie;
		}

		return null;
	}

	public Zombie GetZombieInCageForTutorial()
	{
		if (zombiesInCageList.Count > 0)
		{
			Zombie zombie = this.zombiesInCageList [0];
			this.zombiesInCageList.RemoveAt (0);

			this.PlayZombieInCageSound ();
			SceneSingleton<CameraEffectController>.Instance.ZoomInTarget (zombie.gameObject);
			return zombie;
		}
		else
		{
			return null;
		}
	}

	public Vector3 GetCageMovePosition()
	{
		if (this.cage == null)
			return Vector3.zero;

		Vector3 pos = this.cage.transform.position;
		float arrivedRange = 0.6f;
		pos.x += UnityEngine.Random.Range (-arrivedRange, arrivedRange);
		pos.z += UnityEngine.Random.Range (-arrivedRange, arrivedRange);
		pos.y = 0;

		return pos;
	}

	public void ArrivedCage(Zombie zombie)
	{
		this.zombiesOnWaveList.Remove (zombie);
		this.clearWave = false;

		if (!string.IsNullOrEmpty (zombie.ZombieData.Option)
		    && zombie.ZombieData.Option.Contains ("gold")) 
		{
			zombie.KillGoldZombie ();
		} 
		else 
		{
			this.zombiesInCageList.Add (zombie);
			zombie.InCage ();

			PlayZombieInCageSound ();

			SceneSingleton<ItemManager>.Instance.UpdateItemButtonStatus ();

			SceneSingleton<GameManager>.Instance.UpdateGameLife (this.zombiesInCageList.Count);

			if (this.zombiesInCageList.Count >= PassiveData.ZOMBIE_CAGE_HP) 
			{
#if !TUTORIAL_TESTMODE
				if (!SceneSingleton<TutorialManager>.Instance.tutorialMode) 
#endif
				{
					SceneSingleton<GameManager>.Instance.GameOver ();
				}
			} 
			else 
			{
				SceneSingleton<UIDamageEffectPanel>.Instance.SetZombieValue (zombie);
			}
		}
	}
	#endregion

	private void UpdateBattleFiledTileAtZombies()
	{
		float tileWidth = 1.1f;
		
		for (int i = 0; i < this.zombiesOnWaveList.Count; ++i) 
		{
			Zombie currentZombie = this.zombiesOnWaveList [i];
			if (currentZombie.status != Zombie.EZombieStatus.Live)
				continue;

			float col_float = (currentZombie.transform.localPosition.z + tileWidth/2) / tileWidth;
			int col_int = col_float >= 0 ? (int)col_float : (int)col_float - 1;
			
			float row_float = -1 * (currentZombie.transform.localPosition.x - tileWidth/2) / tileWidth;
			int row_int = row_float >= 0 ? (int)row_float : (int)row_float - 1;
			
			if (currentZombie.battleFieldTileCoord.x != col_int || currentZombie.battleFieldTileCoord.y != row_int) 
			{
				BattleFieldTile beforTile = SceneSingleton<TileManager>.Instance.GetBattleFieldTile (new Vector2 (currentZombie.battleFieldTileCoord.x, currentZombie.battleFieldTileCoord.y));
				if (beforTile != null) 
				{
					beforTile.RemoveZombie (currentZombie);
				}
				
				BattleFieldTile currentTile = SceneSingleton<TileManager>.Instance.GetBattleFieldTile (new Vector2 (col_int, row_int));
				if (currentTile != null) 
				{
					currentTile.AddZombie (currentZombie);
				}
				
				currentZombie.battleFieldTileCoord = new Vector2 (col_int, row_int);
			}
		} 
	}

	#region zombie wave
	public void StartZombieWave()
	{
		ZombieWaveData zombieWaveData = SceneSingleton<GameManager>.Instance.GetCurrentZombieWaveData ();
		if (zombieWaveData != null) 
		{
			this.StartCoroutine ("CreateZombieCoroutine", zombieWaveData);
			this.StartCoroutine ("CreateZombieWaveSound");

			SceneSingleton<GameManager>.Instance.ShowTutorialUI(ETutoralType.StartZombieWave);
			SceneSingleton<GameManager>.Instance.zombieWaveCanvas.StartWaveWarningAnimation();

			if (this.zombieWaveButton != null)
			{
				this.zombieWaveButton.StartCoolTimeTimer (zombieWaveData.TotalWaveTime);
			}
		}
	}

	public void RestoreZombieInCageArchiveData(int zombieIndexInCageArchiveData)
	{
		ZombieData zombieData = Singleton<GameDataManager>.Instance.GetZombieData (zombieIndexInCageArchiveData);
		if (zombieData == null)
		{
			return;
		}
		
		if (!this.zombiePrefabSampleDict.ContainsKey(zombieData.PrefabName))
		{
			return;
		}

		Zombie zombie = GameObjectPool.Instantiate<Zombie> (zombiePrefabSampleDict [zombieData.PrefabName]);
		zombie.transform.parent = this.zombieLayoutParent.transform;
		zombie.transform.localScale = Vector3.one;
		zombie.transform.localPosition = this.cage.transform.localPosition;
		zombie.transform.forward = new Vector3 (1, 0, 0);
		zombie.SetZombieData (zombieData);
		
		this.zombiesInCageList.Add (zombie);
		zombie.InCage ();

		SceneSingleton<UIDamageEffectPanel>.Instance.SetZombieValue (zombie);
	}
	#endregion

	public int GetZombieKills()
	{
		return this.zombieKills;
	}

	private void LoadZombieCollectionList()
	{
		if (Utility.isValueStored (this.zombieCollectionFilePath))
		{
			this.zombieCollectionList = Utility.loadList<int> (this.zombieCollectionFilePath);
		}
		else
		{
			this.zombieCollectionList = new List<int> ();
		}
	}

	private void AddZombieCollection(int zombieIndex)
	{
		if (!this.zombieCollectionList.Contains (zombieIndex))
		{
			this.zombieCollectionList.Add (zombieIndex);
			Utility.saveList<int> (this.zombieCollectionFilePath, this.zombieCollectionList);
		}
	}

	private void AddNewCollectionZombie(int zombieIndex)
	{
		if (!this.zombieNewCollectionList.Contains (zombieIndex))
		{
			this.zombieNewCollectionList.Add (zombieIndex);
		}
	}

	public void ClearNewCollectionZombie()
	{
		this.zombieNewCollectionList.Clear ();
	}

	public bool IsCollectedZombie(int zombieIndex)
	{
		if (!this.zombieCollectionList.Contains (zombieIndex))
		{
			return false;
		}

		return true;
	}

	public bool IsNewCollectedZombie(int zombieIndex)
	{
		if (!this.zombieNewCollectionList.Contains (zombieIndex))
		{
			return false;
		}
		
		return true;
	}

	public bool ExistNewCollectedZombie()
	{
		if (this.zombieNewCollectionList == null)
			return false;

		if (this.zombieNewCollectionList.Count > 0)
		{
			return true;
		}
		
		return false;
	}

	public bool IsExistZombiesOnWave()
	{
		if (this.zombiesOnWaveList.Count > 0)
		{
			return true;
		}

		return false;
	}
	
	public Zombie LastOnWaveZombie()
	{
		if (this.zombiesOnWaveList.Count == 1)
		{
			return this.zombiesOnWaveList[0];
		}
		
		return null;
	}

	#region archive
	public List<int> SaveArchiveData()
	{
		List<int> zombieArchiveDataList = new List<int> ();
		foreach (var zombieInCage in this.zombiesInCageList) 
		{
			zombieArchiveDataList.Add(zombieInCage.Index);
		}

		return zombieArchiveDataList;
	}

	public void RestoreArchiveData(List<int> archiveData)
	{
		for (int i = 0; i < archiveData.Count; ++i)
		{
			int zombieIndex = archiveData[i];
			ZombieData zombieData = Singleton<GameDataManager>.Instance.GetZombieData(zombieIndex);
			if (zombieData == null)
			{
				continue;
			}
			
			if (!this.zombiePrefabSampleDict.ContainsKey(zombieData.PrefabName))
			{
				continue;
			}
			
			Zombie zombie = GameObjectPool.Instantiate<Zombie> (zombiePrefabSampleDict [zombieData.PrefabName]);
			zombie.transform.parent = this.zombieLayoutParent.transform;
			zombie.transform.localScale = Vector3.one;
			zombie.transform.localPosition = this.cage.transform.localPosition;
			zombie.transform.forward = Vector3.forward;
			zombie.SetZombieData (zombieData);
			
			this.zombiesInCageList.Add (zombie);
			zombie.InCage ();
			
			SceneSingleton<UIDamageEffectPanel>.Instance.SetZombieValue (zombie);
		}

		SceneSingleton<ItemManager>.Instance.UpdateItemButtonStatus ();

		this.PlayZombieInCageSound ();
	}
	#endregion

	#region sound 
	private void PlayZombieInCageSound()
	{
		this.StopCoroutine ("PlayZombieSoundCoroutine");

		if (zombiesInCageList.Count > 0)
		{

			this.StartCoroutine("PlayZombieSoundCoroutine", EGameSceneSound.Zombie2);
			this.StartCoroutine("PlayZombieSoundCoroutine", EGameSceneSound.Zombie3);
		}
	}
	#endregion

	#region Coroutine
	private IEnumerator CreateZombieCoroutine(object obj)
	{
		this.doingZombieWave = true;
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.ZombieManager_ZombieWave_Start);
		
		ZombieWaveData zombieWaveData = (ZombieWaveData)obj;
		List<ZombieIndexCount> waveDataList = zombieWaveData.WaveDataList;
		
		int waveNumber = zombieWaveData.Index;
		this.clearWave = true;
		if (waveNumber >= 0)
		{
			SceneSingleton<MissionManager>.Instance.Check("reach_wave", waveNumber.ToString(), string.Empty);
		}

		for (int i = 0; i < waveDataList.Count; ++i)
		{
			ZombieIndexCount zombieIndexCount = waveDataList[i];
			for (int zombieCount = 0; zombieCount < zombieIndexCount.Count; zombieCount++)
			{
				this.StopCoroutine("ZombieWaveTrailCoroutine");
				this.StartCoroutine("ZombieWaveTrailCoroutine");

				ZombieData zombieData = Singleton<GameDataManager>.Instance.GetZombieData(zombieIndexCount.ZombieIndex);
				yield return new WaitForSeconds(zombieData.Delay);
				if (SceneSingleton<ZombieManager>.Instance.CreateZombie(zombieIndexCount.ZombieIndex))
				{
				}
			}
		}
		
		yield return null;
		this.doingZombieWave = false;

		SceneSingleton<GameManager>.Instance.LoadNextZombieWaveData ();
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.ZombieManager_ZombieWave_Finish);
	}

	private IEnumerator CreateZombieWaveSound()
	{
		for (int i = 0; i < 3; ++i) 
		{
			GameSceneSound.Instance.PlaySound (EGameSceneSound.ZombieWaveAlert);
			yield return new WaitForSeconds (1.5f);
		}
	}

	private IEnumerator ZombieWaveTrailCoroutine()
	{
		if (this.zombieWaveTrail == null)
		{
			yield break;
		}

		this.zombieWaveTrail.SetActive (true);

		yield return new WaitForSeconds (3);

		while (true) 
		{
			if (this.zombiesOnWaveList.Count == 0)
			{
				break;
			}

			yield return null;
		}

		this.zombieWaveTrail.SetActive (false);
	}

	private IEnumerator CageZoneCoroutine()
	{
		GameObject cageZone = null;

		yield break;
	}

	private IEnumerator PlayZombieSoundCoroutine(object obj)
	{
		EGameSceneSound sound = (EGameSceneSound)obj;
		yield return new WaitForSeconds (Random.Range(0f, 3f) * Time.timeScale);
		
		while (true) 
		{
			SoundManager.StopGameSceneSound(sound);
			SoundManager.PlayGameSceneSound(sound);
			
			float rate = (float)this.zombiesInCageList.Count/PassiveData.ZOMBIE_CAGE_HP;
			rate = (1 - rate) * 10;
			
			float min = 1 + rate;
			float max = 3 + rate;
			yield return new WaitForSeconds (Random.Range (min, max) * Time.timeScale);
		}
	}
	#endregion
}
