using System.Collections.Generic;

//The saved game GameArchiveManager writes as JSON; the field names are the JSON keys.
public class GameArchiveData
{
    public int waveIndex;
    public int goldZombieWaveIndex;
    public int totalTurns;
    public int waveTime;
    public List<int> blockArchiveData;
    public List<int> zombieArchiveData;
    public int coin;
    public int score;
    public Dictionary<int, int> skillStatusData;
    public int hammer;
}
