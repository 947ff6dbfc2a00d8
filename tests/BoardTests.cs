/*
 * Drives the board rules end to end. Each test starts a game in a fresh save folder, lays blocks
 * straight onto the 4x4 board, sends a swipe or click through ExampleGame.Command, and then checks
 * tile values, the block count and on-screen labels. All state lives in shared singletons such as
 * TileManager.Instance and GameManager.Instance, so NewGame must run before Lay.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{
    /// <summary>
    /// Returns the save folder so a test can relaunch against it. Each of up to four rounds tries
    /// OkButton, then MissionOkButton only if OkButton was not clicked, and runs 30 frames after a
    /// click.
    /// </summary>
    static string NewGame()
    {
        string save = Fresh.Folder();
        ExampleGame.SkipTutorial(save);
        ExampleGame.Start(save, true);
        for (int i = 0; i < 4; i++) if (ExampleGame.Click("OkButton") || ExampleGame.Click("MissionOkButton")) ExampleGame.Frames(30);
        return save;
    }

    // Clears the board and lays blocks (col, row, value) as the game's own MakeBlockOnTile does.
    static void Lay(params (int col, int row, int value)[] blocks)
    {
        TileManager.Instance.Reset();
        foreach (var b in blocks) Assert.True(GameManager.Instance.MakeBlockOnTile(b.col, b.row, b.value));
    }

    static int? At(int col, int row)
    {
        Tile tile = TileManager.Instance.GetTile(new Vector2(col, row));
        // GetTile takes x as the column and y as the row; an empty tile reads as null, so a block
        // of value 0 stays distinguishable from no block.
        return tile.IsEmpty() ? null : tile.CurrentBlock.Value;
    }

    static int Blocks() => TileManager.Instance.GetAllTiles().Count(t => !t.IsEmpty());

    [Fact]
    public void SwipeRightMergesTwoEqualTowersThroughTheScene()
    {
        NewGame();
        Lay((0, 0, 2), (1, 0, 2), (0, 2, 4));
        ExampleGame.Command("swipe right");
        // Row 0's two 2s merge into a 4 at the right edge, and row 2's lone 4 just slides there.
        // Three blocks is one more than the two towers left, so the move is expected to add a
        // block, and Score 4 is the merged value.
        Assert.Equal(4, At(3, 0));
        Assert.Equal(4, At(3, 2));
        Assert.Equal(3, Blocks());
        Assert.Equal("4", ExampleGame.Label("Score"));
        Assert.Equal("1/5", ExampleGame.Label("WaveCounter"));
    }

    [Fact]
    public void AMoveThatChangesNothingMakesNoBlockAndCountsNoTurn()
    {
        NewGame();
        Lay((3, 0, 2), (3, 1, 4));
        ExampleGame.Command("swipe right");
        Assert.Equal(2, Blocks());
        Assert.Equal(0, GameManager.Instance.GetTotalTurns());
        Assert.Equal("0/5", ExampleGame.Label("WaveCounter"));
    }

    [Fact]
    public void EqualTowersMergeOncePerTileAndANewlyReachedTowerIsMarked()
    {
        NewGame();
        Lay((0, 0, 2), (1, 0, 2), (2, 0, 2), (3, 0, 2), (0, 1, 2), (1, 1, 4), (0, 2, 4), (1, 2, 2), (2, 2, 2), (0, 3, 16), (1, 3, 16));
        BlockManager.Instance.ClearNewCollectionTower();
        ExampleGame.Command("swipe right");
        // Row 0 (2,2,2,2) gives 4,4 rather than 8, since each tile merges once. In row 2 (4,2,2)
        // the two 2s merge, and the new 4 stays apart from the old one. Row 3 gives 32, so Score
        // 44 = 4+4+4+32.
        Assert.Equal(new int?[] { 4, 4 }, new[] { At(2, 0), At(3, 0) });
        Assert.Equal(new int?[] { 2, 4 }, new[] { At(2, 1), At(3, 1) });
        Assert.Equal(new int?[] { 4, 4 }, new[] { At(2, 2), At(3, 2) });
        Assert.Equal(32, At(3, 3));
        Assert.Equal("44", ExampleGame.Label("Score"));
        Assert.Equal(32, ScoreManager.Instance.GetMaxTowerScore());
        Assert.Equal(32, PlayerPrefs.GetInt("max_tower_score"));
        Assert.True(BlockManager.Instance.IsNewCollectionTower(GameDataManager.Instance.GetTowerData(32).Index));
        Assert.False(BlockManager.Instance.IsNewCollectionTower(GameDataManager.Instance.GetTowerData(4).Index));
    }

    [Fact]
    public void AZombieCancelsATowerOfItsValueOnlyAndZombiesNeverMerge()
    {
        NewGame();
        Lay((0, 0, 4), (1, 0, -4), (0, 1, -2), (1, 1, -2), (0, 2, 2), (1, 2, -4));
        ExampleGame.Command("swipe right");
        // The 4 and -4 cancel into a block of value 0, not an empty tile. Equal zombies, and a 2
        // beside a -4, only slide, and cancelling scores nothing.
        Assert.Equal(0, At(3, 0));
        Assert.Equal(new int?[] { -2, -2 }, new[] { At(2, 1), At(3, 1) });
        Assert.Equal(new int?[] { 2, -4 }, new[] { At(2, 2), At(3, 2) });
        Assert.Equal("0", ExampleGame.Label("Score"));
    }

    [Fact]
    public void AFullBoardWithNoMergeAlertsBeforeGameOverAndOkSpeedsTheGameUp()
    {
        NewGame();
        // Tile (col, row) gets 2 when col + row is even and 4 otherwise. That is a checkerboard
        // with no equal neighbours, so no swipe can merge.
        Lay(Enumerable.Range(0, 16).Select(i => (i % 4, i / 4, (i % 4 + i / 4) % 2 == 0 ? 2 : 4)).ToArray());
        string screen = ExampleGame.Command("swipe left");
        Assert.Contains("open: GameAlertPopup", screen);
        Assert.Equal("Alert", ExampleGame.Label("AlertTitle"));
        Assert.Equal(Localization.Get("before_gameover_alert_message"), ExampleGame.Label("AlertMessage"));
        Assert.Equal(16, Blocks());
        ExampleGame.Command("click OkButton");
        Assert.True(GameSpeedManager.Instance.isGameOverSpeed);
        Assert.Equal("3 X", ExampleGame.Label("Speed"));

        // A -4 at (0,0) sits beside the 4s at (1,0) and (0,1), which it can cancel, so the game
        // goes on. Once those two are -4 as well, every zombie touches only zombies or 2s, and the
        // test expects game over.
        GameManager.Instance.MakeBlockOnTile(0, 0, -4);
        Assert.False(TileManager.Instance.CheckGameOverCondition());
        GameManager.Instance.MakeBlockOnTile(1, 0, -4);
        GameManager.Instance.MakeBlockOnTile(0, 1, -4);
        Assert.True(TileManager.Instance.CheckGameOverCondition());
    }

    [Fact]
    public void TheBestScoreIsKeptAfterGameOverRestartAndRelaunch()
    {
        string save = NewGame();
        Lay((0, 0, 2), (1, 0, 2));
        ExampleGame.Command("swipe right");
        GameManager.Instance.GameOver();
        for (int i = 0; i < 30 && PopupManager.Instance.currentPopup == null; i++) ExampleGame.Frames(30);
        Assert.True(ExampleGame.Click("OkButton"));
        ExampleGame.Frames(30);
        Assert.Equal("0", ExampleGame.Label("Score"));
        Assert.Equal("4", ExampleGame.Label("BestScore"));
        ExampleGame.Start(save, true);
        Assert.Equal("4", ExampleGame.Label("BestScore"));
    }
}
