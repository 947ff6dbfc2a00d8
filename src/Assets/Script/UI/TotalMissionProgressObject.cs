/*
 * Keeps a progress bar and a "cleared/total" label in step with MissionManager's completed
 * missions. It refreshes when enabled, at Start, and whenever NotificationCenter sends
 * MissionManager_Clear_Mission while the object is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TotalMissionProgressObject : MonoBehaviour {
	public UIProgressBar		progressBar;
	public UILabel				progressLabel;
	
	void OnEnable () 
	{
		if( SceneSingleton<NotificationCenter>.Instance != null ) {
			NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
			notificationCenter.AddObserver(On_MissionManager_Clear_Mission, Message.MissionManager_Clear_Mission);
		}
		
		UpdateProgress();
	}
	
	void Start () 
	{
		UpdateProgress();
	}

	
	/// <summary>
	/// Removing the observer here matches the AddObserver in OnEnable, so a disabled object gets no
	/// mission notifications.
	/// </summary>
	void OnDisable () 
	{
		if( SceneSingleton<NotificationCenter>.Instance != null ) {
			NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
			notificationCenter.RemoveObserver(On_MissionManager_Clear_Mission);
		}
	}
	
	private void UpdateProgress()
	{
		Debug.Log( gameObject.name );

		List<MissionData> missionDataList = SceneSingleton<MissionManager>.Instance.GetAllMissionDataList();
		ICollection<string > missionClearHashSet = SceneSingleton<MissionManager>.Instance.completeMissionKeyHashSet;
		
		if( missionDataList == null || missionClearHashSet == null ) return;
		// Cleared count over mission count: 3 of 12 gives 0.25 and the label "3/12".
		float percent = missionClearHashSet.Count/(float)missionDataList.Count;
		string str = string.Format( "{0}/{1}", missionClearHashSet.Count, missionDataList.Count );
		progressBar.value = percent;
		progressLabel.text = str;
	}
	
	private void On_MissionManager_Clear_Mission( Notification notification )
	{
		UpdateProgress();
	}
}
