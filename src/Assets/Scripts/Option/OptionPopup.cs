/*
 * Option popup that shows the on/off state of music and sound effects from OptionManager and lets
 * the user toggle them. It also routes buttons to achievements, leaderboards, purchase restore,
 * tutorial, restart, collection, mission list and language screens. Most navigation buttons send a
 * NotificationCenter message and then destroy the popup. The social link tries the app first and
 * falls back to a web page after one second, unless OnApplicationPause reported that the app was
 * left in the meantime.
 */
using UnityEngine;
using System.Collections;

public class OptionPopup : MonoBehaviour {
	public UISprite bgmIconSprite;
	public UILabel bgmLabel;
	public UISprite sfxIconSprite;
	public UILabel sfxLabel;
	public UISprite socialLinkButtonSprite;
	
	/// <summary>
	/// Set by OnApplicationPause(true) and cleared by the social-link coroutines. It tells them
	/// whether opening the app URL sent this app to the background.
	/// </summary>
	private bool mIsAppLeft = false;
	
	private readonly Color colorOnLabel = new Color (49 / 255f, 36 / 255f, 36 / 255f);
	private readonly Color colorOffLabel = new Color (54 / 255f, 54 / 255f, 54 / 255f);
	void Start ()
	{
		ResetButtonSprites ();
	}
	
	void Update ()
	{
	}
	
