using UnityEngine;

public class ItemTowerSelectUI : MonoBehaviour
{
	private EItemType itemType;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SetItemType(EItemType itemType)
	{
		this.itemType = itemType;
	}

	/// <summary>
	/// Closes the selection for the type last given to SetItemType, or the enum default if none was
	/// given.
	/// </summary>
	public void OnCancelButtonClicked()
	{
		SceneSingleton<ItemManager>.Instance.SetTowerSelectUI(itemType, false);
	}
}
