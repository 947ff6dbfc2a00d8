using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class ItemTests
{
    // A new game (tutorial, help and daily bonus done) on a save whose item.inventory holds that text; missions closed.
    static string Launch(string save, string inventory)
    {
        ExampleGame.SkipTutorial(save);
        // Each entry is Item_Name,count closed by ^. Passing null keeps the save's existing file,
        // as a relaunch does.
        if (inventory != null) File.WriteAllText(Path.Combine(save, "item.inventory"), inventory);
        Application.persistentDataPath = save;
        PlayerPrefs.SetInt("tutorial_popup_show", 1);
        PlayerPrefs.SetInt("last_daily_bonus_day", System.DateTime.Now.DayOfYear);
        ExampleGame.Start(save, true);
        ExampleGame.Command("click MissionOkButton");
        return save;
    }

    // The board laid out as (col, row, value) triples with the game's own block making.
    static void Lay(params int[] cells)
    {
        TileManager.Instance.Reset();
        for (int i = 0; i < cells.Length; i += 3) GameManager.Instance.MakeBlockOnTile(cells[i], cells[i + 1], cells[i + 2]);
        // Refreshes which item buttons are enabled for the new board.
        ItemManager.Instance.UpdateItemButtonStatus();
    }

    static int? At(int col, int row)
    {
        Tile tile = TileManager.Instance.GetTile(new Vector2(col, row));
        return tile.IsEmpty() ? null : tile.CurrentBlock.Value;
    }

    [Fact]
    public void ItemsActThroughTheirButtons()
    {
        Launch(Fresh.Folder(), "Item_Undo,1^Item_Constructor,1^Item_Cleaner,1^Item_Vaccine,1^");
        // Row 0 holds 2, 16, -2 and 8, with a 4 at (0,1).
        Lay(0, 0, 2, 1, 0, 16, 2, 0, -2, 3, 0, 8, 0, 1, 4);
        ExampleGame.Command("click CleanerButton");
        // Cleaner took the 2 and the 4 and left the 16, the 8 and the zombie.
        Assert.Equal(new int?[] { null, 16, -2, 8, null }, new[] { At(0, 0), At(1, 0), At(2, 0), At(3, 0), At(0, 1) });
        ExampleGame.Command("click VaccineButton");
        // Vaccine removed the -2 zombie, and Undo brings it back.
        Assert.Null(At(2, 0));
        ExampleGame.Command("click UndoButton");
        Assert.Equal(-2, At(2, 0));
        ExampleGame.Command("click ConstructorButton");
        // Constructor followed by a tap on the 8 at (3,0) turns it into 16.
        ExampleGame.Command("tile 3 0");
        Assert.Equal(16, At(3, 0));
        // One use of each item leaves every count at 0.
        foreach (string item in new[] { "Undo", "Constructor", "Cleaner", "Vaccine" }) Assert.Equal("0", ExampleGame.Label(item + "Count"));
    }

    [Fact]
    public void TowerSelectModeTakesATowerOrIsCancelled()
    {
        Launch(Fresh.Folder(), "Item_Constructor,2^");
        // The hammer is added at run time, because a hammer count in the file is not loaded.
        ItemManager.Instance.AddItem(EItemType.Item_Hammer, 1);
        // Row 0 holds 16, 4 and a -4 zombie.
        Lay(0, 0, 16, 1, 0, 4, 2, 0, -4);
        ExampleGame.Command("click ConstructorButton");
        // The hammer button is hidden while a tower is being chosen.
        Assert.Null(ExampleGame.FindButton("HammerButton"));
        // The row is already packed with no merge. In this mode the swipe and taps on the 16, the
        // zombie and an empty tile leave the board as it was.
        ExampleGame.Command("swipe left");
        ExampleGame.Command("tile 0 0");
        ExampleGame.Command("tile 2 0");
        ExampleGame.Command("tile 3 3");
        Assert.Equal(new int?[] { 16, 4, -4 }, new[] { At(0, 0), At(1, 0), At(2, 0) });
        // Cancel leaves the mode without using a Constructor.
        ExampleGame.Command("click CancelButton");
        Assert.False(ItemManager.Instance.IsTowerSelectItemMode());
        Assert.Equal("2", ExampleGame.Label("ConstructorCount"));
        // Hammer followed by a tap on the zombie removes it and uses the only hammer. The empty
        // button then takes no clicks.
        ExampleGame.Command("click HammerButton");
        ExampleGame.Command("tile 2 0");
        Assert.Null(At(2, 0));
        Assert.Equal(1, ItemManager.Instance.hammerUseCount);
        Assert.Equal("0", ExampleGame.Label("HammerCount"));
        Assert.False(ExampleGame.Click("HammerButton"));
        Assert.False(ItemManager.Instance.IsTowerSelectItemMode());
    }

    [Fact]
    public void UndoPutsAZombieThrownInTheMoveBackInTheCage()
    {
        Launch(Fresh.Folder(), "Item_Undo,1^");
        Lay(0, 0, 2);
        // Puts one zombie in the cage, as a saved game would restore it.
        ZombieManager.Instance.RestoreZombieInCageArchiveData(1);
        // The move throws it onto the board as a -2.
        ExampleGame.Command("swipe right");
        Assert.Equal(0, ZombieManager.Instance.GetZombieCountInCage());
        Assert.Contains(TileManager.Instance.GetAllTiles(), t => !t.IsEmpty() && t.CurrentBlock.Value == -2);
        // Undo puts the zombie back in the cage and the 2 back at (0,0), with no other block left.
        ExampleGame.Command("click UndoButton");
        Assert.Equal(1, ZombieManager.Instance.GetZombieCountInCage());
        Assert.Equal(2, At(0, 0));
        Assert.Single(TileManager.Instance.GetAllTiles(), t => !t.IsEmpty());
    }

    [Fact]
    public void DisabledButtonsIgnoreTapsAndAnEmptyItemOpensTheStore()
    {
        Launch(Fresh.Folder(), "Item_Undo,1^Item_Cleaner,1^");
        // With a 2 and a 4, no zombie and no move yet, the Undo, Cleaner and Vaccine buttons all
        // refuse taps, and the Undo count stays 1.
        Lay(0, 0, 2, 1, 0, 4);
        Assert.False(ExampleGame.Click("UndoButton"));
        Assert.False(ExampleGame.Click("CleanerButton"));
        Assert.False(ExampleGame.Click("VaccineButton"));
        Assert.Equal("1", ExampleGame.Label("UndoCount"));
        // Using an item whose count is 0 returns false and opens no popup.
        Assert.False(ItemManager.Instance.UseItem(EItemType.Item_Hammer));
        Assert.Null(PopupManager.Instance.currentPopup);
        // Now a zombie is on the board. Vaccine, with a count of 0, opens the store and leaves the
        // zombie in place.
        Lay(0, 0, 2, 1, 0, 4, 2, 0, -2);
        ExampleGame.Command("click VaccineButton");
        Assert.Contains("open: StorePopup", ExampleGame.Screen());
        Assert.Equal(-2, At(2, 0));
    }

    [Fact]
    public void CountsSurviveARelaunchButTheHammerLivesOneGame()
    {
        string save = Launch(Fresh.Folder(), "Item_Cleaner,2^Item_Hammer,3^");
        // The file's Hammer,3 is not loaded, so the count starts at 0.
        Assert.Equal("0", ExampleGame.Label("HammerCount"));
        ItemManager.Instance.AddItem(EItemType.Item_Hammer, 2);
        Lay(0, 0, 2, 1, 0, 8);
        ExampleGame.Command("click CleanerButton");
        // Using a Cleaner rewrites item.inventory at once with the new count.
        Assert.Contains("Item_Cleaner,1^", File.ReadAllText(Path.Combine(save, "item.inventory")));
        // Relaunches on the same save, keeping its file.
        Launch(save, null);
        Assert.Equal("1", ExampleGame.Label("CleanerCount"));
        Assert.Equal("0", ExampleGame.Label("HammerCount"));
        ItemManager.Instance.AddItem(EItemType.Item_Hammer, 2);
        // A new game takes the hammer count back to 0.
        GameManager.Instance.ReStartGame();
        Assert.Equal(0, ItemManager.Instance.GetItemCount(EItemType.Item_Hammer));
    }

    [Fact]
    public void AZombieCarryingAHammerDropsItOnTheButtonAndItsIconGoesEvenWithNoButton()
    {
        Launch(Fresh.Folder(), null);
        Lay();
        // Data 3 gives a zombie carrying a Hammer. One frame lets its item icon appear.
        ZombieManager.Instance.CreateZombie(3);
        ExampleGame.Frames(1);
        Zombie brute = ZombieManager.Instance.ZombiesOnWaveList.Single();
        Assert.Equal("Hammer", brute.ZombieData.Item);
        Assert.NotNull(Object.FindObjectOfType<UIZombieItem>());
        // Kills it with its whole HP, then waits three seconds for the dropped hammer to reach the
        // button.
        brute.MakeDamage(brute.HP, false);
        ExampleGame.Command("wait 3");
        Assert.Equal("1", ExampleGame.Label("HammerCount"));
        Assert.NotNull(ExampleGame.FindButton("HammerButton"));
        // Removes the hammer button from the list. The next dropped icon must still go away.
        ItemManager.Instance.itemButtonList.RemoveAll(b => b.ItemType == EItemType.Item_Hammer);
        ZombieManager.Instance.CreateZombie(3);
        ExampleGame.Frames(1);
        brute = ZombieManager.Instance.ZombiesOnWaveList.Last();
        brute.MakeDamage(brute.HP, false);
        ExampleGame.Command("wait 3");
        Assert.Null(Object.FindObjectOfType<UIZombieItem>());
    }
}
