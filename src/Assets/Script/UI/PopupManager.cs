/*
 * Opens popups in response to NotificationCenter messages and pauses the game while they are
 * shown. Start subscribes one handler per popup message. Each handler returns quietly if its
 * prefab isn't assigned; otherwise it clones the prefab under popupUiParent, configures it from
 * the notification's userInfo where needed, records it as currentPopup and pauses through
 * GameSpeedManager. ClosedPopup is the counterpart: it clears currentPopup and resumes play.
 */
using UnityEngine;
using System;

public class PopupManager : SceneSingleton<PopupManager>
{
	/// <summary>
	/// Only one popup is tracked, so opening another replaces the reference without closing the
	/// first.
	/// </summary>
	public GameObject currentPopup;
	
	public GameObject popupUiParent;
	
	public GameObject gameOverPopupSample;
	public GameObject storePopupSample;
	public GameObject optionPopupSample;
	public GameObject gameAlertPopupSample;
	public GameObject tutorialPopupSample;
	public GameObject collectionPopupSample;
	public GameObject dailyBonusPopupSample;
	public GameObject currentMissionPopupSample;
	public GameObject missionListPopupSample;
	public GameObject tutorialRewardPopupSample;
	public GameObject languagePopupSample;
	
	// Use this for initialization
	void Start () {
		// Without a NotificationCenter in the scene no observers are added, and no popup here can
		// be opened by message.
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		
		if (notificationCenter != null)
		{
			notificationCenter.AddObserver(On_Create_GameOver_Popup, Message.Create_GameOver_Popup);
			notificationCenter.AddObserver(On_Create_Store_Popup, Message.Create_Store_Popup);
			notificationCenter.AddObserver(On_Create_Option_Popup, Message.Create_Option_Popup);
			notificationCenter.AddObserver(On_Create_GameAlert_Popup, Message.Create_GameAlert_Popup);
			notificationCenter.AddObserver(On_Create_Tutorial_Popup, Message.Create_Tutorial_Popup);
			notificationCenter.AddObserver(On_Create_Collection_Popup, Message.Create_Collection_Popup);
			notificationCenter.AddObserver(On_Create_DailyBonus_Popup, Message.Create_DailyBonus_Popup);
			notificationCenter.AddObserver(On_Create_MissionList_Popup, Message.Create_MissionList_Popup);
			notificationCenter.AddObserver(On_Create_TutorialReward_Popup, Message.Create_TutorialReward_Popup);
			notificationCenter.AddObserver(On_Create_Language_Popup, Message.Create_Language_Popup);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void On_Create_GameOver_Popup(Notification notification)
	{
		if (gameOverPopupSample == null)
		{
			// An unassigned prefab means no popup and no pause.
			return;
		}
		
		GameObject popupDialog = NGUITools.AddChild(popupUiParent.gameObject, gameOverPopupSample.gameObject);
		
		if (popupDialog != null)
		{
			GameOverPopup gameOverPopup = popupDialog.GetComponent<GameOverPopup>();
			
			if (gameOverPopup != null)
			{
				// userInfo must hold a string under result; only the exact value success shows the
				// win state, and anything else shows failure.
				string result = (string)notification.userInfo["result"];
				
				if (result.Equals("success"))
				{
					gameOverPopup.SetSuccess(true);
				}
				else
				{
					gameOverPopup.SetSuccess(false);
				}
			}
		}
		
		this.currentPopup = popupDialog;
		
		// UIControlManager is optional here, and only the game-over popup hides the in-game UI.
		if (SceneSingleton<UIControlManager>.Instance != null)
		{
			SceneSingleton<UIControlManager>.Instance.HideForGameOver();
		}
		
		// Every handler that creates a popup ends in Pause, and ClosedPopup calls Resume to match
		// it.
		SceneSingleton<GameSpeedManager>.Instance.Pause();
	}
	
	void On_Create_Store_Popup(Notification notification)
	{
		if (storePopupSample == null)
		{
			return;
		}
		
		GameObject popupDialog = NGUITools.AddChild(popupUiParent.gameObject, storePopupSample.gameObject);
		
		this.currentPopup = popupDialog;
		
		SceneSingleton<GameSpeedManager>.Instance.Pause();
	}
	
	void On_Create_Option_Popup(Notification notification)
	{
		if (optionPopupSample == null)
		{
			return;
		}
		
		GameObject popupDialog = NGUITools.AddChild(popupUiParent.gameObject, optionPopupSample.gameObject);
		
		this.currentPopup = popupDialog;
		
		SceneSingleton<GameSpeedManager>.Instance.Pause();
	}
	
	void On_Create_GameAlert_Popup(Notification notification)
	{
		if (gameAlertPopupSample == null)
		{
			return;
		}
		
		// The payload is read before the popup is created, so an entry of the wrong type throws
		// before anything is added to the scene.
		string title = (string)notification.userInfo["title"];
		string message = (string)notification.userInfo["message"];
		string callbackParamKey = (string)notification.userInfo["callbackParamKey"];
		string callbackParamValue = (string)notification.userInfo["callbackParamValue"];
		
		GameAlertPopup.EAlertType alertType = (GameAlertPopup.EAlertType)notification.userInfo["alertType"];
		
		GameObject popupDialog = NGUITools.AddChild(popupUiParent.gameObject, gameAlertPopupSample.gameObject);
		
		if (popupDialog != null)
		{
			GameAlertPopup gameAlertPopup = popupDialog.GetComponent<GameAlertPopup>();
			
			// Unity's bool conversion on the component is false when it is missing or destroyed.
			if (gameAlertPopup)
			{
				gameAlertPopup.SetAlertMessage(title, message, alertType);
				// The callback key and value are passed through unchanged for GameAlertPopup to
				// use.
				gameAlertPopup.callbackParamKey = callbackParamKey;
				gameAlertPopup.callbackParamValue = callbackParamValue;
			}
		}
		
		this.currentPopup = popupDialog;
		
		SceneSingleton<GameSpeedManager>.Instance.Pause();
	}
	
	void On_Create_Tutorial_Popup(Notification notification)
	{
		if (tutorialPopupSample == null)
		{
			return;
		}
		
		GameObject popupDialog = NGUITools.AddChild(popupUiParent.gameObject, tutorialPopupSample.gameObject);
		
		if (popupDialog != null)
		{
			TutorialPopup tutorialPopup = popupDialog.GetComponent<TutorialPopup>();
			
			if (tutorialPopup != null)
			{
			}
		}
		
		this.currentPopup = popupDialog;
		
		SceneSingleton<GameSpeedManager>.Instance.Pause();
	}
	
	void On_Create_Collection_Popup(Notification notification)
	{
		if (collectionPopupSample == null)
		{
			return;
		}
		
		GameObject popupDialog = NGUITools.AddChild(popupUiParent.gameObject, collectionPopupSample.gameObject);
		
		if (popupDialog != null)
		{
			CollectionPopup collectionPopup = popupDialog.GetComponent<CollectionPopup>();
			
			if (collectionPopup != null)
			{
			}
		}
		
		this.currentPopup = popupDialog;
		
		SceneSingleton<GameSpeedManager>.Instance.Pause();
	}
	
	void On_Create_DailyBonus_Popup(Notification notification)
	{
		if (dailyBonusPopupSample == null)
		{
			return;
		}
		
		// amount has to be a boxed int; a boxed long or another numeric type fails this unboxing
		// cast.
		EItemType itemType = (EItemType)notification.userInfo["itemType"];
		int amount = (int)notification.userInfo["amount"];
		
		GameObject popupDialog = NGUITools.AddChild(popupUiParent.gameObject, dailyBonusPopupSample.gameObject);
		
		if (popupDialog != null)
		{
			DailyBonusPopup dailyBounsPopup = popupDialog.GetComponent<DailyBonusPopup>();
			
			if (dailyBounsPopup != null)
			{
				dailyBounsPopup.SetDailyBonusItem(itemType, amount);
			}
		}
		
		this.currentPopup = popupDialog;
		
		SceneSingleton<GameSpeedManager>.Instance.Pause();
	}
	
	void On_Create_MissionList_Popup(Notification notification)
	{
		if (missionListPopupSample == null)
		{
			return;
		}
		
		GameObject popupDialog = NGUITools.AddChild(popupUiParent.gameObject, missionListPopupSample.gameObject);
		
		if (popupDialog != null)
		{
			MissionListPopup missionListPopup = popupDialog.GetComponent<MissionListPopup>();
			
			if (missionListPopup != null)
			{
			}
		}
		
		this.currentPopup = popupDialog;
		
		SceneSingleton<GameSpeedManager>.Instance.Pause();
	}
	
	void On_Create_TutorialReward_Popup(Notification notification)
	{
		if (tutorialRewardPopupSample == null)
		{
			return;
		}
		
		TutorialData tutorialData = (TutorialData)notification.userInfo["tutorialData"];
		
		GameObject popupDialog = NGUITools.AddChild(popupUiParent.gameObject, tutorialRewardPopupSample.gameObject);
		
		if (popupDialog != null)
		{
			TutorialRewardPopup tutorialRewardPopup = popupDialog.GetComponent<TutorialRewardPopup>();
			
			if (tutorialRewardPopup != null)
			{
				// The TutorialData from the payload is handed to the popup as it is.
				tutorialRewardPopup.SetTutorialData(tutorialData);
			}
		}
		
		this.currentPopup = popupDialog;
		
		SceneSingleton<GameSpeedManager>.Instance.Pause();
	}
	
	void On_Create_Language_Popup(Notification notification)
	{
		if (languagePopupSample == null)
		{
			return;
		}
		
		GameObject popupDialog = NGUITools.AddChild(popupUiParent.gameObject, languagePopupSample.gameObject);
		
		if (popupDialog != null)
		{
			LanguageSettingPopup languageSettingPopup = popupDialog.GetComponent<LanguageSettingPopup>();
			
			if (languageSettingPopup != null)
			{
				// The language popup is given the current Localization.language.
				languageSettingPopup.SetLanguage(Localization.language);
			}
		}
		
		this.currentPopup = popupDialog;
		SceneSingleton<GameSpeedManager>.Instance.Pause();
		
	}
	
	public void ClosedPopup(GameObject popupObject)
	{
		// Resumes the game speed that was paused when the popup opened.
		currentPopup = null;
		SceneSingleton<GameSpeedManager>.Instance.Resume();
	}
}
