/*
 * Keeps the player's item counts in a dictionary persisted under one storage key, and keeps the
 * item buttons in step with it. Counts rise through PurchaseItem and AddItem and fall through
 * UseItem. The constructor and hammer are different: UseItem only switches the board into a
 * tower-select mode for them. CompleteUseItemAtSelectedMode deducts those two later and leaves
 * that mode. The hammer count is zeroed on load and on Reset, so hammers do not carry over between
 * games.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemManager : SceneSingleton<ItemManager> {

    private Dictionary<EItemType, int> itemInventoryDict;
    public List<ItemButton> itemButtonList;
    public GameObject itemUI;
    public GameObject skillUI;

    public ItemTowerSelectUI towerSelectUI;
    private bool towerSelectedMode = false;

    private EItemType itemTypeForTowerSelectedMode = EItemType.Item_Unknown;

    /// <summary>
    /// Counts hammers actually spent through CompleteUseItemAtSelectedMode. Reset sets it back to
    /// 0.
    /// </summary>
    public int hammerUseCount = 0;

    private readonly string itemInveontoryFilePath = "item.inventory";

    //======================================================
    void Start()
    {
        this.LoadItemInventory();
        this.UpdateItemCount();
    }

    void Update()
    {

    }

    /// <summary>
    /// This is a per-game reset that zeroes only the hammer; other items keep their counts. Buttons
    /// are then refreshed and their remain checks restarted.
    /// </summary>
    public void Reset()
    {
        if (this.itemInventoryDict.ContainsKey(EItemType.Item_Hammer))
        {
            this.itemInventoryDict[EItemType.Item_Hammer] = 0;
        }

        this.hammerUseCount = 0;

        this.UpdateItemCount();
        this.StartCheckRemainCoroutine();
    }

	//======================================================
	private void LoadItemInventory()
	{
        if (Utility.isValueStored(this.itemInveontoryFilePath))
        {
            // Types missing from the stored dictionary are simply absent. GetItemCount and
            // UpdateItemCount read a missing key as 0, and UseItem treats it as not enough items.
            this.itemInventoryDict = Utility.loadDictionary<EItemType, int>(this.itemInveontoryFilePath);
        }
        else
        {
            this.itemInventoryDict = new Dictionary<EItemType, int>();
        }

        // The hammer is zeroed at load, before anything reads the dictionary. The zero reaches
        // storage at the next save.
        if (this.itemInventoryDict.ContainsKey(EItemType.Item_Hammer))
        {
            this.itemInventoryDict[EItemType.Item_Hammer] = 0;
        }
	}
	//======================================================
	private bool SaveItemInventory()
	{						
		return Utility.saveDictionary<EItemType, int>(itemInveontoryFilePath, itemInventoryDict);
	}	

    //======================================================
    public void StartCheckRemainCoroutine()
    {
        for(int i = 0; i < this.itemButtonList.Count; i++)
        {
            ItemButton itemButton = this.itemButtonList[i];
            itemButton.StopRemainAnimation();
            itemButton.StartCheckRemainCoroutine();
        }        
    }


    //======================================================
    public void PurchaseItem(EItemType itemType, int count)
    {
        // A missing dictionary is created here, so a purchase still works if the inventory has not
        // been loaded yet.
        if (this.itemInventoryDict == null)
        {
            this.itemInventoryDict = new Dictionary<EItemType, int>();
        }

        // Item_Unknown is ignored without touching the UI or storage.
        if (itemType == EItemType.Item_Unknown)
        {
            return;
        }

        if (itemType == EItemType.Item_All)
        {
            // Item_All adds count to every type from Item_Undo through Item_Vaccine by casting the
            // ints in that range back to EItemType. For example, count 2 adds 2 to each of those
            // types.
            for (int i = (int)EItemType.Item_Undo; i <= (int)EItemType.Item_Vaccine; i++)
            {
                if (!itemInventoryDict.ContainsKey((EItemType)i))
                {
                    itemInventoryDict.Add((EItemType)i, count);
                }
                else
                {
                    int curCount = itemInventoryDict[(EItemType)i];
                    curCount = curCount + count;
                    itemInventoryDict[(EItemType)i] = curCount;
                }
            }
        }
        else
        {
            if (!itemInventoryDict.ContainsKey(itemType))
            {
                itemInventoryDict.Add(itemType, count);
            }
            else
            {
                int curCount = itemInventoryDict[itemType];
                curCount = curCount + count;
                itemInventoryDict[itemType] = curCount;
            }
        }

        // 상품을 구입한 경우 버튼이 팡 팡거리면서 변화사항을 보이도록 연출 추가
        List<ItemButton> buttonList = this.GetItemButton(itemType);
        // For Item_All, GetItemButton returns every button whose type is below Item_All, so all of
        // them bounce.
        foreach(ItemButton itemButton in buttonList)
        {
            TransformBehaviour transformBehaviour = TransformBehaviour.GetTransformBehaviour(itemButton.gameObject);
            transformBehaviour.PlayAnimation<float>(transformBehaviour.scaleFunc, new TransformData<float>(1.0f, 1.5f, 0.3f, TransformMethod.Bounce));
        }

        this.UpdateItemCount();
        // A purchase always saves immediately, unlike AddItem.
        this.SaveItemInventory();
    }

    //======================================================
    public void AddItem(EItemType itemType, int count, bool saveFile = true)
    {
        // Works like PurchaseItem for a single type, without the Unknown/All handling. Passing
        // saveFile as false skips the write and leaves the change in memory until the next save.
        if (this.itemInventoryDict == null)
        {
            this.itemInventoryDict = new Dictionary<EItemType, int>();
        }

        if (!itemInventoryDict.ContainsKey(itemType))
        {
            itemInventoryDict.Add(itemType, count);
        }
        else
        {
            int curCount = itemInventoryDict[itemType];
            curCount = curCount + count;
            itemInventoryDict[itemType] = curCount;
        }

        // 상품을 구입한 경우 버튼이 팡 팡거리면서 변화사항을 보이도록 연출 추가
        List<ItemButton> buttonList = this.GetItemButton(itemType);
        foreach (ItemButton itemButton in buttonList)
        {
            TransformBehaviour transformBehaviour = TransformBehaviour.GetTransformBehaviour(itemButton.gameObject);
            transformBehaviour.PlayAnimation<float>(transformBehaviour.scaleFunc, new TransformData<float>(1.0f, 1.5f, 0.3f, TransformMethod.Bounce));
        }

        this.UpdateItemCount();
        if (saveFile)
            this.SaveItemInventory();
    }

    //======================================================
    /// <summary>
    /// 아이템 사용여부 리턴하기.. 사용했으면 true, 안했으면 false
    /// </summary>
    /// <param name="itemType"></param>
    /// <returns></returns>
	public bool UseItem(EItemType itemType)
    {
        // Returns false when the item cannot be used. For any type except the hammer, a missing or
        // empty count also opens the store.
        Debug.Log("Use Item : " + itemType);
        if (itemInventoryDict == null)
        {
            return false;
        }

        if (!itemInventoryDict.ContainsKey(itemType))
        {
            // 아이템 개수가 부족하 경우 상점 오픈
            if(itemType != EItemType.Item_Hammer)
            {
                SceneSingleton<GameManager>.Instance.OnStoreButtonClicked();
            }
            return false;
        }

        // A count below 1 is handled the same way as a missing entry.
        int curCount = itemInventoryDict[itemType];
        if(curCount < 1)
        {
            //개수가 1개 미만이면 상점 오픈..
            // 아이템 개수가 부족하 경우 상점 오픈
            if (itemType != EItemType.Item_Hammer)
            {
                SceneSingleton<GameManager>.Instance.OnStoreButtonClicked();
            }
            return false;
        }

        // itemtype 에 따라.오픈 팝업이 다를 경우 이곳에서 팝업 오픈
        if(itemType == EItemType.Item_Undo)
        {
            // 사운드
            SceneSingleton<GameManager>.Instance.Undo();
            GameSceneSound.Instance.PlaySound(EGameSceneSound.ItemUndo);
            // The same isGameOverSpeed reset follows the undo, cleaner and vaccine effects, but
            // not the select-mode items.
            if (SceneSingleton<GameSpeedManager>.Instance.isGameOverSpeed)
            {
                SceneSingleton<GameSpeedManager>.Instance.Reset();
            }
        }
        else if(itemType == EItemType.Item_Constructor)
        {
            GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
            //타워 생성기
            this.SetTowerSelectUI(itemType, true);
            // Returns true without spending the item. The count drops only in
            // CompleteUseItemAtSelectedMode.
            return true;
        }
        else if(itemType == EItemType.Item_Cleaner)
        {
            // Board state is archived through GameManager before the blocks are cleared.
            SceneSingleton<GameManager>.Instance.MakeTileArchiveData();
            SceneSingleton<TileManager>.Instance.ClearAllLowBlocks();
            GameSceneSound.Instance.PlaySound(EGameSceneSound.ItemCleaner);
            if (SceneSingleton<GameSpeedManager>.Instance.isGameOverSpeed)
            {
                SceneSingleton<GameSpeedManager>.Instance.Reset();
            }
        }
        else if(itemType == EItemType.Item_Vaccine)
        {
            SceneSingleton<GameManager>.Instance.MakeTileArchiveData();
            SceneSingleton<TileManager>.Instance.ClearAllZombieBlocks();
            GameSceneSound.Instance.PlaySound(EGameSceneSound.ItemVaccine);
            if (SceneSingleton<GameSpeedManager>.Instance.isGameOverSpeed)
            {
                SceneSingleton<GameSpeedManager>.Instance.Reset();
            }
        }
        else if(itemType == EItemType.Item_Hammer)
        {
            GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
            this.SetTowerSelectUI(itemType, true);
            return true;
        }

        // Only undo, cleaner and vaccine reach this point, so only they are tracked and
        // decremented here.
        SceneSingleton<EventTrackingManager>.Instance.EventUseItem(itemType);

        curCount--;
        itemInventoryDict[itemType] = curCount;

        this.UpdateItemCount();
        this.SaveItemInventory();

        return true;
    }

    //======================================================
    public bool CompleteUseItemAtSelectedMode(EItemType itemType)
    {
        // The count is checked again here. On any false return, select mode is left as it is.
        if (itemInventoryDict == null)
        {
            return false;
        }

        if (!itemInventoryDict.ContainsKey(itemType))
        {
            return false;
        }

        int curCount = itemInventoryDict[itemType];
        if (curCount < 1)
        {
            return false;
        }

        if(itemType == EItemType.Item_Hammer)
        {
            this.hammerUseCount++;
        }

        SceneSingleton<EventTrackingManager>.Instance.EventUseItem(itemType);

        curCount--;
        itemInventoryDict[itemType] = curCount;

        this.UpdateItemCount();
        this.SaveItemInventory();

        // Leaving select mode restores the item and skill bars and passes the new mode to
        // TileManager.
        this.SetTowerSelectUI(itemType, false);
        return true;
    }

    //======================================================
	public void UpdateItemCount()
	{
        for(int i = 0; i < this.itemButtonList.Count; i++)
        {
            ItemButton itemButton = this.itemButtonList[i];
            // A button whose type has no entry shows 0.
            if (this.itemInventoryDict.ContainsKey(itemButton.ItemType))
            {
                int count = this.itemInventoryDict[itemButton.ItemType];
                itemButton.SetItemCount(count);
            }
            else
            {
                itemButton.SetItemCount(0);
            }
        }

        this.UpdateItemButtonStatus();
	}

    //======================================================
    public void UpdateItemButtonStatus()
    {
        for (int i = 0; i < this.itemButtonList.Count; i++)
        {
            ItemButton itemButton = this.itemButtonList[i];
            itemButton.UpdateButtonStatus();
        }
    }

    //======================================================
    public void SetTowerSelectUI(EItemType itemtype, bool enable)
    {
        // Enabling hides the item and skill bars, shows the selector with its item type, and shows
        // a tutorial for the constructor or hammer. Disabling reverses this and shows the gameplay
        // tutorial.
        if(enable)
        {
            this.itemUI.SetActive(false);
            this.skillUI.SetActive(false);

            this.towerSelectUI.gameObject.SetActive(true);
            this.towerSelectUI.SetItemType(itemtype);

            if(itemtype == EItemType.Item_Constructor)
            {
                SceneSingleton<GameManager>.Instance.ShowTutorialUI(ETutoralType.ItemConstructor);
            }
            else if(itemtype == EItemType.Item_Hammer)
            {
                SceneSingleton<GameManager>.Instance.ShowTutorialUI(ETutoralType.ItemHammer);
            }

            this.towerSelectedMode = true;
            this.itemTypeForTowerSelectedMode = itemtype;

        }
        else
        {
            this.itemUI.SetActive(true);
            this.skillUI.SetActive(true);

            this.towerSelectUI.gameObject.SetActive(false);

            this.towerSelectedMode = false;
            this.itemTypeForTowerSelectedMode = EItemType.Item_Unknown;

            SceneSingleton<GameManager>.Instance.ShowTutorialUI(ETutoralType.GamePlay);
        }

        // TileManager is told in both branches, using the mode flag that was just set.
        SceneSingleton<TileManager>.Instance.SetTowerSelectUI(itemtype, this.towerSelectedMode);
    }

    //======================================================
    public bool IsTowerSelectItemMode()
    {
        return this.towerSelectedMode;
    }

    //======================================================
    public EItemType GetItemTypeForTowerSelectMode()
    {
        return this.itemTypeForTowerSelectedMode;
    }

    //======================================================
    public List<ItemButton> GetItemButton(EItemType itemType)
    {
        List<ItemButton> buttonList = new List<ItemButton>();

        for(int i = 0; i < this.itemButtonList.Count; i ++)
        {
            // Item_All matches every button whose type is below Item_All in the enum. Other types
            // must match exactly, so a type with no button returns an empty list.
            if(itemType == EItemType.Item_All)
            {
                if(this.itemButtonList[i].ItemType < EItemType.Item_All)
                {
                    buttonList.Add(this.itemButtonList[i]);
                }
            }
            else if(this.itemButtonList[i].ItemType == itemType)
            {
                buttonList.Add(this.itemButtonList[i]);
            }
        }

        return buttonList;
    }

    /// <summary>
    /// Returns 0 for a null dictionary or a missing type.
    /// </summary>
    public int GetItemCount(EItemType itemType)
    {
        if (this.itemInventoryDict == null)
        {
            return 0;
        }

        if (this.itemInventoryDict.ContainsKey(itemType))
        {
            return this.itemInventoryDict[itemType];
        }

        return 0;
    }

}
