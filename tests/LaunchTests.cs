using Xunit;

public class LaunchTests
{
    [Fact]
    public void FirstLaunchOpensTheTutorialDialogue()
    {
        // No SkipTutorial, so this is a first launch.
        ExampleGame.Start(Fresh.Folder(), true);
        string screen = ExampleGame.Screen();
        Assert.Contains("open: TutorialDialog", screen);
        Assert.True(TutorialManager.Instance.tutorialMode);
    }

    [Fact]
    public void LaunchAfterTheTutorialStartsANewGame()
    {
        string save = Fresh.Folder();
        ExampleGame.SkipTutorial(save);
        ExampleGame.Start(save, true);
        // Closes two opening popups, then the daily bonus. Click returns false rather than failing
        // when a popup is not shown.
        ExampleGame.Command("click OkButton");
        ExampleGame.Command("click OkButton");
        ExampleGame.Click("OkButton"); // the daily bonus
        ExampleGame.Frames(30);
        int blocks = 0;
        // Board rows in the screen text start with two spaces. Each cell is a value, or "." for
        // empty.
        foreach (string line in ExampleGame.Screen().Split('\n'))
            if (line.StartsWith("  ")) foreach (string cell in line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
                if (cell != ".") { Assert.True(cell == "2" || cell == "4"); blocks++; }
        // A new game opens with exactly two blocks, each a 2 or a 4.
        Assert.Equal(2, blocks);
        Assert.Equal("0", ExampleGame.Label("Score"));
        Assert.Equal("0/5", ExampleGame.Label("WaveCounter"));
        Assert.Equal("5/5", ExampleGame.Label("Life"));
        Assert.NotNull(ExampleGame.Label("Coin"));
        Assert.Contains("open: CurrentMissionUI", ExampleGame.Screen());
    }
}