	/// <summary>
	/// Rebuilds both toggle icons, label texts and label colors from OptionManager. It also picks
	/// the social button sprite by system language, matching the choice in
	/// OnSocialLinkButtonClicked.
	/// </summary>
	void ResetButtonSprites ()
	{
		bool bgmOn = OptionManager.Instance.BGM;
		bool soundOn = OptionManager.Instance.SFX;
		
		// bt_03 is the off icon and bt_02 the on icon; the SFX toggle below uses the same pair.
		string bgmSpriteName = bgmOn == false ? "2048_ui_bt_03" : "2048_ui_bt_02";
		bgmIconSprite.spriteName = bgmSpriteName;
		
		if (bgmOn) {
			bgmLabel.text = Localization.Get ("on");
			bgmLabel.color = colorOnLabel;
		} else {
			bgmLabel.text = Localization.Get ("off");
			bgmLabel.color = colorOffLabel;
		}

		
		string sfxSpriteName = soundOn == false ? "2048_ui_bt_03" : "2048_ui_bt_02";
		sfxIconSprite.spriteName = sfxSpriteName;
		
		if (soundOn) {
			sfxLabel.text = Localization.Get ("on");
			sfxLabel.color = colorOnLabel;
		} else {
			sfxLabel.text = Localization.Get ("off");
			sfxLabel.color = colorOffLabel;
		}
		
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			socialLinkButtonSprite.spriteName = "2048_ui_bt_twit02";
		} else {
			socialLinkButtonSprite.spriteName = "2048_ui_bt_facebook02";
		}
	}
	
	// ================================================================================================
	// Event
	// ================================================================================================
	public void OnCloseButtonClicked ()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);
		SceneSingleton<PopupManager>.Instance.ClosedPopup (gameObject);
		DestroyObject (gameObject);
	}
	
	public void OnBgmButtonClicked ()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);
		// The setter persists the new value; sprites are refreshed before the music is started or
		// stopped.
		OptionManager.Instance.BGM = !OptionManager.Instance.BGM;
		ResetButtonSprites ();
		
		if (OptionManager.Instance.BGM) {
			BgmSoundManager.Instance.PlayBGMWithType (BgmSoundManager.EBgm.NormalGame);
		} else {
			BgmSoundManager.Instance.StopAndUnloadBGM ();
		}
	}
	
	public void OnSfxButtonClicked ()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);
		OptionManager.Instance.SFX = !OptionManager.Instance.SFX;
		ResetButtonSprites ();
	}
	
	public void OnAchievementButtonClicked ()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);
		Singleton<SocialPlatformManager>.Instance.ShowAchievementUI();
        // The same ads flag is set after the achievement, leaderboard, restore and social-link
        // actions.
        AdsManager.Instance.isOutOfFocusForAds = true;
	}
	
	public void OnLeaderBoardButtonClicked ()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);
		Singleton<SocialPlatformManager>.Instance.ShowLeaderboardUI();
        AdsManager.Instance.isOutOfFocusForAds = true;
	}

	public void OnRestorePurchaseButtonClicked ()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);
			
		IAPHelper.Instance.RestorePurchase ();
		AdsManager.Instance.isOutOfFocusForAds = true;
	}

	public void OnTutorialButtonClicked ()
	{
		GameSceneSound.Instance.PlaySound (EGameSceneSound.ButtonClick);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification (Message.Create_Tutorial_Popup);
		DestroyObject (gameObject);
	}

	public void OnRestartButtonClicked() 
	{
		// Calls GameManager directly instead of sending a notification, then destroys the popup.
		SceneSingleton<GameManager>.Instance.OnReStartGameButtonClicked ();
		DestroyObject (gameObject);
	}

	public void OnCollectionButtonClicked() 
	{
		SceneSingleton<NotificationCenter>.Instance.SendNotification (Message.Create_Collection_Popup);
		DestroyObject (gameObject);
	}

	public void OnMissionListButtonClicked ()
	{
		SceneSingleton<NotificationCenter>.Instance.SendNotification (Message.Create_MissionList_Popup);
		DestroyObject (gameObject);
	}

	public void OnLanguageButtonClicked() {
		SceneSingleton<NotificationCenter>.Instance.SendNotification (Message.Create_Language_Popup);
		DestroyObject (gameObject);
	}
	
	private void OnApplicationPause (bool paused)
	{
		// 어떻게 하던간에 한번 호출이 됨으로.. 해당 값만 체크하자.
		if (paused) mIsAppLeft = true;
	}

	private IEnumerator OpenFacebookCoroutine()
	{
		// If no app handles this scheme, the app keeps focus and OnApplicationPause never reports
		// a pause.
		Application.OpenURL("fb://page/000000000000000");
		// 1초동안 기다려보다가 아무 변화도 없을경우에는 웹을 열어준다.
		yield return new WaitForSeconds( 1 );
		
		// After the one-second wait, a pause seen meanwhile means the app link worked, so only the
		// flag is reset; otherwise the browser page is opened.
		if (mIsAppLeft)
		{
			mIsAppLeft = false;
		}
		else
		{
			Application.OpenURL("https://www.facebook.com/example-page-000000000000000/");
		}
        AdsManager.Instance.isOutOfFocusForAds = true;
	}
	
	private IEnumerator OpenTwitterCoroutine()
	{
		Application.OpenURL("twitter:///user?screen_name=example_account");
		// 1초동안 기다려보다가 아무 변화도 없을경우에는 웹을 열어준다.
		yield return new WaitForSeconds( 1 );
		
		if (mIsAppLeft)
		{
			mIsAppLeft = false;
		}
		else
		{
			Application.OpenURL("http://www.twitter.com/example_account");
		}
        AdsManager.Instance.isOutOfFocusForAds = true;
	}
	
	public void OnSocialLinkButtonClicked ()
	{
		Debug.Log("OnSocialLinkButtonClicked");
		// A Japanese system language takes the Twitter path and any other language the Facebook
		// path, as in ResetButtonSprites.
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			// Stopping by name before starting restarts the coroutine, so repeated taps don't
			// leave two waits running. The string overloads let StopCoroutine find the coroutine
			// started by StartCoroutine.
			StopCoroutine("OpenTwitterCoroutine");
			StartCoroutine("OpenTwitterCoroutine");
		} else {
			StopCoroutine("OpenFacebookCoroutine");
			StartCoroutine("OpenFacebookCoroutine");
		}
	}
}
