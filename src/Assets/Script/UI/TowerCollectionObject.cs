/*
 * Shows one tower card in the collection view: a pooled Block model on the card plate, its
 * localized name and level, a locked or unlocked state set by the player's best tower score, and a
 * new badge from BlockManager.
 */
using UnityEngine;

public class TowerCollectionObject : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel descLabel;
	
	public GameObject cardPlateObject;
	public GameObject unlockObject;
	public UILabel unlockLabel;
	
	public UISprite newIconSprite;
	public UISprite bgSprite;

	private Block block;

	void Start () {
	}
	
	void Update () {
	}
	
	void OnDestroy()
	{
		if (block != null)
		{
			// Returns the block taken in SetTowerData to GameObjectPool. Each SetTowerData call
			// takes a new block, and only the last one is held here.
			GameObjectPool.Destroy(block.gameObject);
		}
		
		block = null;
	}
	
	public void SetTowerData(TowerData towerData)
	{
		block = GameObjectPool.Instantiate<Block>(SceneSingleton<BlockManager>.Instance.blockPrefabSampleDic[towerData.Value]);
		
		if (block == null)
		{
			return;
		}
		
		// Setting the parent keeps the world transform, so scale, position and rotation are reset
		// to place the block at the plate's origin.
		block.transform.parent = cardPlateObject.transform;
		block.transform.localScale = Vector3.one;
		block.transform.localPosition = Vector3.zero;
		block.transform.localRotation = Quaternion.Euler(0, 0, 0);
		
		nameLabel.text = Localization.Get(towerData.Name, true);
		descLabel.text = string.Format("Lv.{0}", BlockManager.GetTowerLvFromValue(towerData.Value));
		
		string lockString = Localization.Get("unlock_tower_desc", true);
		lockString = lockString.Replace("{level}", BlockManager.GetTowerLvFromValue(towerData.Value).ToString());
		unlockLabel.text = lockString;
		
		// A tower counts as unlocked once the best tower score reaches its Value; a best of 256
		// unlocks every tower whose Value is 256 or less.
		if (SceneSingleton<ScoreManager>.Instance.GetMaxTowerScore() >= towerData.Value)
		{
			unlockObject.SetActive(false);
			cardPlateObject.SetActive(true);
			
			bgSprite.spriteName = "2048_collectionbg01";
		}
		else
		{
			unlockObject.SetActive(true);
			cardPlateObject.SetActive(false);
			
			bgSprite.spriteName = "2048_collectionbg02";
		}
		
		if (SceneSingleton<BlockManager>.Instance.IsNewCollectionTower(towerData.Index))
		{
			newIconSprite.gameObject.SetActive(true);
		}
		else
		{
			newIconSprite.gameObject.SetActive(false);
		}
	}
}
