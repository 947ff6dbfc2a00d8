/*
 * Builds a grid of collection cells, one for every tower GameDataManager lists, when the popup
 * starts. On close it clears the new-tower and new-zombie marks, sends Update_Collection_Status
 * after that, and then removes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionPopup : MonoBehaviour
{
	public GameObject gridObject;
	public GameObject towerCollectionObjectSample;

	public int columnCount = 3;
	public float cellWidth = 200f;
	public float cellHeight = 260f;

	void Start()
	{
		List<TowerData> towerDataList = Singleton<GameDataManager>.Instance.GetAllTowerDataList();

		for (int i = 0; i < towerDataList.Count; i++)
		{
			GameObject child = NGUITools.AddChild(gridObject, towerCollectionObjectSample);
			// Cells fill each row left to right, and integer division picks the row: with the
			// defaults, i = 4 lands in column 1, row 1, at (200, -260).
			child.transform.localPosition = new Vector3((i % columnCount) * cellWidth, -(i / columnCount) * cellHeight, 0f);

			// A cell without a TowerCollectionObject stays a plain copy of the sample.
			TowerCollectionObject towerCollectionObject = child.GetComponent<TowerCollectionObject>();
			if (towerCollectionObject != null)
			{
				towerCollectionObject.SetTowerData(towerDataList[i]);
			}
		}
	}

	public void OnCloseButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);

		SceneSingleton<BlockManager>.Instance.ClearNewCollectionTower();
		SceneSingleton<ZombieManager>.Instance.ClearNewCollectionZombie();
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Update_Collection_Status);

		SceneSingleton<PopupManager>.Instance.ClosedPopup(gameObject);
		DestroyObject(gameObject);
	}
}
