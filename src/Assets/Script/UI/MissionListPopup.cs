/*
 * Fills a single column with a row for every mission MissionManager returns when the popup starts,
 * and removes the popup on close.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionListPopup : MonoBehaviour
{
	public GameObject gridObject;
	public GameObject missionObjectSample;

	public float cellHeight = 120f;

	void Start()
	{
		List<MissionData> missionDataList = SceneSingleton<MissionManager>.Instance.GetAllMissionDataList();

		for (int i = 0; i < missionDataList.Count; i++)
		{
			GameObject child = NGUITools.AddChild(gridObject, missionObjectSample);
			// Rows run downward from the grid origin: i = 2 sits at y = -240 with the default
			// cellHeight of 120.
			child.transform.localPosition = new Vector3(0f, -i * cellHeight, 0f);

			// A row without a CompleteMissionObject stays a plain copy of the sample.
			CompleteMissionObject missionObject = child.GetComponent<CompleteMissionObject>();
			if (missionObject != null)
			{
				missionObject.SetMissionData(missionDataList[i]);
			}
		}
	}

	public void OnCloseButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);

		SceneSingleton<PopupManager>.Instance.ClosedPopup(gameObject);
		DestroyObject(gameObject);
	}
}
