/*
 * Shows a daily bonus reward and grants it when the player confirms. SetDailyBonusItem must run
 * first. It fills the message and icon, and it stores the item type and amount that
 * OnOkButtonClicked later passes to ItemManager.AddItem before closing and destroying the popup.
 */
using UnityEngine;

public class DailyBonusPopup : MonoBehaviour
{

    public UILabel labelTitle;

    public UILabel labelMessage;
   

    public UISprite itemIconSprite;

    /// <summary>
    /// These are set only by SetDailyBonusItem. Until that call they hold the enum's default value
    /// and 0.
    /// </summary>
    private EItemType dailyBonusItemType;
    private int dailyBonusItemAmount;


    void Awake () {
	
	}

    void OnDestroy()
    {
    }


    public void OnOkButtonClicked()
    {
        GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);

        SceneSingleton<ItemManager>.Instance.AddItem(this.dailyBonusItemType, this.dailyBonusItemAmount, true); 
        SceneSingleton<PopupManager>.Instance.ClosedPopup (this.gameObject);
                
        GameObject.DestroyObject(this.gameObject);
    }


    public void SetDailyBonusItem(EItemType itemType, int amount)
    {
        // Any item type other than the four handled below leaves title and sprite name empty. The
        // message then gets an empty title and the icon an empty sprite name.
        string title = string.Empty;
        string spriteName = string.Empty;

        if (itemType == EItemType.Item_Undo)
        {
            spriteName = "2048_ui_icon_item01_01";
            title = Localization.Get("item_undo_title");
        }
        else if(itemType == EItemType.Item_Constructor)
        {
            spriteName = "2048_ui_icon_item02_01";
            title = Localization.Get("item_constructor_title");
        }
        else if(itemType == EItemType.Item_Cleaner)
        {
            spriteName = "2048_ui_icon_item03_01";
            title = Localization.Get("item_cleaner_title");
        }
        else if(itemType == EItemType.Item_Vaccine)
        {
            spriteName = "2048_ui_icon_item04_01";
            title = Localization.Get("item_vaccine_title");
        }

        // The localized template holds placeholders that are replaced in place. For example,
        // amount 3 turns {reward_count} into "3".
        string format = Localization.Get ("dailybonus_message");
        format = format.Replace ("{reward_title}", title);
        format = format.Replace ("{reward_count}", amount.ToString());
        this.labelMessage.text = format;

        this.itemIconSprite.spriteName = spriteName;

        this.dailyBonusItemType = itemType;
        this.dailyBonusItemAmount = amount;
    }
}
