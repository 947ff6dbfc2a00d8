/*
 * One reward row in the tutorial reward popup; SetItemCount fills in the name and icon for four
 * item types and writes the amount.
 */
using UnityEngine;

public class TutorialRewardItem : MonoBehaviour
{
	/// <summary>
	/// Public so the popup can read it when it grants the reward.
	/// </summary>
	public EItemType itemType;
	public UISprite itemIconSprite;
	public UILabel itemNameLabel;
	public UILabel amountLabel;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// Types other than these four, such as the hammer, keep the prefab's name and icon but still
	/// get the amount; for example, a count of 2 shows "x2".
	/// </summary>
	public void SetItemCount(int count)
	{
		// 이름을 설정하고..
		if(itemType == EItemType.Item_Undo)
		{
			itemNameLabel.text = Localization.Get("item_undo_title", true);
			itemIconSprite.spriteName = "2048_ui_icon_item01_01";
		}
		else if(itemType == EItemType.Item_Constructor)
		{
			itemNameLabel.text = Localization.Get("item_constructor_title", true);
			itemIconSprite.spriteName = "2048_ui_icon_item05_01";
		}
		else if(itemType == EItemType.Item_Cleaner)
		{
			itemNameLabel.text = Localization.Get("item_cleaner_title", true);
			itemIconSprite.spriteName = "2048_ui_icon_item03_01";
		}
		else if(itemType == EItemType.Item_Vaccine)
		{
			itemNameLabel.text = Localization.Get("item_vaccine_title", true);
			itemIconSprite.spriteName = "2048_ui_icon_item04_01";
		}

		// 개수는
		amountLabel.text = string.Format("x{0}", count);

	}
}
