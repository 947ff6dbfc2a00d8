/*
 * Runs one round of a tile-merging board game. StartGame resets every manager, then either
 * restores a saved board or seeds two random blocks, and starts the popup chain and the wave
 * timer. Swipes come in through OnUserInputEvent, which asks TileManager to move and merge and
 * counts turns toward turn-based zombie waves, while ZombieWaveTimerCoroutine advances time-based
 * waves once a second. When the blocks finish moving, a NotificationCenter callback checks for
 * success, spawns a random block, damages low blocks and throws a caged zombie onto an empty tile
 * through ThrowZombieCoroutine. ConstructTower and DestroyTower push board snapshots onto an undo
 * stack capped at 50, and Undo pops them. Alert popups are requested by notification, and their
 * close callback routes on a TYPE string to ads, restart or review handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Scene singleton: the rest of the code, and this class itself, reach it through
/// GameManager.Instance.
/// </summary>
public class GameManager : SceneSingleton<GameManager>
{
	public Camera mainCamera;
	public EndingCinema endingCinema;

	#region Game Status
	/// <summary>
	/// Init sets this to 1, and it is reported to achievements when the board reaches the success
	/// condition.
	/// </summary>
	[SerializeField]
	private int stageNo = 0;

	/// <summary>
	/// Keeps the daily bonus to at most one per launch, even when restarts call StartGame again.
	/// Init clears it and MakeDailyBonusPopup sets it.
	/// </summary>
	private bool isAcceptDailyBonusAtCurrentLaunch = false;

	/// <summary>
	/// Index of the current regular wave. LoadNextZombieWaveData increments it, StartGame resets it
	/// to 0 or restores it from the archive, and the tower-continue reward can move it back.
	/// </summary>
	[SerializeField]
	private int waveIndex = 0;
	/// <summary>
	/// Holds the waveIndex at which a gold wave was last inserted, so each qualifying index gets
	/// its gold wave only once.
	/// </summary>
	[SerializeField]
	private int goldZombieWaveIndex = 0;
	/// <summary>
	/// Counts waves started early with the wave button. It is reset per game and read through
	/// GetWaveCallCount.
	/// </summary>
	private int waveCallCount = 0;
	/// <summary>
	/// The wave to jump back to when the tower-continue ad finishes. ShowTowerContinueAdsAlertPopup
	/// sets it to 0 and also uses it for the wave number shown in that popup.
	/// </summary>
	private int rewardWaveIndex = 0;

	/// <summary>
	/// Successful moves since the current wave started. For turn-based waves it is compared against
	/// the wave's Turns. StartCurZombieWaveNLoadNext zeroes it.
	/// </summary>
	[SerializeField]
	private int turnCount = 0;
	/// <summary>
	/// Seconds elapsed in a time-based wave. The timer coroutine increments it once per second, but
	/// only while no wave is running, no popup is open and the game is not over.
	/// </summary>
	private int waveTime = 0;

	/// <summary>
	/// Times greater than 0 makes the wave time-based; otherwise it is turn-based. It stays null in
	/// a fresh tutorial until MakeZombieWaveForTutorial supplies a wave, so neither the timer nor
	/// turn counting can start a wave before then.
	/// </summary>
	[SerializeField]
	private ZombieWaveData curZombieWaveData = null;

	public ZombieWaveCanvas zombieWaveCanvas;

	public GameLifeUI gameLifeUI;
	/// <summary>
	/// The last cage count passed to UpdateGameLife, clamped to ZOMBIE_CAGE_HP.
	/// </summary>
	private int curLife = 0;

	/// <summary>
	/// Undo stack, newest entry last. Each entry holds a "block" list from
	/// TileManager.SaveArchiveData and may also hold a "zombieInCageChange" zombie index. Init
	/// creates it and every StartGame clears it.
	/// </summary>
	[SerializeField]
	private List<Dictionary<string, object>> archiveList;
	#endregion

	public GameObject removeAdButtonObject;
	/// <summary>
	/// Three states: -1 not yet read from PlayerPrefs, 0 no purchase, 1 purchased. Awake sets -1 so
	/// that IsNoAdPurchasedUser loads the value lazily.
	/// </summary>
	public int noAdPurchasedUser;

	/// <summary>
	/// Set when the before-game-over alert is shown. The next block-move end starts ItemManager's
	/// remain check and then clears it.
	/// </summary>
	public bool isNotifyGameOverAlert = false;
	
	public TutorialUI tutorialUi;

	#region Play Data
	/// <summary>
	/// Successful moves over the whole game, restored games included. It is used to rebuild
	/// turnCount on restore and to gate the retry ad at 50 turns.
	/// </summary>
	private int totalTurns = 0;
	/// <summary>
	/// Set in StartGame. UpdateGameDuration subtracts it from the current time to fill
	/// gameDuration.
	/// </summary>
	private DateTime gameStartTime;
	private TimeSpan gameDuration;

	/// <summary>
	/// True once the tower-continue ad reward has been granted in this game; StartGame resets it.
	/// </summary>
	private bool adStartGame = false;
	#endregion

	private float originalCameraSize;
	private Quaternion originalCameraRotation;

	public Animator warTruckAnimator;

	/// <summary>
	/// World position from which each thrown zombie starts its flight.
	/// </summary>
	public GameObject attackStartPoint;

	/// <summary>
	/// Animating blocks all input while a zombie is in flight. GameOver makes GameOver() run only
	/// once and stops the wave timer from counting.
	/// </summary>
	public EGameStatus gameStatus;
	public GameObject zombieThrowTrail;

	/// <summary>
	/// The first three entries are alternative cage visuals; ResetMaxGameLife shows one of them
	/// based on the cage HP.
	/// </summary>
	public List<GameObject> cageList;

	/// <summary>
	/// ZombieWaveTimerCoroutine does nothing until this is true. It becomes true after the first
	/// completed move, or when the player accepts the before-game-over alert.
	/// </summary>
	public bool finishedFirstMove = false;

	/// <summary>
	/// Observers are registered here, in Awake, so they are in place before any Start runs and
	/// posts notifications.
	/// </summary>
	void Awake()
	{
		noAdPurchasedUser = -1;

		if (endingCinema)
		{
			endingCinema.gameObject.SetActive(false);
		}

		// If the NotificationCenter is missing, none of the three handlers is registered, and
		// block-move ends, popup closes and ad results are never handled.
		NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
		if (center != null)
		{
			center.AddObserver(On_BlockManager_AllBlockMoveEnded, Message.BlockManager_AllBlockMoveEnded);
			center.AddObserver(On_Closed_GameAlert_Popup, Message.Closed_GameAlert_Popup);
			center.AddObserver(On_AdsManager_Ads_WatchFinished, Message.AdsManager_Ads_WatchFinished);
		}
	}

	/// <summary>
	/// Init must run first: it creates archiveList, which StartGame clears, and it subscribes the
	/// input handler.
	/// </summary>
	void Start () 
	{
		Init();
		StartGame(true);
	}

	void Update ()
	{
	}

	/// <summary>
	/// Removes the input subscription made in Init, so the controller no longer calls into this
	/// destroyed manager.
	/// </summary>
	void OnDestroy()
	{
		SceneSingleton<UserInputController>.Instance.eventDeleage -= OnUserInputEvent;
	}

	/// <summary>
	/// On resume (pauseStatus false), shows the PauseVideo ad unless an ad itself caused the pause.
	/// The isOutOfFocusForAds flag marks that case and is reset here. If the ad is not ready, it is
	/// loaded for a later resume.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		Debug.Log("OnApplicationPause ::" + pauseStatus);

		if (!pauseStatus)
		{
			if (AdsManager.Instance.isOutOfFocusForAds)
			{
				AdsManager.Instance.isOutOfFocusForAds = false;
			}
			else
			{
				if (AdsManager.Instance.IsReady("PauseVideo"))
				{
					AdsManager.Instance.ShowAds("PauseVideo");
				}
				else
				{
					AdsManager.Instance.LoadAd("PauseVideo");
				}
			}
		}
	}

	/// <summary>
	/// Losing focus saves the game, and StartGame(true) loads that save. Nothing is saved while the
	/// ending cinema is visible, that is, after game over, or in tutorial mode.
	/// </summary>
	public void OnApplicationFocus(bool focused)
	{
		if (!focused)
		{
			if (endingCinema != null && endingCinema.gameObject.activeSelf)
			{
				return;
			}

			if(GameArchiveManager.Instance != null && !TutorialManager.Instance.tutorialMode)
			{
				GameArchiveManager.Instance.SaveArchiveData();
			}
		}
	}

	/// <summary>
	/// whenAppLaunch is true only when called from Start, so only a fresh launch restores the
	/// archive. ReStartGame passes false, so a restart always begins a new board.
	/// </summary>
	private void StartGame(bool whenAppLaunch)
	{
		if(UIControlManager.Instance != null)
		{
			UIControlManager.Instance.ShowAll();
		}
		TileManager.Instance.Reset();
		BlockManager.Instance.Reset();
		ZombieManager.Instance.Reset();
		ScoreManager.Instance.Reset();
		CoinManager.Instance.Reset();
		SkillManager.Instance.Reset();
		ItemManager.Instance.Reset();
		GameSpeedManager.Instance.Reset();
		MissionManager.Instance.Reset(whenAppLaunch);
		MissionUIManager.Instance.Reset();
		CameraEffectController.Instance.Reset();
		TutorialManager.Instance.Reset();
		AdsManager.Instance.Reset();
		// Every field of the round is zeroed before any restore, so a missing or null archive
		// still leaves a consistent new game.
		gameStatus = EGameStatus.Idle;
		this.isNotifyGameOverAlert = false;

		this.waveIndex = 0;
		this.goldZombieWaveIndex = 0;
		this.rewardWaveIndex = 0;
		this.curLife = 0;
		this.ResetMaxGameLife();
		this.turnCount = 0;
		this.waveTime = 0;
		this.totalTurns = 0;
		this.waveCallCount = 0;
		adStartGame = false;

		gameStartTime = DateTime.Now;

		finishedFirstMove = false;

		bool restoredGame = false;

		// The tutorial never restores, even when a save exists.
		if(whenAppLaunch && !TutorialManager.Instance.tutorialMode)
		{
			GameArchiveData archiveData = GameArchiveManager.Instance.LoadArchiveData();
			
			if(archiveData != null)
			{
				totalTurns = archiveData.totalTurns;

				waveIndex = archiveData.waveIndex;
				goldZombieWaveIndex = archiveData.goldZombieWaveIndex;
				// Clamps a saved index to the last table entry. With 12 waves and a saved
				// waveIndex of 15, wave 11 is used again.
				int lastWaveIndex = Singleton<GameDataManager>.Instance.GetAllZombieWaveDataList().Count - 1;
				this.curZombieWaveData = Singleton<GameDataManager>.Instance.GetZombieWaveData(Math.Min(waveIndex, lastWaveIndex));
				
				// For a time-based wave, the saved seconds are restored and a negative value
				// becomes 0.
				if(curZombieWaveData.Times > 0)
				{
					this.waveTime = archiveData.waveTime;

					if(waveTime < 0)
					{
						this.waveTime = 0;
					}
					
					zombieWaveCanvas.SetTime(curZombieWaveData, curZombieWaveData.Index, curZombieWaveData.Times, waveTime);
				}
				else
				{
					// Only totalTurns is saved, so the turns in the current wave are rebuilt by
					// subtracting each earlier wave's Turns. With totalTurns 47, Turns of 20 and
					// 20 for waves 0 and 1, and waveIndex 2, turnCount becomes 7. If the earlier
					// waves add up to more than totalTurns, for example when waves were started
					// early, the result is clamped to 0.
					int turnCountForWave = totalTurns;

					for(int i = 0; i < archiveData.waveIndex; i++)
					{
						ZombieWaveData zombieWaveData = Singleton<GameDataManager>.Instance.GetZombieWaveData(Math.Min(i, lastWaveIndex));
						turnCountForWave -= zombieWaveData.Turns;
					}

					if(turnCountForWave < 0)
					{
						turnCountForWave = 0;
					}
					turnCount = turnCountForWave;

					zombieWaveCanvas.Set(curZombieWaveData, curZombieWaveData.Index, curZombieWaveData.Turns, turnCount);
				}

				zombieWaveCanvas.UpdateRewardCondition(curZombieWaveData.Index);

				//복구 
				TileManager.Instance.RestoreArchiveData(archiveData.blockArchiveData);
				ZombieManager.Instance.RestoreArchiveData(archiveData.zombieArchiveData);
				SkillManager.Instance.RestoreArchiveData(archiveData.skillStatusData);
				CoinManager.Instance.SetCoin(archiveData.coin);
				ScoreManager.Instance.AddScore(archiveData.score);
				ItemManager.Instance.AddItem(EItemType.Item_Hammer, archiveData.hammer);

				// The life bar is rebuilt from the zombies restored into the cage.
				gameLifeUI.Set(PassiveData.ZOMBIE_CAGE_HP, ZombieManager.Instance.GetZombieCountInCage());

				restoredGame = true;
			}
		}

		if (!restoredGame)
		{
			if (TutorialManager.Instance.tutorialMode)
			{
				// The tutorial starts with no wave data; TutorialManager later supplies one
				// through MakeZombieWaveForTutorial.
				curZombieWaveData = null;
				TutorialManager.Instance.StartTutorial();
			}
			else
			{
				// waveIndex is 0 here, because it was reset above.
				this.curZombieWaveData = Singleton<GameDataManager>.Instance.GetZombieWaveData(waveIndex);

				if(curZombieWaveData.Times > 0)
				{ 
					zombieWaveCanvas.SetTime(curZombieWaveData, curZombieWaveData.Index, curZombieWaveData.Times, waveTime);
				}
				else
				{
					zombieWaveCanvas.Set(curZombieWaveData, curZombieWaveData.Index, curZombieWaveData.Turns, turnCount);
				}

				zombieWaveCanvas.UpdateRewardCondition(0);

				//create block
				for (int i = 0; i < 2; i++)
				{
					// Two random starting blocks go on empty tiles. A failure is only logged by
					// MakeNewBlockOnEmptyTile.
					MakeNewBlockOnEmptyTile();
				}

				SceneSingleton<UserDataTrackingManager>.Instance.PlayCount();
			}
		}

		// Clearing the stack keeps Undo from reaching back into a previous game or to a point
		// before the restored board.
		archiveList.Clear();

		ItemManager.Instance.UpdateItemButtonStatus();

		if(!TutorialManager.Instance.tutorialMode)
		{
			// A restored game skips the tower-continue offer. Neither coroutine is started in
			// tutorial mode.
			this.StartCoroutine("PopupAutoCreateCoroutine", restoredGame);
			
			//Start Zombie Timer
			this.StopCoroutine("ZombieWaveTimerCoroutine");
			// The timer was stopped by name just before this, so repeated StartGame calls never
			// leave two timer loops running. Both coroutines are started by string name so they
			// can be stopped by name.
			this.StartCoroutine("ZombieWaveTimerCoroutine");
		}
	}

	/// <summary>
	/// Hides the ending cinema first, because GameOver shows it and OnUserInputEvent ignores all
	/// input while it is active.
	/// </summary>
	public void ReStartGame()
	{
		if(endingCinema)
		{
			endingCinema.gameObject.SetActive(false);
		}

		StartGame(false);
	}

	public void GameOver()
	{
		// The early return keeps scores, sound, the cinema and the notification from happening
		// twice.
		if(gameStatus == EGameStatus.GameOver)
		{
			return;
		}

		gameStatus = EGameStatus.GameOver;
		
		ScoreManager.Instance.SaveHighScore();
		ScoreManager.Instance.SaveMaxTowerScore();

		GameManager.Instance.UpdateGameDuration();
		// Returns the game speed to normal in case game-over speed was active.
		GameSpeedManager.Instance.Reset();

		gameLifeUI.StopDangerAnimation();

		GameSceneSound.Instance.PlaySound(EGameSceneSound.GameOverFail);
		
		// If no cinema is assigned, PlayEndingCinema sends the game-over popup with result "fail"
		// directly.
		GameManager.Instance.PlayEndingCinema();

		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_GameOver);
	}

	/// <summary>
	/// One-time setup per scene, run from Start before the first StartGame.
	/// </summary>
	private void Init()
	{
		BgmSoundManager.Instance.PlayBGMWithType(BgmSoundManager.EBgm.NormalGame);

		Singleton<SocialPlatformManager>.Instance.InitSocialPlatform();

		SceneSingleton<UserInputController>.Instance.eventDeleage += OnUserInputEvent;

		this.archiveList = new List<Dictionary<string, object>>();

		stageNo = 1;

		isAcceptDailyBonusAtCurrentLaunch = false;
	}

	/// <summary>
	/// Puts a block with the given value at (row, col), sending any existing block back to the
	/// pool. It returns false, without touching the tile, when the tile does not exist or the block
	/// cannot be created.
	/// </summary>
	public bool MakeBlockOnTile(int row, int col, int value)
	{
		Tile targetTile = TileManager.Instance.GetTile(new Vector2(row, col));
		if(targetTile == null)
		{ 
			Debug.Log("Not Exist that Tile!!");
			return false;
		}
		Debug.Log(targetTile.name);

		Block block = BlockManager.Instance.CreateBlock(value);

		if(block == null)
		{
			Debug.Log("Fail to create block");
			return false;
		}

		if(targetTile.CurrentBlock != null)
		{
			GameObjectPool.Destroy(targetTile.CurrentBlock.gameObject);
		}
		// Clears the tile's reference to the destroyed block before the new one is assigned.
		targetTile.MakeEmpty();

		block.transform.localPosition = targetTile.transform.localPosition;
		targetTile.SetBlock(block);

		return true;
	}
	
	/// <summary>
	/// Used for the tower-continue reward. It returns false on a full board, and it registers the
	/// block's value under the build_tower passive mission key.
	/// </summary>
	private bool MakeRewardBlockOnEmptyTile(int value)
	{
		Tile targetTile = TileManager.Instance.GetEmptyTile();
		
		if(targetTile == null)
		{   
			Debug.Log("Not Exist Empty Tile!!");
			return false;
		}
		Debug.Log(targetTile.name);
		
		Block block = BlockManager.Instance.CreateBlock(value);
		
		if(block == null)
		{
			Debug.Log("Fail to create Random block");
			return false;
		}
		MissionManager.Instance.AddPassiveConditionKey("build_tower", block.Value.ToString());

		block.transform.localPosition = targetTile.transform.localPosition;
		targetTile.SetBlock(block);
		
		return true;
	}

	/// <summary>
	/// BlockManager chooses the random value. A false return on a full board makes
	/// On_BlockManager_AllBlockMoveEnded stop that turn before damage and the zombie throw.
	/// </summary>
	private bool MakeNewBlockOnEmptyTile()
	{
		Tile targetTile = TileManager.Instance.GetEmptyTile();

		if(targetTile == null)
		{  
			Debug.Log("Not Exist Empty Tile!!");
			return false;
		}

		Block block = BlockManager.Instance.CreateRandomBlock();
		
		if(block == null)
		{
			Debug.Log("Fail to create Random block");
			return false;
		}

		block.transform.localPosition = targetTile.transform.localPosition;
		targetTile.SetBlock(block);
		
		return true;
	}

	/// <summary>
	/// If there is no empty tile or the cage is empty, nothing happens and gameStatus is unchanged.
	/// Otherwise gameStatus becomes Animating, which blocks input until ThrowZombieCoroutine sets
	/// it back to Idle. The zombie block appears only when the coroutine ends, but the life bar
	/// shows the new, smaller cage count at once.
	/// </summary>
	private void MakeZombieBlockOnEmptyTile()
	{
		Tile targetTile = TileManager.Instance.GetEmptyTile();

		if(targetTile == null)
		{  
			Debug.Log("Not Exist Empty Tile!!");
			return;
		}

		Zombie zombie = ZombieManager.Instance.GetZombieInCage();
		if(zombie == null)
		{
			return;
		}

		Debug.Log(targetTile.name);

		gameStatus = EGameStatus.Animating;

		this.warTruckAnimator.Play("Throw");

		ZombieThrowData zombieThrowData = new ZombieThrowData();
		zombieThrowData.zombie = zombie;
		zombieThrowData.targetTile = targetTile;

		this.StartCoroutine("ThrowZombieCoroutine", zombieThrowData);

		GameManager.Instance.UpdateGameLife(ZombieManager.Instance.GetZombieCountInCage());
	}


	/// <summary>
	/// Tutorial version that throws at a fixed tile and clears that tile first. It returns 0 when
	/// there is no tutorial zombie, and otherwise the thrown zombie's value.
	/// </summary>
	public int MakeZombieBlockForTutorial(int row, int col)
	{
		Tile targetTile = TileManager.Instance.GetTile(new Vector2(row, col));

		Zombie zombie = ZombieManager.Instance.GetZombieInCageForTutorial();
		if(zombie == null)
		{
			return 0;
		}
		
		if(targetTile.CurrentBlock != null)
		{
			GameObjectPool.Destroy(targetTile.CurrentBlock.gameObject);
		}
		targetTile.MakeEmpty();

		gameStatus = EGameStatus.Animating;
		
		this.warTruckAnimator.Play("Throw");
		
		ZombieThrowData zombieThrowData = new ZombieThrowData();
		zombieThrowData.zombie = zombie;
		zombieThrowData.targetTile = targetTile;
		
		this.StartCoroutine("ThrowZombieCoroutine", zombieThrowData);
		
		GameManager.Instance.UpdateGameLife(ZombieManager.Instance.GetZombieCountInCage());

		return zombie.Value;
	}

	/// <summary>
	/// Pushes a board snapshot and drops the oldest entries so that at most 50 remain. At 51
	/// entries, RemoveRange(0, 1) removes the first one.
	/// </summary>
	public void MakeTileArchiveData()
	{
		List<int> blockIdxList = TileManager.Instance.SaveArchiveData();
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("block", blockIdxList);

		this.archiveList.Add(dic);

		if(this.archiveList.Count > 50)
		{
			archiveList.RemoveRange(0, this.archiveList.Count - 50);
		}
	}

	/// <summary>
	/// ThrowZombieCoroutine calls this after a landing, so that undoing the newest snapshot also
	/// returns that zombie to the cage. Only the first change is kept per snapshot, and it does
	/// nothing when the stack is empty.
	/// </summary>
	public void AddToCageZombieChangeToLastArchiveData(Zombie cageZombie)
	{
		if(this.archiveList == null || this.archiveList.Count == 0)
		{
			return;
		}

		Dictionary<string, object> dic = this.archiveList[this.archiveList.Count-1];

		if(dic == null)
		{
			return;
		}
		
		if(!dic.ContainsKey("zombieInCageChange"))
		{
			dic.Add("zombieInCageChange", cageZombie.Index);
		}
	}

	public bool CanUndo()
	{
		if(this.archiveList == null || this.archiveList.Count == 0)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Pops the newest snapshot: it restores the board, then the cage zombie if one was recorded.
	/// The casts rely on the types stored by MakeTileArchiveData (List&lt;int&gt;) and
	/// AddToCageZombieChangeToLastArchiveData (a boxed int).
	/// </summary>
	public void Undo()
	{
		if(!CanUndo())
		{
			return;
		}

		Dictionary<string, object> dic = this.archiveList[this.archiveList.Count-1];

		List<int> blockIdxList = (List<int>)dic["block"];
		TileManager.Instance.RestoreArchiveData(blockIdxList);

		if(dic.ContainsKey("zombieInCageChange"))
		{
			int idx = (int)dic["zombieInCageChange"];
			ZombieManager.Instance.RestoreZombieInCageArchiveData(idx);
		}

		this.archiveList.RemoveAt(this.archiveList.Count-1);
	}

	/// <summary>
	/// Doubles the block on the tile, so a value of 8 becomes 16. An empty tile, the maximum value
	/// and negative values are rejected.
	/// </summary>
	public bool ConstructTower(Tile targetTile)
	{
		Block selectedBlock = targetTile.CurrentBlock;

		if(selectedBlock == null)
		{
			return false;
		}

		int selectedBlockType = selectedBlock.Value;

		if(selectedBlockType == BlockManager.Instance.GetMaxBlockValue() || selectedBlockType < 0)
		{
			//max block size
			return false;
		}

		Block newBlock = BlockManager.Instance.CreateBlock(selectedBlockType*2);

		if(newBlock == null)
		{
			Debug.LogError("Fail to create Random block");
			return false;
		}
		
		// The snapshot is taken only after the new block was created, so a failed attempt leaves
		// no undo entry.
		GameManager.Instance.MakeTileArchiveData();
		GameObjectPool.Destroy(selectedBlock.gameObject);
		
		newBlock.transform.localPosition = targetTile.transform.localPosition;
		targetTile.SetBlock(newBlock);

		CameraEffectController.Instance.ZoomInTarget(newBlock.gameObject);

		return true;
	}

	/// <summary>
	/// Snapshots the board, then returns the block to the pool and empties the tile. It returns
	/// false for an empty tile.
	/// </summary>
	public bool DestroyTower(Tile targetTile)
	{
		Block selectedBlock = targetTile.CurrentBlock;
		
		if(selectedBlock == null)
		{
			return false;
		}

		GameManager.Instance.MakeTileArchiveData();
		GameObjectPool.Destroy(selectedBlock.gameObject);
		targetTile.MakeEmpty();
		
		return true;
	}

	/// <summary>
	/// Only an exact match with RemoveAdButton.NO_AD_KEY counts as purchased. A missing key or any
	/// other stored string gives 0.
	/// </summary>
	public void LoadNoAdPurchasedUser()
	{
		if(PlayerPrefs.HasKey("no_ad"))
		{
			string state = PlayerPrefs.GetString("no_ad");
			if(state.Equals(RemoveAdButton.NO_AD_KEY))
			{
				noAdPurchasedUser = 1;
			}
			else
			{
				noAdPurchasedUser = 0;
			}
		}
		else
		{
			noAdPurchasedUser = 0;
		}
	}

	public bool IsNoAdPurchasedUser()
	{
		if(noAdPurchasedUser == -1)
		{
			LoadNoAdPurchasedUser();
		}
		return noAdPurchasedUser == 1 ? true : false;
	}

	/// <summary>
	/// Writes and saves the flag, caches it as 1 and hides the remove-ad button.
	/// </summary>
	public void SetNoAdPurchasedUser()
	{
		PlayerPrefs.SetString("no_ad", RemoveAdButton.NO_AD_KEY);
		PlayerPrefs.Save();
		noAdPurchasedUser = 1;

		removeAdButtonObject.SetActive(false);
	}

	/// <summary>
	/// The TYPE values sent by these Show methods match the ones On_Closed_GameAlert_Popup branches
	/// on. This one also marks the alert as shown for the next move-end.
	/// </summary>
	public void ShowGameOverAlertPopup()
	{
		this.isNotifyGameOverAlert = true;

		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("callbackParamKey", "TYPE");
		dic.Add("callbackParamValue", "ALERT_BEFORE_GAMEOVER");

		dic.Add("title", Localization.Get("alert"));
		dic.Add("message", Localization.Get("before_gameover_alert_message"));
		dic.Add("alertType", GameAlertPopup.EAlertType.TYPE_OK);

		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_GameAlert_Popup, dic);
	}

	/// <summary>
	/// A YES/NO alert; accepting it in the close handler leads to ReStartGame.
	/// </summary>
	public void ShowRestartAlertPopup()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("callbackParamKey", "TYPE");
		dic.Add("callbackParamValue", "ALERT_BEFORE_RESTART");
		
		dic.Add("title", Localization.Get("alert"));
		dic.Add("message", Localization.Get("before_restart_alert_message"));
		dic.Add("alertType", GameAlertPopup.EAlertType.TYPE_YESNO);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_GameAlert_Popup, dic);
	}

	/// <summary>
	/// Offers an item reward for watching an ad, and reports tracking code 2 for the popup.
	/// </summary>
	public void ShowRewardAdsAlertPopup()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("callbackParamKey", "TYPE");
		dic.Add("callbackParamValue", "ALERT_REWARD_ADS");

		dic.Add("title", Localization.Get("reward"));
		dic.Add("message", Localization.Get("reward_ads_alert_message"));
		dic.Add("alertType", GameAlertPopup.EAlertType.TYPE_YESNO);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_GameAlert_Popup, dic);

		SceneSingleton<EventTrackingManager>.Instance.EventRewardAdPopup(2);
	}

	public void ShowReviewRequestPopup()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("callbackParamKey", "TYPE");
		dic.Add("callbackParamValue", "ALERT_REVIEW_REQUEST");

		dic.Add("title", Localization.Get("review_popup_button"));
		dic.Add("message", Localization.Get("review_popup_title"));
		dic.Add("alertType", GameAlertPopup.EAlertType.TYPE_YESNO);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_GameAlert_Popup, dic);
	}

	/// <summary>
	/// The close handler takes no action for either answer to this alert.
	/// </summary>
	public void ShowLastZombieWaveAlertPopup()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("callbackParamKey", "TYPE");
		dic.Add("callbackParamValue", "ALERT_LAST_ZOMBIE_WAVE");
		
		dic.Add("title", Localization.Get("alert"));
		dic.Add("message", Localization.Get("last_zombie_wave_alert_message"));
		dic.Add("alertType", GameAlertPopup.EAlertType.TYPE_YESNO);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_GameAlert_Popup, dic);
	}

	public void ShowTutorialMoreChanceAlertPopup()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("callbackParamKey", "TYPE");
		dic.Add("callbackParamValue", "ALERT_TUTORIAL_MORE_CHANCE");
		
		dic.Add("title", Localization.Get("alert"));
		dic.Add("message", Localization.Get("tutorial_more_chance_alert_message"));
		dic.Add("alertType", GameAlertPopup.EAlertType.TYPE_OK);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_GameAlert_Popup, dic);
	}

	/// <summary>
	/// The reward block is half the best tower score, so 1024 gives 512. The wave placeholder is
	/// filled in one-based, so rewardWaveIndex 0 shows as wave 1.
	/// </summary>
	public void ShowTowerContinueAdsAlertPopup()
	{
		int maxValue = ScoreManager.Instance.GetMaxTowerScore();
		int rewardBlockValue = maxValue/2;
		
		rewardWaveIndex = 0;
		SceneSingleton<EventTrackingManager>.Instance.EventRewardAdPopup(1);
		
		string message = Localization.Get("tower_continue_ads_alert_message");
		message = message.Replace("{level}", BlockManager.GetTowerLvFromValue(rewardBlockValue).ToString());
		message = message.Replace("{wave}", (rewardWaveIndex+1).ToString());
		
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("callbackParamKey", "TYPE");
		dic.Add("callbackParamValue", "ALERT_TOWER_CONTINUE_ADS");
		dic.Add("title", Localization.Get("special_reward"));
		dic.Add("message", message);
		dic.Add("alertType", GameAlertPopup.EAlertType.TYPE_YESNO);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_GameAlert_Popup, dic);
	}

	/// <summary>
	/// Maps the item type to its localized title. A type not listed here leaves the title empty in
	/// the message.
	/// </summary>
	public void ShowRewardResultPopup(EItemType itemType, int count)
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("callbackParamKey", "TYPE");
		dic.Add("callbackParamValue", "ALERT_REWARD_RESULT");
		
		dic.Add("title", Localization.Get("reward"));
		
		string message = Localization.Get("reward_ads_result_message");
		string rewardTitle = string.Empty;
		if(itemType == EItemType.Item_Undo)
		{
			rewardTitle = Localization.Get("item_undo_title");
		}
		else if(itemType == EItemType.Item_Constructor)
		{
			rewardTitle = Localization.Get("item_constructor_title");
		}
		else if(itemType == EItemType.Item_Cleaner)
		{
			rewardTitle = Localization.Get("item_cleaner_title");
		}
		else if(itemType == EItemType.Item_Vaccine)
		{
			rewardTitle = Localization.Get("item_vaccine_title");
		}
		else if(itemType == EItemType.Item_Hammer)
		{
			rewardTitle = Localization.Get("item_hammer_title");
		}
		
		message = message.Replace("{reward_title}", rewardTitle);
		message = message.Replace("{reward_count}", count.ToString());
		
		dic.Add("message", message);
		dic.Add("alertType", GameAlertPopup.EAlertType.TYPE_OK);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_GameAlert_Popup, dic);
	}

	/// <summary>
	/// Tells the player no ad could be shown, and reports tracking code 2.
	/// </summary>
	public void ShowNoAdsAlertPopup()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("callbackParamKey", "TYPE");
		dic.Add("callbackParamValue", "ALERT_NO_ADS");
		
		dic.Add("title", Localization.Get("alert"));
		dic.Add("message", Localization.Get("no_ads_alert_message"));
		dic.Add("alertType", GameAlertPopup.EAlertType.TYPE_OK);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_GameAlert_Popup, dic);

		SceneSingleton<EventTrackingManager>.Instance.EventRewardAdPopup(2);
	}

	public void ShowTutorialUI(ETutoralType tutorialType)
	{
		if(tutorialUi == null)
		{
			return;
		}
		tutorialUi.SetTutorialType(tutorialType);
	}

	/// <summary>
	/// Sends the item and amount to the daily bonus popup.
	/// </summary>
	public void ShowDailyBonusPopup(EItemType itemType, int count)
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("itemType", itemType);
		dic.Add("amount", count);

		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_DailyBonus_Popup, dic);
	}

	public int GetTotalTurns()
	{
		return this.totalTurns;
	}

	public int GetWaveTime()
	{
		return this.waveTime;
	}

	/// <summary>
	/// 90 minutes gives "01h 30m 00s", 5 min 7 s gives "05m 07s" and 42 s gives "42s". The hour
	/// field uses the truncated TotalHours, so durations over a day keep counting in hours.
	/// </summary>
	public string GetGameDuration()
	{
		if(gameDuration.TotalHours > 1)
		{
			return string.Format("{0:D2}h {1:D2}m {2:D2}s", (int)gameDuration.TotalHours, gameDuration.Minutes, gameDuration.Seconds);
		}
		else if(gameDuration.TotalMinutes > 1)
		{
			return string.Format("{0:D2}m {1:D2}s", gameDuration.Minutes, gameDuration.Seconds);
		}
		else
		{
			return string.Format("{0:D2}s", gameDuration.Seconds);
		}
	}

	public int GetWaveIndex()
	{
		return waveIndex;
	}

	public int GetGoldZombieWaveIndex()
	{
		return goldZombieWaveIndex;
	}

	public int GetWaveCallCount()
	{
		return waveCallCount;
	}

	public bool IsAdStartGame()
	{
		return this.adStartGame;
	}

	/// <summary>
	/// Snapshots the time elapsed since StartGame; GetGameDuration formats the last snapshot.
	/// </summary>
	public void UpdateGameDuration()
	{
		this.gameDuration = DateTime.Now.Subtract(this.gameStartTime);
	}

	public void PlayEndingCinema()
	{
		if(endingCinema)
		{
			endingCinema.gameObject.SetActive(true);
		}
		else
		{
			Dictionary<string, object> userInfo = new Dictionary<string, object>();
			userInfo.Add("result", "fail");
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_GameOver_Popup, userInfo);
		}
	}

	/// <summary>
	/// Opens the tutorial popup only the first time ever, recorded in PlayerPrefs. The return value
	/// tells PopupAutoCreateCoroutine whether to wait for a popup.
	/// </summary>
	public bool MakeTutorialPopup()
	{
		if(!PlayerPrefs.HasKey("tutorial_popup_show"))
		{
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_Tutorial_Popup);
			PlayerPrefs.SetInt("tutorial_popup_show", 1);
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Gives at most one bonus per launch, and none when the stored day-of-year equals today's.
	/// </summary>
	public bool MakeDailyBonusPopup()
	{
		if(this.isAcceptDailyBonusAtCurrentLaunch)
		{
			return false;
		}
		
		if(PlayerPrefs.HasKey("last_daily_bonus_day"))
		{
			int result = PlayerPrefs.GetInt("last_daily_bonus_day");
			if (result == DateTime.Now.DayOfYear)
			{
				return false;
			}
		}
		
		// The integer Range excludes its upper bound, so the count is 1 or 2.
		int rewardItemCount = UnityEngine.Random.Range(1, 3);
		int rewardItemIndex = UnityEngine.Random.Range(0, 4);	//0~3 까지의 값중 하나
		this.ShowDailyBonusPopup((EItemType)rewardItemIndex, rewardItemCount);
		
		PlayerPrefs.SetInt("last_daily_bonus_day", DateTime.Now.DayOfYear);
		PlayerPrefs.Save();
		
		this.isAcceptDailyBonusAtCurrentLaunch = true;
		
		return true;
	}

	/// <summary>
	/// The continue offer is made only when the best tower score is at least 512.
	/// </summary>
	public bool MakeTowerContinuePopup()
	{
		int maxValue = ScoreManager.Instance.GetMaxTowerScore();
		if(maxValue >= 512)
		{
			this.ShowTowerContinueAdsAlertPopup();
			return true;
		}
		return false;
	}

	public bool ShowCurrentMissionUI()
	{
		return MissionUIManager.Instance.ShowCurrentMissionUI(true);
	}

	/// <summary>
	/// Zeroes both wave counters so the next wave counts from zero, then tells ZombieManager to
	/// start the current wave. It does not load the next wave's data itself.
	/// </summary>
	public void StartCurZombieWaveNLoadNext()
	{
		this.turnCount = 0;
		this.waveTime = 0;

		ZombieManager.Instance.StartZombieWave();
	}

	/// <summary>
	/// When GOLD_ZOMBIE_CHANCE is above 0, waveIndex is a multiple of it and no gold wave has yet
	/// been inserted for that index, a gold wave is loaded without advancing waveIndex; the next
	/// call then advances. With a chance of 5 at waveIndex 5, the first call loads gold and the
	/// second moves on to 6. Index 0 gets no gold wave, because goldZombieWaveIndex also starts at
	/// 0.
	/// </summary>
	public void LoadNextZombieWaveData()
	{
		ZombieWaveData zombieWaveData = null;
		if(PassiveData.GOLD_ZOMBIE_CHANCE > 0 && (waveIndex%PassiveData.GOLD_ZOMBIE_CHANCE == 0) && this.goldZombieWaveIndex != waveIndex)
		{
			this.goldZombieWaveIndex = waveIndex;
			zombieWaveData = Singleton<GameDataManager>.Instance.GetGoldZombieWaveData();
		}
		else
		{
			this.waveIndex++;
			zombieWaveData = Singleton<GameDataManager>.Instance.GetZombieWaveData(waveIndex);
		}

		// If the data lookup returns null, the current wave data and canvas are left as they were.
		if(zombieWaveData != null)
		{
			this.curZombieWaveData = zombieWaveData;
			zombieWaveCanvas.UpdateRewardCondition(waveIndex);
			
			if(zombieWaveData.Times > 0)
			{
				this.zombieWaveCanvas.SetTime(curZombieWaveData, waveIndex, curZombieWaveData.Times, this.waveTime);
			}
			else
			{
				this.zombieWaveCanvas.Set(curZombieWaveData, this.waveIndex, curZombieWaveData.Turns, this.turnCount);
			}
		}
	}

	public ZombieWaveData GetCurrentZombieWaveData()
	{
		return curZombieWaveData;
	}

	/// <summary>
	/// The data is always replaced, but a new wave starts only when none is already running.
	/// </summary>
	public void MakeZombieWaveForTutorial(ZombieWaveData tutorialZombieWaveData)
	{
		this.curZombieWaveData = tutorialZombieWaveData;

		if (ZombieManager.Instance.doingZombieWave)
		{
			return;
		}
		
		StartCurZombieWaveNLoadNext();
	}

	/// <summary>
	/// Shows cage 0 when the HP is below 7, cage 1 for 7 to 9, and cage 2 for 10 and above. With
	/// fewer than three cages the visuals are left untouched.
	/// </summary>
	public void ResetMaxGameLife()
	{
		this.gameLifeUI.Reset(PassiveData.ZOMBIE_CAGE_HP);
		if(this.cageList.Count >= 3)
		{
			for (int i = 0; i < this.cageList.Count; i++)
			{
				this.cageList[i].SetActive(false);
			}
			
			if(PassiveData.ZOMBIE_CAGE_HP < 7)
			{
				this.cageList[0].SetActive(true);
			}
			else if(PassiveData.ZOMBIE_CAGE_HP < 10)
			{
				this.cageList[1].SetActive(true);
			}
			else
			{
				this.cageList[2].SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// The count is clamped to the cage HP: with an HP of 6, a value of 8 is shown as 6.
	/// </summary>
	public void UpdateGameLife(int curLife)
	{
		this.curLife = curLife;
		if(this.curLife > PassiveData.ZOMBIE_CAGE_HP)
		{
			this.curLife = PassiveData.ZOMBIE_CAGE_HP;
		}
		this.gameLifeUI.Set(PassiveData.ZOMBIE_CAGE_HP, this.curLife);
	}

	/// <summary>
	/// Input is ignored while a zombie is in flight, a popup is open or the ending cinema is
	/// showing.
	/// </summary>
	public void OnUserInputEvent(UserInputController.EDragStatus status, Vector3 vecDirection)
	{
	    if (gameStatus == EGameStatus.Animating) 
		{
			return;
		}

		if (PopupManager.Instance.currentPopup != null)
		{
			return;
		}

		if(endingCinema != null && endingCinema.gameObject.activeSelf)
		{
			return;
		}

		// On Touched, vecDirection is treated as a screen position for ScreenPointToRay; on
		// DragEnded it is used as a drag direction.
		if(status == UserInputController.EDragStatus.Touched)
		{
			if(ItemManager.Instance.IsTowerSelectItemMode())
			{
				Ray ray = Camera.main.ScreenPointToRay(vecDirection);
				
				RaycastHit hit;
				// The raycast reaches 1000 units and needs a collider on the tile object.
				if (Physics.Raycast(ray, out hit, 1000f))
				{
					Tile hitTile = hit.transform.gameObject.GetComponent<Tile>();
					
					if (hitTile != null && !hitTile.IsEmpty())
					{
						Debug.Log("Hit Tile !!-> " + hitTile);
						
						// Both item branches return whether or not they succeed, but the item is
						// consumed only on success.
						if(ItemManager.Instance.GetItemTypeForTowerSelectMode() == EItemType.Item_Constructor)
						{
							//총체적 업그레이드
							if (GameManager.Instance.ConstructTower(hitTile))
							{
								GameSceneSound.Instance.PlaySound(EGameSceneSound.ItemConstructor);
								MissionManager.Instance.Check("use_constructer", hitTile.CurrentBlock.Value.ToString(), string.Empty);
								ItemManager.Instance.CompleteUseItemAtSelectedMode(ItemManager.Instance.GetItemTypeForTowerSelectMode());
							}
							return;
						}
						else if(ItemManager.Instance.GetItemTypeForTowerSelectMode() == EItemType.Item_Hammer)
						{
							//파괴
							Block fixedBlock = hitTile.CurrentBlock;
							// The block is captured before DestroyTower empties the tile, because
							// its Value is still needed for the mission checks below.
							if (GameManager.Instance.DestroyTower(hitTile))
							{
								GameSceneSound.Instance.PlaySound(EGameSceneSound.ItemConstructor);

								if (GameSpeedManager.Instance.isGameOverSpeed)
								{
									GameSpeedManager.Instance.Reset();
								}

								MissionManager.Instance.Check("use_hammer", fixedBlock.Value.ToString(), string.Empty);
								// Negative values are checked against the EQUAL_OR_LESS_THEN
								// mission condition as well.
								if (fixedBlock.Value < 0)
								{ 
									MissionManager.Instance.Check("use_hammer", MissionData.EQUAL_OR_LESS_THEN, fixedBlock.Value);
								}
								ItemManager.Instance.CompleteUseItemAtSelectedMode(ItemManager.Instance.GetItemTypeForTowerSelectMode());
							}
							return;
						}
					}
				}
			}
			else
			{
				//take reward ads object
				Ray ray = Camera.main.ScreenPointToRay(vecDirection);
				
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 1000f))
				{
					// Tapping a reward object outside item mode opens the reward-ad offer.
					RewardAdsObject rewardAdsObject = hit.transform.gameObject.GetComponent<RewardAdsObject>();
					if (rewardAdsObject != null)
					{
						Debug.Log("Hit RewardAdsObject !!-> " + rewardAdsObject);
						
						ShowRewardAdsAlertPopup();
					}
				}
			}
		}
		else if(status == UserInputController.EDragStatus.DragEnded)
		{
		    if (PopupManager.Instance.currentPopup != null)
			{
				return;
			}
			
			// No swipes are accepted while an item is waiting for a tower to be picked.
			if(ItemManager.Instance.IsTowerSelectItemMode())
			{
				return;
			}

			// The quadrants map as follows: x >= 0 and y > 0 is Right, x < 0 and y > 0 is Top, x <
			// 0 and y <= 0 is Left, and x >= 0 and y <= 0 is Bottom. So (3, -1) is Bottom and (-2,
			// 5) is Top.
			MoveDirection moveDirection = MoveDirection.Unknown;

			if (vecDirection.x >= 0 && vecDirection.y > 0)
			{
				moveDirection = MoveDirection.Right;
			}
			else if (vecDirection.x < 0 && vecDirection.y > 0)
			{
				moveDirection = MoveDirection.Top;
			}
			else if (vecDirection.x < 0 && vecDirection.y <= 0)
			{
				moveDirection = MoveDirection.Left;
			}
			else if (vecDirection.x >= 0 && vecDirection.y <= 0)
			{
				moveDirection = MoveDirection.Bottom;
			}

			//move block

			if(TutorialManager.Instance.tutorialMode) 
			{
				// Each pending Type_Swife tutorial step must match the swipe, and any mismatch
				// raises an alert and drops the swipe. When no swipe step is pending, the swipe
				// goes through only if freeSwife is set.
				bool matchedSwife = false;

				if(TutorialManager.Instance.GetProcessingTutorialDataList().Count > 0)
				{
					foreach(TutorialData tutorialData in TutorialManager.Instance.GetProcessingTutorialDataList())
					{
						if(tutorialData.Type == TutorialType.Type_Swife) 
						{
							bool wrongRight = tutorialData.ActionData.Equals("right") && moveDirection != MoveDirection.Right;
							bool wrongLeft = tutorialData.ActionData.Equals("left") && moveDirection != MoveDirection.Left;
							bool wrongUp = tutorialData.ActionData.Equals("up") && moveDirection != MoveDirection.Top;
							bool wrongDown = tutorialData.ActionData.Equals("down") && moveDirection != MoveDirection.Bottom;

							if(wrongRight || wrongLeft || wrongUp || wrongDown)
							{
								TutorialManager.Instance.AlertInvalidInput(tutorialData);
								return;
							}

							matchedSwife = true;
						}
					}
				}

				if(!matchedSwife && !TutorialManager.Instance.freeSwife)
				{
					return;
				}
			}
		
			// A true result means something moved, and only then is a turn counted. The new block,
			// damage and zombie throw follow later, from the AllBlockMoveEnded notification.
			if(TileManager.Instance.MoveNMergeBlock(moveDirection))
			{
				turnCount++;

				totalTurns++;

				// When a turn-based wave reaches its Turns, the wave starts and turnCount resets
				// before the canvas update, so the canvas shows 0.
				if(curZombieWaveData != null && curZombieWaveData.Times == 0)
				{ 
					if (turnCount >= curZombieWaveData.Turns)
					{
						StartCurZombieWaveNLoadNext();
					}
					zombieWaveCanvas.Set(curZombieWaveData, waveIndex, curZombieWaveData.Turns, turnCount);
				}
			}
			else
			{
				Debug.Log(" Not Exist Block Move");
			}
		}
	}

	/// <summary>
	/// The steps run in order: the success check returns early so nothing spawns after a win; a
	/// full board returns before damage and the zombie throw.
	/// </summary>
	private void On_BlockManager_AllBlockMoveEnded(Notification notification)
	{
		// The first completed move lets the wave timer start counting.
		if(!finishedFirstMove)
		{
			finishedFirstMove = true;
		}
		
		GameSceneSound.Instance.PlaySound(EGameSceneSound.BlockMove);

		if (GameSpeedManager.Instance.isGameOverSpeed)
		{
			GameSpeedManager.Instance.Reset();
		}


		/**
		 * success
		 */
		if (TileManager.Instance.CheckGameSuccessCondition())
		{
			// The duration is snapshotted before the success camera sequence.
			this.UpdateGameDuration();

			Tile finalTowerTile = TileManager.Instance.GetFinalTowerTile();
			this.StartCoroutine("SuccessCameraMoveCoroutine", finalTowerTile);

			GameSceneSound.Instance.PlaySound(EGameSceneSound.GameOverSuccess);

			Singleton<AchievementExManager>.Instance.ReportAchievementClearStage(this.stageNo);
			return;
		}
		//튜토리얼 성공처리
		else 
		{
			if(TutorialManager.Instance.tutorialMode) 
			{
				if(TutorialManager.Instance.GetProcessingTutorialDataList().Count > 0)
				{
					foreach(TutorialData tutorialData in TutorialManager.Instance.GetProcessingTutorialDataList())
					{
						if(tutorialData.Type == TutorialType.Type_Swife) 
						{
							Dictionary<string, object> userInfo = new Dictionary<string, object>();
							userInfo.Add("tutorialData", tutorialData);
							// Each pending swipe step in the tutorial is reported as finished once
							// the move completes.
							SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.TutorialManager_Tutorial_Finished, userInfo);
						}
					}
				}
			}
		}

		//make random block
		if (TutorialManager.Instance.makeBlock)
		{ 
			// When TutorialManager.makeBlock is false, the random spawn is skipped.
			if (!MakeNewBlockOnEmptyTile())
			{
				Debug.LogError("There is no tile to make block !!");
				return;
			}
		}
		
		//Decrease HP
		TileManager.Instance.ClearOrDecreaseHpDestoryBuildingLowBlocks();

		// If the game-over alert was shown before this move, ItemManager's remain check starts
		// now.
		if(isNotifyGameOverAlert)
		{
			ItemManager.Instance.StartCheckRemainCoroutine();
		}

		this.isNotifyGameOverAlert = false;

		//create zombie
		MakeZombieBlockOnEmptyTile();

		ItemManager.Instance.UpdateItemButtonStatus();
	}

	private void On_Closed_GameAlert_Popup(Notification notification)
	{
		// Action is read before the TYPE check, so every close notification must carry an "action"
		// entry.
		string action = (string)notification.userInfo["action"];
		if(notification.userInfo.Contains("TYPE"))
		{
			string type = (string)notification.userInfo["TYPE"];
			if(type.Equals("ALERT_BEFORE_GAMEOVER"))
			{
				// Accepting the before-game-over alert switches on game-over speed and marks the
				// first move as done, so the timer can run.
				if(action.Equals("OK"))
				{
					if(!finishedFirstMove)
					{
						finishedFirstMove = true;
					}

					GameSpeedManager.Instance.MakeGameOverSpeed();
				}
			}
			else if(type.Equals("ALERT_BEFORE_RESTART"))
			{
				if(action.Equals("OK"))
				{
					// totalTurns is read here before ReStartGame resets it, so both the tracking
					// data and the 50-turn ad threshold use the finished game's value.
					SceneSingleton<EventTrackingManager>.Instance.EventRetry(this.totalTurns, SceneSingleton<GameManager>.Instance.GetWaveIndex(), SkillManager.Instance.upgradeTowerCount, ItemManager.Instance.hammerUseCount, CoinManager.Instance.Coin);

					if(!IsNoAdPurchasedUser() && totalTurns >= 50)
					{
						if(AdsManager.Instance.IsReady("RetryVideo"))
						{
							AdsManager.Instance.ShowAds("RetryVideo");
						}
						else
						{
							AdsManager.Instance.LoadAd("RetryVideo");
						}
					}

					ReStartGame();
				}
				else if(action.Equals("CANCEL"))
				{

				}
			}
			else if(type.Equals("ALERT_REWARD_ADS"))
			{
				if(action.Equals("OK"))
				{
					// If the ad is ready it plays now. Otherwise a one-shot RequestFinished
					// observer is added and a loading panel is shown while the ad loads; that
					// handler removes itself afterwards.
					if(AdsManager.Instance.IsReady("ItemRewardVideo"))
					{
						AdsManager.Instance.ShowAds("ItemRewardVideo");

						SceneSingleton<EventTrackingManager>.Instance.EventRewardAdView(2);
					}
					else
					{
						NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
						if(center != null)
						{
							center.AddObserver(On_AdsManager_Ads_RequestFinished, Message.AdsManager_Ads_RequestFinished);
							
							SceneSingleton<LoadingUIPannel>.Instance.Show();
							AdsManager.Instance.LoadAd("ItemRewardVideo");
						}
						else
						{
							ShowNoAdsAlertPopup();
							AdsManager.Instance.HideRewardAdsObject();
							AdsManager.Instance.StartRewardAdsAppearTimer();
						}
					}
				}
				else if(action.Equals("CANCEL"))
				{
					// Declining the offer hides the reward object and restarts its appear timer.
					AdsManager.Instance.HideRewardAdsObject();
					AdsManager.Instance.StartRewardAdsAppearTimer();
				}
			}
			else if(type.Equals("ALERT_TOWER_CONTINUE_ADS"))
			{
				if(action.Equals("OK"))
				{
					if(AdsManager.Instance.IsReady("TowerContinueVideo"))
					{
						AdsManager.Instance.ShowAds("TowerContinueVideo");

						// The tracking code is 1 when rewardWaveIndex is 0 and 0 otherwise.
						if(rewardWaveIndex == 0)
						{
							SceneSingleton<EventTrackingManager>.Instance.EventRewardAdView(1);
						}
						else
						{
							SceneSingleton<EventTrackingManager>.Instance.EventRewardAdView(0);
						}
					}
					else
					{
						NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
						if(center != null)
						{
							center.AddObserver(On_AdsManager_Ads_RequestFinished, Message.AdsManager_Ads_RequestFinished);
							
							SceneSingleton<LoadingUIPannel>.Instance.Show();
							AdsManager.Instance.LoadAd("TowerContinueVideo");
						}
						else
						{
							ShowNoAdsAlertPopup();
						}
					}
				}
				else if(action.Equals("CANCEL"))
				{
				}
			}
			else if(type.Equals("ALERT_LAST_ZOMBIE_WAVE"))
			{
				if(action.Equals("OK"))
				{
				}
				else if(action.Equals("CANCEL"))
				{
				}
			}
			else if(type.Equals("ALERT_REVIEW_REQUEST"))
			{
				if(action.Equals("OK"))
				{
					SceneSingleton<EventTrackingManager>.Instance.EventShare("ok");

					// Records that the review was requested, then opens the store page that suits
					// the device.
					PlayerPrefs.SetInt("already_write_review", 1);
					PlayerPrefs.Save();
					
					if(Utility.IsAmazonDevice)
					{
						Application.OpenURL("amzn://apps/android?p=com.pribezo.dead2048");
					}
					else
					{
						Application.OpenURL("market://details?id=com.pribezo.dead2048");
					}
				}
				else if(action.Equals("CANCEL"))
				{
					SceneSingleton<EventTrackingManager>.Instance.EventShare("no");
				}
			}
			else if(type.Equals("ALERT_TUTORIAL_MORE_CHANCE"))
			{
				if(action.Equals("OK"))
				{
					// Accepting the extra-chance alert clears all low blocks from the board.
					TileManager.Instance.ClearAllLowBlocks();
				}
			}

		}
	}

	/// <summary>
	/// The game speed resumes after any ad result, but rewards are given only when the result is
	/// Finished.
	/// </summary>
	private void On_AdsManager_Ads_WatchFinished(Notification notification)
	{
		GameSpeedManager.Instance.Resume();

		EAdsResult result = (EAdsResult)notification.userInfo["result"];
		string zoneId = (string)notification.userInfo["zoneId"];
		Dictionary<string, int> watchCountDict = (Dictionary<string, int>)notification.userInfo["watchCountDict"];
		
		if(result == EAdsResult.Finished)
		{
			if(zoneId.Equals("ItemRewardVideo"))
			{
				// The count is 1 or 2, and the item index is cast from 0 to 3.
				int rewardItemCount = UnityEngine.Random.Range(1, 3);
				int rewardItemIndex = UnityEngine.Random.Range(0, 4);	//0~3 까지의 값중 하나
				ItemManager.Instance.AddItem((EItemType)rewardItemIndex, rewardItemCount);
				
				this.ShowRewardResultPopup((EItemType)rewardItemIndex, rewardItemCount);
				
				AdsManager.Instance.HideRewardAdsObject();
				
				AdsManager.Instance.StartRewardAdsAppearTimer();
			}
			else if(zoneId.Equals("TowerContinueVideo"))
			{
				// Places a block worth half the best tower score, jumps waveIndex to
				// rewardWaveIndex and refreshes the wave canvas. turnCount and waveTime are kept.
				adStartGame = true;
				int maxValue = ScoreManager.Instance.GetMaxTowerScore();
				int rewardBlockValue = maxValue/2;
				
				this.MakeRewardBlockOnEmptyTile(rewardBlockValue);

				waveIndex = rewardWaveIndex;
				curZombieWaveData = Singleton<GameDataManager>.Instance.GetZombieWaveData(waveIndex);
				
				if(curZombieWaveData.Times > 0)
				{
					zombieWaveCanvas.SetTime(curZombieWaveData, curZombieWaveData.Index, curZombieWaveData.Times, this.waveTime);
				}
				else
				{
					zombieWaveCanvas.Set(curZombieWaveData, curZombieWaveData.Index, curZombieWaveData.Turns, this.turnCount);
				}
				
				zombieWaveCanvas.UpdateRewardCondition(curZombieWaveData.Index);
			}
		}
	}

	/// <summary>
	/// A one-shot observer added by the alert close handler. It hides the loading panel, shows the
	/// ad if it is now ready and otherwise tells the player. It removes itself at the end for
	/// either zone, so each later load must register it again.
	/// </summary>
	private void On_AdsManager_Ads_RequestFinished(Notification notification)
	{
		EAdsReadyState state = (EAdsReadyState)notification.userInfo["state"];
		string zoneId = (string)notification.userInfo["zoneId"];
		
		SceneSingleton<LoadingUIPannel>.Instance.Hide();
		
		if(zoneId.Equals("TowerContinueVideo"))
		{
			if(state == EAdsReadyState.NotReady)
			{	//load error
				ShowNoAdsAlertPopup();
			}
			else if(state == EAdsReadyState.Ready)
			{	//loaded
				if(AdsManager.Instance.IsReady("TowerContinueVideo"))
				{
					AdsManager.Instance.ShowAds("TowerContinueVideo");
				}
				else
				{
					ShowNoAdsAlertPopup();
				}
			}
		}
		else if(zoneId.Equals("ItemRewardVideo"))
		{
			if(state == EAdsReadyState.NotReady)
			{	//load error
				ShowNoAdsAlertPopup();
				AdsManager.Instance.HideRewardAdsObject();
				AdsManager.Instance.StartRewardAdsAppearTimer();
			}
			else if(state == EAdsReadyState.Ready)
			{	//loaded
				if(AdsManager.Instance.IsReady("ItemRewardVideo"))
				{
					AdsManager.Instance.ShowAds("ItemRewardVideo");
				}
				else
				{
					ShowNoAdsAlertPopup();
					AdsManager.Instance.HideRewardAdsObject();
					AdsManager.Instance.StartRewardAdsAppearTimer();
				}
			}
		}
		
		SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_AdsManager_Ads_RequestFinished);
	}

	public void OnStartGameButtonClicked()
	{
		ReStartGame();
	}

	public void OnReStartGameButtonClicked()
	{
		// The best tower score is saved before the player is asked to confirm the restart.
		ScoreManager.Instance.SaveMaxTowerScore();
		
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
		ShowRestartAlertPopup();
	}

	public void OnOptionButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_Option_Popup);
	}
	
	public void OnStoreButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_Store_Popup);
	}

	public void OnZombieWaveButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);

		// Pressing the button during a running wave does nothing. Otherwise the current wave
		// starts early and the early call is counted.
		if (ZombieManager.Instance.doingZombieWave)
		{
			return;
		}

		waveCallCount++;

		StartCurZombieWaveNLoadNext();
	}

	public void OnCurrentMissionButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);

		MissionUIManager.Instance.ShowCurrentMissionUI(false);
	}

	/**
	 * Coroutines
	 */

	IEnumerator SuccessCameraMoveCoroutine(object obj)
	{
		// Over 3 seconds, the orthographic size shrinks from the maximum to 1.5 while the camera
		// turns toward the final tower. The coroutine then snaps to the end state, waits 1 second,
		// saves the high score and sends the success popup.
		Tile finalTower = (Tile)obj;

		float normalOrthographicSize = CameraEffectController.maxOrthographicSize;
		float endOrthographicSize = 1.5f;

		float cameraMoveTime = 3.0f;
		float accumTime = 0.0f;

		Vector3 lastTargetDir = finalTower.transform.position-mainCamera.transform.position;
		
		float angle = Vector3.Angle(mainCamera.transform.position, finalTower.transform.position);
		// Vector3.Angle here measures the angle between the two world positions as vectors from
		// the origin. An angle of 30° gives 0.5236 / 3 × 0.1 ≈ 0.0175 radians per second of turn.
		float step = angle * Mathf.Deg2Rad / cameraMoveTime * 0.1f;

		while(accumTime < cameraMoveTime)
		{
			float speed = step * Time.deltaTime;

			// t is accumTime / 3, so at 1.5 seconds the size is halfway between the two values.
			float orthographicSize = Mathf.Lerp(normalOrthographicSize, endOrthographicSize, accumTime/cameraMoveTime);
			mainCamera.orthographicSize = orthographicSize;

			Vector3 targetDir = finalTower.transform.position - mainCamera.transform.position;
			Vector3 newDir = Vector3.RotateTowards (mainCamera.transform.forward, targetDir, speed, 0f);
			mainCamera.transform.rotation = Quaternion.LookRotation (newDir);
			
			accumTime += Time.deltaTime;

			yield return null;
		}

		// The final assignments make the end state exact, whatever the frame timing was.
		mainCamera.orthographicSize = endOrthographicSize;
		mainCamera.transform.rotation = Quaternion.LookRotation (lastTargetDir);

		yield return new WaitForSeconds(1f);
		
		ScoreManager.Instance.SaveHighScore();
		
		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("result", "success");
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_GameOver_Popup, userInfo);
	}

	/// <summary>
	/// Checks every frame until the first move is done, then once per second. It runs until
	/// StopCoroutine is called or the object is destroyed.
	/// </summary>
	IEnumerator ZombieWaveTimerCoroutine()
	{
		while(true)
		{
			if(!finishedFirstMove)
			{
				yield return null;
			}
			else
			{
				if(curZombieWaveData != null && curZombieWaveData.Times > 0)
				{
					// When waveTime reaches Times, the wave starts and StartCurZombieWaveNLoadNext
					// resets waveTime to 0.
					if(waveTime >= curZombieWaveData.Times)
					{ 
						StartCurZombieWaveNLoadNext();
					}
					
					if(!ZombieManager.Instance.IsExistZombiesOnWave() 
					   && !ZombieManager.Instance.doingZombieWave 
					   && PopupManager.Instance.currentPopup == null 
					   && this.gameStatus != EGameStatus.GameOver)
					{
						zombieWaveCanvas.StopWaveWarningAnimation();
						zombieWaveCanvas.SetTime(curZombieWaveData, waveIndex, curZombieWaveData.Times, this.waveTime);
						// The canvas shows the value from before the increment. With Times 30 and
						// waveTime 10, the canvas shows 10, waveTime becomes 11 and remainTime is
						// 19.
						waveTime++;

						Dictionary<string, object> dic = new Dictionary<string, object>();
						dic.Add("remainTime", (curZombieWaveData.Times - this.waveTime));
						SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_UpdateTimer, dic);
					}
				}
				yield return new WaitForSeconds(1f);
			}
		}
	}

	public IEnumerator ThrowZombieCoroutine(object obj)
	{
		// The zombie is placed at the attack point, and both it and the truck turn to face the
		// target tile. It flies there in 0.5 seconds with a bounce of 3 units upward, and the
		// trail copies that motion.
		ZombieThrowData zombieThrowData = (ZombieThrowData)obj;

		zombieThrowData.zombie.Idle();
		zombieThrowData.zombie.transform.position = this.attackStartPoint.transform.position;
		
		Vector3 delta = zombieThrowData.targetTile.gameObject.transform.position - zombieThrowData.zombie.gameObject.transform.position;
		zombieThrowData.zombie.gameObject.transform.forward = delta.normalized;

		this.warTruckAnimator.gameObject.transform.forward = delta.normalized;
		
		SoundManager.PlayGameSceneSound(EGameSceneSound.WarTruckThrow);
		
		TransformData<Vector3> throwMoveData = TransformData<Vector3>.Init(zombieThrowData.zombie.gameObject.transform.position, zombieThrowData.targetTile.gameObject.transform.position, 0.5f);
		zombieThrowData.zombie.PlayAnimation(zombieThrowData.zombie.moveWorldFunc, throwMoveData);
		
		zombieThrowData.zombie.PlayAnimation(zombieThrowData.zombie.moveWorldRelativeFunc, new TransformData<Vector3>(Vector3.zero, Vector3.up*3.0f, 0.5f, TransformMethod.Bounce));
		
		//zombie trail effect
		if(zombieThrowTrail != null)
		{
			GameObject trail = GameObjectPool.Instantiate(this.zombieThrowTrail);
			TransformBehaviour trailTransformBehaviour = TransformBehaviour.GetTransformBehaviour(trail);
			
			trailTransformBehaviour.PlayAnimation(zombieThrowData.zombie.moveWorldFunc, throwMoveData);
			trailTransformBehaviour.PlayAnimation(zombieThrowData.zombie.moveWorldRelativeFunc, new TransformData<Vector3>(Vector3.zero, Vector3.up*3.0f, 0.5f, TransformMethod.Bounce));
		}
		
		// Matches the 0.5-second tween, so the block appears when the zombie lands.
		yield return new WaitForSeconds(0.5f);
		
		Dictionary<string, object> throwEndUserInfo = new Dictionary<string, object>();
		throwEndUserInfo.Add("zombie", zombieThrowData.zombie);
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_Zombie_Throw_End, throwEndUserInfo);

		// Zombies with the zoom_throw option release the camera follow and zoom back out.
		if(!string.IsNullOrEmpty(zombieThrowData.zombie.ZombieData.Option) && zombieThrowData.zombie.ZombieData.Option.Contains("zoom_throw"))
		{ 
			SceneSingleton<CameraEffectController>.Instance.RemoveFollow(zombieThrowData.zombie.gameObject);
			SceneSingleton<CameraEffectController>.Instance.ZoomOut();
		}

		// The landed zombie becomes a block carrying its Value on the target tile.
		Block block = BlockManager.Instance.CreateBlock(zombieThrowData.zombie.Value);
		
		block.transform.localPosition = zombieThrowData.targetTile.transform.localPosition;
		zombieThrowData.targetTile.SetBlock(block);

		SceneSingleton<EffectManager>.Instance.ZombieBlockDustEffect(zombieThrowData.targetTile.transform.position);

		//undo
		AddToCageZombieChangeToLastArchiveData(zombieThrowData.zombie);

		GameObjectPool.Destroy(zombieThrowData.zombie.gameObject);

		// Setting Idle re-enables input, which has been blocked since the throw began.
		this.gameStatus = EGameStatus.Idle;
		
		ItemManager.Instance.UpdateItemButtonStatus();
		
		if( TutorialManager.Instance.tutorialMode)  
		{
			if(TutorialManager.Instance.GetProcessingTutorialDataList().Count > 0)
			{
				foreach(TutorialData tutorialData in TutorialManager.Instance.GetProcessingTutorialDataList())
				{
					if(tutorialData.Type == TutorialType.Type_ZombieThrow) 
					{
						Dictionary<string, object> userInfo = new Dictionary<string, object>();
						userInfo.Add("tutorialData", tutorialData);
						SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.TutorialManager_Tutorial_Finished, userInfo);
					}
				}
			}
		}
	}

	IEnumerator PopupAutoCreateCoroutine(object obj)
	{
		// Popups open in order: tutorial, daily bonus, tower continue (fresh games only), then the
		// mission UI. Each Func returns whether it opened something, and the chain waits only for
		// those that did.
		bool isRestoredGame = (bool)obj;
		List<Func<bool>> actionList = new List<Func<bool>>();
		actionList.Add(this.MakeTutorialPopup);
		actionList.Add(this.MakeDailyBonusPopup);
		if(!isRestoredGame)
		{
			actionList.Add(this.MakeTowerContinuePopup);
		}
		actionList.Add(this.ShowCurrentMissionUI);
		
		while(actionList.Count > 0)
		{
			Func<bool> MakePopupAction = actionList[0];
			bool popupCreated = MakePopupAction();
			actionList.RemoveAt(0);
			
			if(popupCreated)
			{
				// One frame lets the new popup become currentPopup; the coroutine then waits for
				// it to close and pauses 0.2 seconds before the next.
				yield return null;
				
				//wait until popup closed
				while (PopupManager.Instance.currentPopup != null)
				{
					yield return null;
				}
				
				yield return new WaitForSeconds(0.2f);
			}
			
			yield return null;
		}
		
		// The gameplay tutorial UI is shown only after the whole popup chain has finished.
		this.ShowTutorialUI(ETutoralType.GamePlay);
	}
}
