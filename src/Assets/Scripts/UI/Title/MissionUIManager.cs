/*
 * Keeps the current-mission panel in step with MissionManager and queues reward panels for cleared
 * missions. Start subscribes to the clear and new-mission notifications, and OnDestroy
 * unsubscribes. Both handlers refresh the panel. The clear handler also queues the mission's key
 * when its reward is passive, and Update shows the queued rewards one per frame, each only while
 * no reward panel and no popup are up.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionUIManager : SceneSingleton<MissionUIManager>
{
	public CurrentMissionUI currentMissionUI;

	public GameObject missionRewardUISample;
	public GameObject missionRewardUIParent;

	// cleared missions whose reward panel is still to be shown, one at a time
	private Queue<string> rewardMissionKeyQueue = new Queue<string>();

	void Start()
	{
		// Observers are added only if a NotificationCenter exists at Start; without one, neither
		// notification ever reaches this manager.
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notificationCenter != null)
		{
			notificationCenter.AddObserver(On_MissionManager_Clear_Mission, Message.MissionManager_Clear_Mission);
			notificationCenter.AddObserver(On_MissionManager_New_Mission, Message.MissionManager_New_Mission);
		}
	}

	void OnDestroy()
	{
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notificationCenter != null)
		{
			notificationCenter.RemoveObserver(On_MissionManager_Clear_Mission);
			notificationCenter.RemoveObserver(On_MissionManager_New_Mission);
		}
	}

	void Update()
	{
		// one reward at a time, never over a popup (closing either resumes the game)
		if (rewardMissionKeyQueue.Count > 0 && MissionRewardUI.enabledObject == null && PopupManager.Instance.currentPopup == null)
		{
			ShowMissionRewardUI(rewardMissionKeyQueue.Dequeue());
		}
	}

	/// <summary>
	/// Drops rewards not yet shown; reward panels already on screen stay.
	/// </summary>
	public void Reset()
	{
		rewardMissionKeyQueue.Clear();
		UpdateCurrentMissions();
	}

	/// <summary>
	/// Returns true only when this call opens the panel. It returns false when there is no panel,
	/// no running mission, another popup is up, or the panel was already open.
	/// </summary>
	public bool ShowCurrentMissionUI(bool autoDisappear)
	{
		if (currentMissionUI == null)
		{
			return false;
		}

		List<string> missionKeyList = SceneSingleton<MissionManager>.Instance.GetProcessingMissionKeyList();
		if (missionKeyList == null || missionKeyList.Count == 0)
		{
			return false;
		}

		// Show closes the panel when it is already up
		GameObject currentPopup = PopupManager.Instance.currentPopup;
		bool alreadyShown = currentPopup == currentMissionUI.gameObject;
		if (currentPopup != null && !alreadyShown)
		{
			return false;
		}

		UpdateCurrentMissions();
		currentMissionUI.Show(autoDisappear);

		// With the panel already the current popup, Show still runs, but the result is false.
		return !alreadyShown;
	}

	void UpdateCurrentMissions()
	{
		if (currentMissionUI != null)
		{
			currentMissionUI.SetMissions(SceneSingleton<MissionManager>.Instance.GetProcessingMissionKeyList());
		}
	}

	void ShowMissionRewardUI(string missionKey)
	{
		if (missionRewardUISample == null)
		{
			return;
		}

		// The panel comes from GameObjectPool and is placed at its parent's origin at unit scale.
		// Without a parent it keeps the pool's parent.
		GameObject rewardObject = GameObjectPool.Instantiate(missionRewardUISample);
		if (missionRewardUIParent != null)
		{
			rewardObject.transform.parent = missionRewardUIParent.transform;
		}
		rewardObject.transform.localPosition = Vector3.zero;
		rewardObject.transform.localScale = Vector3.one;

		MissionRewardUI missionRewardUI = rewardObject.GetComponent<MissionRewardUI>();
		if (missionRewardUI != null)
		{
			missionRewardUI.Set(missionKey);
		}
	}

	void On_MissionManager_Clear_Mission(Notification notification)
	{
		// A userInfo value that is not a MissionData gives null, so nothing is queued, yet the
		// panel is still refreshed.
		MissionData missionData = notification.userInfo["missionData"] as MissionData;

		// only missions with a passive reward have something to show
		if (missionData != null && !string.IsNullOrEmpty(missionData.RewardKey)
			&& SceneSingleton<MissionManager>.Instance.GetPassiveData(missionData.RewardKey) != null)
		{
			rewardMissionKeyQueue.Enqueue(missionData.Key);
		}

		UpdateCurrentMissions();
	}

	void On_MissionManager_New_Mission(Notification notification)
	{
		UpdateCurrentMissions();
	}
}
