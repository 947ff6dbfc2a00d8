using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CageTests
{
    string save;
    /// <summary>
    /// Cage capacity. The Life label reads (Cap - caged)/Cap.
    /// </summary>
    static int Cap => PassiveData.ZOMBIE_CAGE_HP;
    static int Caged => ZombieManager.Instance.GetZombieCountInCage();
    static int[] Board => TileManager.Instance.GetAllTiles().Where(t => !t.IsEmpty()).Select(t => t.CurrentBlock.Value).ToArray();
    /// <summary>
    /// Returns int.MinValue for an empty tile, so it is never mistaken for the 0 of a wreck or for
    /// any block value.
    /// </summary>
    static int Block(int col, int row) => TileManager.Instance.GetTile(new Vector2(col, row)).CurrentBlock?.Value ?? int.MinValue;
    static string Label(string name) => ExampleGame.Label(name);

    // A new game past its opening popups, on a fresh save folder.
    void NewGame()
    {
        save = Fresh.Folder();
        ExampleGame.SkipTutorial(save);
        ExampleGame.Start(save, true);
        // A fixed seed after launch, so draws through UnityEngine.Random repeat from run to run.
        UnityEngine.Random.InitState(7);
        // Closes up to six opening popups, with 30 frames after each.
        for (int i = 0; i < 6; i++) if (ExampleGame.Click("OkButton") || ExampleGame.Click("MissionOkButton")) ExampleGame.Frames(30);
    }

    // An empty board but for the blocks given as (col, row, value), placed by the game's own method.
    static void Lay(params int[] cells)
    {
        TileManager.Instance.Reset();
        // Cells come in threes; a trailing one or two throw IndexOutOfRangeException. Unlike
        // BoardTests, a block that fails to lay is ignored.
        for (int i = 0; i < cells.Length; i += 3) GameManager.Instance.MakeBlockOnTile(cells[i], cells[i + 1], cells[i + 2]);
    }

    // One swipe that changes the board, whichever direction does.
    static void Move()
    {
        // Tries the directions in a fixed order. The first that raises the turn count ends the
        // loop, so at most one move is made.
        int turns = GameManager.Instance.GetTotalTurns();
        foreach (string d in new[] { "left", "right", "top", "bottom" })
            if (ExampleGame.Command("swipe " + d) != null && GameManager.Instance.GetTotalTurns() > turns) return;
        Assert.Fail("no swipe moved the board");
    }

    static void CageOne()
    {
        // Spawns a zombie from data 1 and sends the newest one straight into the cage, skipping
        // its walk.
        ZombieManager.Instance.CreateZombie(1);
        ZombieManager.Instance.ArrivedCage(ZombieManager.Instance.ZombiesOnWaveList.Last());
    }

    [Fact]
    public void ZombiesThatGetThroughFillTheCageAndTheNextMoveThrowsOneOntoTheBoard()
    {
        NewGame();
        Lay();
        // On an empty board no tower stands in the way, so the wave walks into the cage.
        ExampleGame.Command("click WaveButton");
        // Waits up to 60 × 30 frames for two caged zombies.
        for (int i = 0; i < 60 && Caged < 2; i++) ExampleGame.Frames(30);
        Assert.Equal(2, Caged);
        Assert.Equal($"{Cap - 2}/{Cap}", Label("Life"));
        Assert.Equal("2", Label("CagedZombieValue"));
        // A lone 2 in the corner lets swipe left move, and that move throws one caged zombie out
        // as a -2.
        GameManager.Instance.MakeBlockOnTile(3, 3, 2);
        ExampleGame.Command("swipe left");
        Assert.Equal(1, Caged);
        Assert.Equal($"{Cap - 1}/{Cap}", Label("Life"));
        Assert.Contains(-2, Board);
    }

    [Fact]
    public void ACagedZombiesLabelStopsListeningWhenItGoesBackToItsPool()
    {
        NewGame();
        Lay(0, 0, 2);
        // Reads NotificationCenter's private observer table by reflection to count
        // GameManager_GameOver listeners.
        var observings = (System.Collections.IDictionary)typeof(NotificationCenter).GetField("messageObservings", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(NotificationCenter.Instance);
        for (int i = 0; i < 3; i++)
        {
            CageOne();
            Move();
        }
        // After three cage-and-throw rounds both counts are 0: the cage is empty and no listener
        // is left.
        Assert.Equal((0, 0), (Caged, ((System.Collections.IList)observings[Message.GameManager_GameOver]).Count));
    }

    [Fact]
    public void NoZombieIsThrownWhenTheMoveLeavesNoEmptyTile()
    {
        NewGame();
        // A full board with 2s at (0,0) and (1,0) and 1 << i (4, 8 … 32768) elsewhere, all
        // distinct. Swipe left merges only the two 2s, and the new block fills the one freed tile,
        // leaving none for the zombie.
        Lay(Enumerable.Range(0, 16).SelectMany(i => new[] { i % 4, i / 4, i < 2 ? 2 : 1 << i }).ToArray());
        CageOne();
        ExampleGame.Command("swipe left");
        Assert.Equal(16, Board.Length);
        Assert.DoesNotContain(Board, v => v < 0);
        // The zombie stays caged and Life still counts it.
        Assert.Equal(1, Caged);
        Assert.Equal($"{Cap - 1}/{Cap}", Label("Life"));
    }

    [Fact]
    public void ATowerMergedIntoItsZombieBlockLeavesAWreckThatClearsAfterItsTurns()
    {
        NewGame();
        // Row 0 has a 2 beside a -2. Row 1 holds -64, -64, 32, which can neither merge nor cancel.
        Lay(0, 0, 2, 1, 0, -2, 0, 1, -64, 1, 1, -64, 2, 1, 32);
        ExampleGame.Command("swipe left");
        // The 2 and -2 leave a 0 wreck at (0,0).
        Assert.Equal(0, Block(0, 0));
        Assert.Equal(new[] { -64, -64, 32 }, new[] { Block(0, 1), Block(1, 1), Block(2, 1) });
        // With the shipped value of 3, the wreck outlasts two more moves and is gone after the
        // third.
        for (int turn = 1; turn < Config.DESTORY_TOWER_RESTORE_TURNS; turn++)
        {
            Move();
            Assert.Contains(0, Board);
        }
        Move();
        Assert.DoesNotContain(0, Board);
    }

    [Fact]
    public void AFullCageEndsTheGameAndItsPopupStartsANewOne()
    {
        NewGame();
        // The save's archive file, which game over must delete.
        string archive = Path.Combine(save, "game.archive.data");
        GameArchiveManager.Instance.SaveArchiveData();
        Assert.True(File.Exists(archive));
        Lay();
        ScoreManager.Instance.AddScore(40);
        // Runs up to 300 rounds of 30 frames until a full cage ends the game. Each round starts a
        // wave, or closes a reward popup when the wave button takes no click.
        for (int i = 0; i < 300 && GameManager.Instance.gameStatus != EGameStatus.GameOver; i++)
        {
            if (!ExampleGame.Click("WaveButton")) ExampleGame.Click("RewardOkButton");
            ExampleGame.Frames(30);
        }
        Assert.Equal(EGameStatus.GameOver, GameManager.Instance.gameStatus);
        Assert.Equal(40, PlayerPrefs.GetInt("high_score"));
        Assert.True(GameManager.Instance.endingCinema.gameObject.activeSelf);
        for (int i = 0; i < 60 && Label("ResultTitle") == null; i++) ExampleGame.Frames(30);
        Assert.Equal("GAME OVER", Label("ResultTitle"));
        Assert.Null(Label("CagedZombieValue"));
        // There was no swipe and no kill in this game, so turns and kills are 0.
        Assert.Equal(new[] { "40", "0", "0" }, new[] { Label("ResultScore"), Label("ResultTurns"), Label("ResultKills") });
        Assert.EndsWith("s", Label("ResultTime"));
        Assert.False(File.Exists(archive));
        ExampleGame.Command("click OkButton");
        Assert.False(GameManager.Instance.endingCinema.gameObject.activeSelf);
        // OK starts a new game: score 0, best 40, full Life and the two opening blocks.
        Assert.Equal(new[] { "0", "40", $"{Cap}/{Cap}" }, new[] { Label("Score"), Label("BestScore"), Label("Life") });
        Assert.Equal(2, Board.Length);
    }

    [Fact]
    public void TheFinalTowerEndsInTheSuccessCameraMoveAndPopup()
    {
        NewGame();
        // Two 65536 towers merge into 131072, the final tower.
        Lay(0, 0, 65536, 1, 0, 65536);
        ExampleGame.Command("swipe left");
        Assert.Equal(131072, Block(0, 0));
        // After 5 seconds the camera is at size 1.5 and SUCCESS shows, with the final tower's
        // value as the high score.
        ExampleGame.Command("wait 5");
        Assert.Equal(1.5f, GameManager.Instance.mainCamera.orthographicSize);
        Assert.Equal("SUCCESS", Label("ResultTitle"));
        Assert.Equal(131072, PlayerPrefs.GetInt("high_score"));
        // No new block follows the final merge.
        Assert.Single(Board);
    }
}
