/*
 * Tracks the current game's score, along with the high score and highest tower value stored in
 * PlayerPrefs. Start loads the stored values, and AddScore and Reset update the current score
 * label. SaveHighScore and SaveMaxTowerScore write only when the new value is larger.
 */
using UnityEngine;

public class ScoreManager : SceneSingleton<ScoreManager> {

    public UILabel labelHighScore;
    public UILabel labelCurrentScore;

    /// <summary>
    /// Mirrors "max_tower_score" and stays 0 until LoadHighScore finds that key.
    /// </summary>
    private int maxTowerScore = 0;

    private int score;

    // Use this for initialization
    void Start ()
    {
        this.LoadHighScore();
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}


    public void Reset()
    {
        this.score = 0;
        this.labelCurrentScore.text = string.Format("{0:N0}", score);
    }

    public void AddScore(int addScore)
    {
        this.score += addScore;
        this.labelCurrentScore.text = string.Format("{0:N0}", score);
    }

    public void LoadHighScore()
    {
        int highScore = 0;

        if(PlayerPrefs.HasKey("high_score"))
        {
            highScore = PlayerPrefs.GetInt("high_score");
        }

        this.labelHighScore.text = string.Format("{0:N0}", highScore);

        if (PlayerPrefs.HasKey("max_tower_score"))
        {
            this.maxTowerScore = PlayerPrefs.GetInt("max_tower_score");
        }
    }

    public void SaveHighScore()
    {
        int highScore = 0;

        if (PlayerPrefs.HasKey("high_score"))
        {
            highScore = PlayerPrefs.GetInt("high_score");
        }

        // Only a higher score is stored. For example, with 900 stored and a current score of
        // 1,200, it writes 1,200; with 1,500 stored, nothing changes.
        if(this.score > highScore)
        {
            PlayerPrefs.SetInt("high_score", this.score);
            PlayerPrefs.Save();

            highScore = this.score;
            this.labelHighScore.text = string.Format("{0:N0}", highScore);
        }

        // The current score goes to the leaderboard whether or not it beat the stored high score.
        Singleton<SocialPlatformManager>.Instance.ReportScore(this.score, "LEADERBOARD_ID_PLACEHOLDER");
    }

    public void SaveMaxTowerScore()
    {
        if(SceneSingleton<BlockManager>.Instance.GetMaxBlockValue() > this.maxTowerScore)
        {
            PlayerPrefs.SetInt("max_tower_score", SceneSingleton<BlockManager>.Instance.GetMaxBlockValue());
            PlayerPrefs.Save();

            this.maxTowerScore = SceneSingleton<BlockManager>.Instance.GetMaxBlockValue();

            // The event receives log2 of the new maximum minus one, truncated to an int. For
            // example, a block value of 8 gives 3 - 1 = 2.
            SceneSingleton<EventTrackingManager>.Instance.EventMakeTower((int)Mathf.Log(this.maxTowerScore, 2) - 1);
        }
    }

    public int GetCurrentScore()
    {
        return this.score;
    }

    public int GetMaxTowerScore()
    {
        return this.maxTowerScore;
    }
}
