/*
 * Cycles the global Time.timeScale through 1, 2 and 3 from a speed button, freezes and restores it
 * for pauses, and forces 3 at game over. The current value is shown on a label and an icon sprite.
 * Every change also copies Time.timeScale into currentTimeScale, which TimeScale exposes.
 */
using UnityEngine;

public class GameSpeedManager : SceneSingleton<GameSpeedManager>
{
	public	UISprite			iconSprite;
	public	UILabel				speedLabel;
	
	private	float				prevTimeScale;
	private	float				currentTimeScale = 1f;
	
	public	bool				isGameOverSpeed;
	public float TimeScale { get { return currentTimeScale; } }
	
	void Start()
	{
		this.prevTimeScale = 1f;
		this.UpdateSpeedUI();
	}
	
	void Update()
	{
		
	}
	
	//-------- Methods
	public void OnPlaySpeedButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
		float timeScale = Time.timeScale;
		// These are exact float matches, so any other scale, such as the paused 0.000001, matches
		// no branch and is left as it is.
		if(timeScale == 1)
			Time.timeScale = 2;
		else if(timeScale == 2)
			Time.timeScale = 3;
		else if(timeScale == 3)
			Time.timeScale = 1;
		currentTimeScale = Time.timeScale;
		SceneSingleton<EventTrackingManager>.Instance.EventFastButton((int)this.currentTimeScale);

		this.UpdateSpeedUI();
	}
	
	public void Reset()
	{
		this.isGameOverSpeed = false;
		Time.timeScale = 1f;
		currentTimeScale =  Time.timeScale;
		this.UpdateSpeedUI();
	}
	
	public void Pause()
	{
		this.prevTimeScale = Time.timeScale;
		// Pausing twice would otherwise save the paused scale itself, and Resume would then leave
		// the game frozen.
		if(this.prevTimeScale == 0.000001f)
		{
			this.prevTimeScale = 1;
		}
		Time.timeScale = 0.000001f;
		currentTimeScale =  Time.timeScale;
	}
	
	public void Resume()
	{
		Time.timeScale = this.prevTimeScale;
		currentTimeScale =  Time.timeScale;
		this.UpdateSpeedUI();
	}
	
	public void MakeGameOverSpeed()
	{
		this.isGameOverSpeed = true;
		Time.timeScale = 3;
		currentTimeScale = Time.timeScale;
		this.UpdateSpeedUI();
	}
	
	void UpdateSpeedUI()
	{
		if(this.speedLabel != null)
			this.speedLabel.text = string.Format("{0} X", Mathf.FloorToInt(Time.timeScale).ToString());
		
		if(this.iconSprite != null)
		{
			// A scale other than 1, 2 or 3 leaves the previous sprite in place.
			if(Time.timeScale == 1)
			{
				this.iconSprite.spriteName = "2048_ui_bt_speed01";
			}
			else if(Time.timeScale == 2)
			{
				this.iconSprite.spriteName = "2048_ui_bt_speed02";
			}
			else if(Time.timeScale == 3)
			{
				this.iconSprite.spriteName = "2048_ui_bt_speed03";
			}
		}
	}

}
