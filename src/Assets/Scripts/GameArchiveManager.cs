/*
 * Saves and restores an in-progress game as JSON under one stored key. SaveArchiveData collects
 * wave, turn, time, board, zombie, coin, score, skill and hammer state from the other scene
 * managers into a dictionary, writes it, then flushes mission data. LoadArchiveData reads the JSON
 * back as GameArchiveData and returns null for archives it rejects. ClearArchiveData removes the
 * stored value.
 */
using UnityEngine;
using System.Collections.Generic;

using RenlavioJSON;

public class GameArchiveManager : SceneSingleton<GameArchiveManager>
{
    private string gameArchiveFilePath = "game.archive.data";
        
    void Start()
    {
		
	}
	
	void Update()
    {
		
	}

    /// <summary>
    /// Returns null when nothing is stored or when the archive fails CheckArchiveValidation.
    /// Callers must treat null as "no saved game".
    /// </summary>
    public GameArchiveData LoadArchiveData()
    {
        if(Utility.isValueStored(gameArchiveFilePath))
        {
            string archiveJsonStr = Utility.loadValue<string>(gameArchiveFilePath);

            GameArchiveData archiveData = Json.Deserialize<GameArchiveData>(archiveJsonStr);

            if (!this.CheckArchiveValidation(archiveData))
            {
                // 버젼 호환문제로 arvhice validation 체크 실패시 null리턴
                return null;
            }

            return archiveData;
        }

        return null;
    }

    private bool CheckArchiveValidation(GameArchiveData archiveData)
    {
        if(archiveData == null)
        {
            return false;
        }

        if(archiveData.blockArchiveData == null)
        {
            return false;
        }

        // A board holding only zeros is invalid. An empty list also leaves allZero true and is
        // rejected. For example, [0,0,0] and [] both fail, while [0,2,0] passes.
        bool allZero = true;

        foreach(int val in archiveData.blockArchiveData)
        {
            if(val != 0)
            {
                allZero = false;
                break;
            }
        }

        if(allZero)
        {
            return false;
        }

        return true;
    }

    public void SaveArchiveData()
    {        
        int waveIndex = SceneSingleton<GameManager>.Instance.GetWaveIndex();
        int goldZombieWaveIndex = SceneSingleton<GameManager>.Instance.GetGoldZombieWaveIndex();

        int totalTurns = SceneSingleton<GameManager>.Instance.GetTotalTurns();
        int waveTime = SceneSingleton<GameManager>.Instance.GetWaveTime();

        List<int> blockArchiveData = SceneSingleton<TileManager>.Instance.SaveArchiveData();
        List<int> zombieArchiveData = SceneSingleton<ZombieManager>.Instance.SaveArchiveData();

        int coin = SceneSingleton<CoinManager>.Instance.Coin;
        int score = SceneSingleton<ScoreManager>.Instance.GetCurrentScore();

        Dictionary<int, int> skillArchiveData = SceneSingleton<SkillManager>.Instance.GetSkillArchiveData();

        int hammer = SceneSingleton<ItemManager>.Instance.GetItemCount(EItemType.Item_Hammer);

        // These key names are what gets written to storage. Renaming one changes the JSON that
        // LoadArchiveData later deserializes into GameArchiveData.
        Dictionary<string, object> archiveData = new Dictionary<string, object>();
        archiveData.Add("waveIndex", waveIndex);
        archiveData.Add("goldZombieWaveIndex", goldZombieWaveIndex);
        archiveData.Add("totalTurns", totalTurns);
        archiveData.Add("waveTime", waveTime);
        archiveData.Add("blockArchiveData", blockArchiveData);
        archiveData.Add("zombieArchiveData", zombieArchiveData);
        archiveData.Add("coin", coin);
        archiveData.Add("score", score);
        archiveData.Add("skillStatusData", skillArchiveData);
        archiveData.Add("hammer", hammer);

        string saveDataStr = Json.Serialize(archiveData);
        Utility.saveValue(gameArchiveFilePath, saveDataStr);

        Debug.Log("MakeArchiveData:=>:" + saveDataStr);

        // Mission user data is written immediately as well, so every archive save also persists
        // mission data.
        SceneSingleton<MissionManager>.Instance.SaveUserDataImmediate();
    }

    public void ClearArchiveData()
    {
        Utility.resetSavedData(this.gameArchiveFilePath);
    }
}
