using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    // Runs frames until done() holds; merges slow time down and zombies take their time, so no fixed waits.
    static void Until(Func<bool> done, int seconds = 120)
    {
        for (int f = 0; !done(); f++)
        {
            // Fails after seconds × FramesPerSecond frames, 120 seconds by default, and prints the
            // screen to show where it stopped.
            Assert.True(f < seconds * ExampleGame.FramesPerSecond, "the tutorial stalled:\n" + ExampleGame.Screen());
            ExampleGame.Frames(1);
        }
    }

    static bool Shows(TutorialType type) => TutorialManager.Instance.GetProcessingTutorialDataList().Exists(d => d.Type == type);

    static void DialogOk()
    {
        Until(() => ExampleGame.FindButton("DialogOkButton") != null);
        Assert.True(ExampleGame.Click("DialogOkButton"));
    }

    static string SwipeWhenGuided(string direction)
    {
        // A swipe before the guide shows gets an alert and does not move the board.
        Until(() => Shows(TutorialType.Type_Swife));
        return ExampleGame.Command("swipe " + direction);
    }

    static int Value(int col, int row) => TileManager.Instance.GetTile(new Vector2(col, row)).CurrentBlock.Value;

    [Fact]
    public void TutorialPlaysFromTheFirstLaunchToTheRewardAndANormalGame()
    {
        string save = Fresh.Folder();
        ExampleGame.Start(save, true);
        string screen = ExampleGame.Screen();
        Assert.Contains("open: TutorialDialog", screen);
        Assert.Contains("WaveButton", screen);
        // The first tutorial screen shows only the wave button; coins, towers, undo and missions
        // stay hidden.
        foreach (string hidden in new[] { "Coin:", "TowerDamageButton", "UndoButton", "MissionButton" }) Assert.DoesNotContain(hidden, screen);

        DialogOk();
        SwipeWhenGuided("right");
        DialogOk();
        SwipeWhenGuided("top");
        // After the right and top swipes, tile (3, 3) holds 8.
        Assert.Equal(8, Value(3, 3));
        DialogOk();
        Until(() => Shows(TutorialType.Type_ZombieWave) && ZombieManager.Instance.IsExistZombiesOnWave());
        int coin = 0;
        // coin is sampled on every frame before the skill guide shows, so it holds the balance
        // just before the 100 coin grant.
        Until(() => { bool shown = Shows(TutorialType.Type_UseSkill); if (!shown) coin = CoinManager.Instance.Coin; return shown; });
        Assert.Equal(coin + 100, CoinManager.Instance.Coin);
        // The unguided critical-hit button only flashes an alert and costs nothing; the guided
        // damage button spends coins.
        Assert.Contains("flashes its alert", ExampleGame.Command("click TowerCriticalHitButton"));
        Assert.Equal(coin + 100, CoinManager.Instance.Coin);
        Assert.Contains("open: TutorialDialog", ExampleGame.Command("click TowerDamageButton"));
        Assert.True(CoinManager.Instance.Coin < coin + 100);

        DialogOk();
        Until(() => Shows(TutorialType.Type_Swife));
        // Tile (0, 0) is negative and (1, 0) holds its opposite; the left swipe leaves (0, 0) at
        // 0.
        Assert.True(Value(0, 0) < 0 && Value(1, 0) == -Value(0, 0));
        SwipeWhenGuided("left");
        DialogOk();
        Assert.Equal(0, Value(0, 0));
        Until(() => ExampleGame.Label("UndoRewardCount") != null);
        screen = ExampleGame.Screen();
        Assert.Contains("open: TutorialRewardPopup", screen);
        foreach (string item in new[] { "Undo", "Constructor", "Cleaner", "Vaccine" }) Assert.Contains(item + "RewardCount: x2", screen);
        // Tutorial play does not advance any mission.
        Assert.All(MissionManager.Instance.processingUserMissionDataList, m => Assert.Equal(0, m.value));

        screen = ExampleGame.Command("click OkButton");
        Assert.False(TutorialManager.Instance.tutorialMode);
        // Finishing the tutorial writes the text "False" to this file.
        Assert.Equal("False", File.ReadAllText(Path.Combine(save, "tutorial.file.name")));
        foreach (EItemType item in new[] { EItemType.Item_Undo, EItemType.Item_Constructor, EItemType.Item_Cleaner, EItemType.Item_Vaccine })
            Assert.Equal(2, ItemManager.Instance.GetItemCount(item));
        Assert.Equal("1", ExampleGame.Label("Wave"));
        Assert.Equal("0", ExampleGame.Label("Score"));

        // Launching again from the same folder skips the tutorial and keeps the granted items.
        ExampleGame.Start(save, true);
        screen = ExampleGame.Screen();
        Assert.False(TutorialManager.Instance.tutorialMode);
        Assert.DoesNotContain("TutorialDialog", screen);
        Assert.Contains("UndoCount: 2", screen);
    }

    [Fact]
    public void OnlyTheGuidedSwipeMovesTheBoard()
    {
        ExampleGame.Start(Fresh.Folder(), true);
        DialogOk();
        Until(() => Shows(TutorialType.Type_Swife));
        string screen = ExampleGame.Command("swipe left");
        Assert.Contains("flashes its alert", screen);
        Assert.Contains("open: SwipeGuide", screen);
        Assert.Equal(2, Value(1, 1));
        Assert.Equal(2, Value(2, 1));
        screen = ExampleGame.Command("swipe right");
        Assert.DoesNotContain("flashes", screen);
        // The two 2s at (1, 1) and (2, 1) merge into a 4 at (3, 1).
        Assert.Equal(4, Value(3, 1));
    }

    [Fact]
    public void AFullCageDoesNotEndTheTutorial()
    {
        ExampleGame.Start(Fresh.Folder(), true);
        // Fills the cage to exactly its capacity while the tutorial is running.
        for (int i = 0; i < PassiveData.ZOMBIE_CAGE_HP; i++)
        {
            Assert.True(ZombieManager.Instance.CreateZombie(1));
            ZombieManager.Instance.ArrivedCage(ZombieManager.Instance.LastOnWaveZombie());
        }
        ExampleGame.Frames(60);
        Assert.Equal(PassiveData.ZOMBIE_CAGE_HP, ZombieManager.Instance.GetZombieCountInCage());
        Assert.NotEqual(EGameStatus.GameOver, GameManager.Instance.gameStatus);
        Assert.DoesNotContain("ending cinema", ExampleGame.Screen());
        Assert.NotNull(ExampleGame.FindButton("DialogOkButton"));
    }

    [Fact]
    public void AStuckBoardOffersAMoreChanceThatClearsSmallTowers()
    {
        ExampleGame.Start(Fresh.Folder(), true);
        DialogOk();
        Until(() => Shows(TutorialType.Type_Swife));
        for (int col = 0; col < 4; col++)
            for (int row = 0; row < 4; row++) GameManager.Instance.MakeBlockOnTile(col, row, (col + row) % 2 == 0 ? 2 : 8);
        string screen = ExampleGame.Command("swipe right");
        Assert.Contains("open: GameAlertPopup", screen);
        Assert.Contains("The board is full!", screen);
        ExampleGame.Command("click OkButton");
        // The offered chance empties the cells where col + row is even, which held the 2s, and
        // keeps the 8s.
        for (int col = 0; col < 4; col++)
            for (int row = 0; row < 4; row++)
                Assert.Equal((col + row) % 2 == 0, TileManager.Instance.GetTile(new Vector2(col, row)).IsEmpty());
        Assert.True(TutorialManager.Instance.tutorialMode);
    }
}
