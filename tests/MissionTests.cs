using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : IDisposable
{
    // Passives are statics: each launch of the app starts them fresh.
    static void FreshPassives()
    {
        // Sets what a fresh launch gives: start coin 0, cage 5, critical 10, gold zombie chance 16
        // and coin 1.
        PassiveData.ResetValues();
        (PassiveData.START_COIN, PassiveData.ZOMBIE_CAGE_HP, PassiveData.CRITICAL_CHANCE) = (0, 5, 10);
        (PassiveData.GOLD_ZOMBIE_CHANCE, PassiveData.GOLD_ZOMBIE_COIN) = (16, 1);
    }

    /// <summary>
    /// Runs before and after each test, so a passive unlocked in one test does not reach the next.
    /// </summary>
    public MissionTests() => FreshPassives();
    public void Dispose() => FreshPassives();

    // A launch after the tutorial, help and daily bonus (no popup pauses it), with those missions (by index) saved as cleared.
    static MissionManager Launch(string save, params int[] cleared)
    {
        ExampleGame.SkipTutorial(save);
        ExampleGame.Start(save, true);
        ExampleGame.Command("click OkButton");
        ExampleGame.Command("click OkButton");
        // Indices follow GetAllMissionDataList order. Each listed mission is saved as complete
        // with value 1.
        var log = cleared.Select(i => MissionManager.Instance.GetAllMissionDataList()[i].Key)
            .ToDictionary(k => k, k => new UserMissionData { key = k, value = 1, complete = true });
        Utility.SaveDataToJSON("user_mission_data_log", log);
        // A second launch so the saved log is read.
        ExampleGame.Start(save, true);
        return MissionManager.Instance;
    }

    /// <summary>
    /// Text of one stat's value in the mission panel.
    /// </summary>
    static string Stat(ETowerStat stat) => MissionUIManager.Instance.currentMissionUI.towerStatObjectList.First(s => s.towerStat == stat).labelValue.text;

    [Fact]
    public void BuildingAnEightClearsTheFirstMissionAndARelaunchKeepsIt()
    {
        string save = Fresh.Folder();
        ExampleGame.SkipTutorial(save);
        ExampleGame.Start(save, true);
        // The panel will not open before the opening popups are closed.
        Assert.False(MissionUIManager.Instance.ShowCurrentMissionUI(false));
        ExampleGame.Command("click OkButton");
        string screen = ExampleGame.Command("click OkButton");
        Assert.Contains("open: CurrentMissionUI", screen);
        // Mission 1 is to build an 8, at progress 0/1. Mission 2 is to kill 5 zombies.
        Assert.Contains("Mission1: 1. Build a tower of 8\nMission1Progress: 0/1\nMission2: 2. Kill 5 zombies", screen);
        ExampleGame.Command("click MissionOkButton");

        // The board as a 16-long list. Indices 0 and 4 lie side by side in a row, since swipe
        // right must merge the two 4s into the 8.
        var board = new List<int>(new int[16]);
        board[0] = board[4] = 4;
        TileManager.Instance.RestoreArchiveData(board);
        screen = ExampleGame.Command("swipe right");
        Assert.Contains("open: MissionRewardPopup", screen);
        // The reward raises the start coins from 0 to 50.
        Assert.Contains("RewardBefore: 0\nRewardAfter: 50\nRewardDescription: Start each game with 50 coins", screen);
        UISprite badge = MissionUIManager.Instance.currentMissionUI.newBadgeSprite;
        // The new badge shows until the panel is opened, and is at alpha 0 after.
        Assert.Equal(1f, badge.alpha);

        ExampleGame.Command("click RewardOkButton");
        screen = ExampleGame.Command("click MissionButton");
        Assert.Contains("open: CurrentMissionUI", screen);
        Assert.Equal("2. Kill 5 zombies", ExampleGame.Label("Mission1"));
        Assert.Equal(0f, badge.alpha);
        // Back closes the panel.
        Assert.DoesNotContain("CurrentMissionUI", ExampleGame.Command("back"));

        // Resets passives to launch defaults, as a real restart would. The 50 coins must then come
        // from the saved mission.
        FreshPassives();
        ExampleGame.Start(save, true);
        Assert.Contains("open: CurrentMissionUI", ExampleGame.Screen());
        Assert.Equal("2. Kill 5 zombies", ExampleGame.Label("Mission1"));
        Assert.Equal("50", ExampleGame.Label("Coin"));
    }

    [Fact]
    public void ACheckThatClearsAMissionUnlocksItsPassiveAndBringsTheNext()
    {
        MissionManager missions = Launch(Fresh.Folder());
        // Four of five kills give progress 4, with attack speed still at 1.
        for (int i = 0; i < 4; i++) missions.Check("kill_zombie", "Walker", string.Empty);
        Assert.Equal(4, missions.GetUserMissionData("kill_zombie_5").value);
        Assert.Equal(1f, PassiveData.ATTACK_SPEED);

        // The fifth kill clears the mission. Two frames let its passive apply: attack speed goes
        // from 1 to 0.9, shown as +10%.
        missions.Check("kill_zombie", "Walker", string.Empty);
        ExampleGame.Frames(2);
        Assert.True(missions.IsComplete("kill_zombie_5"));
        Assert.Contains("attack_speed_1", missions.unlockedPassiveKeyHashSet);
        Assert.Equal(0.9f, PassiveData.ATTACK_SPEED);
        // The missions now in progress, in order.
        Assert.Equal(new[] { "build_tower_8_1", "upgrade_skill_1", "kill_zombie_one_game_10" }, missions.GetProcessingMissionKeyList());
        Assert.Equal("+10%", Stat(ETowerStat.Tower_Attack_Speed));
    }

    [Fact]
    public void EqualOrGreaterAndEqualOrLessConditionsCountOnlyValuesOnTheirSide()
    {
        MissionManager missions = Launch(Fresh.Folder(), 0, 1, 2, 3, 4, 5, 7, 8, 9, 10, 11);
        // Of 7, 8 and 30, only 8 and 30 are at least 8, giving progress 2.
        foreach (int damage in new[] { 7, 8, 30 }) missions.Check("damage", MissionData.EQUAL_OR_GREATER_THEN, damage);
        Assert.Equal(2, missions.GetUserMissionData("damage_equal_or_greater_than_8_10").value);

        // -1 is above -2, so it does not count. -4 does, and clears the one-count mission.
        missions.Check("use_hammer", MissionData.EQUAL_OR_LESS_THEN, -1);
        Assert.False(missions.IsComplete("use_hammer_equal_or_less_than_-2_1"));
        missions.Check("use_hammer", MissionData.EQUAL_OR_LESS_THEN, -4);
        Assert.True(missions.IsComplete("use_hammer_equal_or_less_than_-2_1"));
    }

    [Fact]
    public void ProgressSurvivesARelaunchAndOneGameMissionsResetOnANewGame()
    {
        string save = Fresh.Folder();
        MissionManager missions = Launch(save, 0);
        // Three kills count toward both the lifetime and the one-game mission.
        for (int i = 0; i < 3; i++) missions.Check("kill_zombie", "Walker", string.Empty);
        // Both counts are kept across a quit and relaunch.
        ExampleGame.Command("quit");

        ExampleGame.Start(save, true);
        missions = MissionManager.Instance;
        Assert.Equal(3, missions.GetUserMissionData("kill_zombie_5").value);
        Assert.Equal(3, missions.GetUserMissionData("kill_zombie_one_game_10").value);
        // Waits 3 seconds, then Option, Restart and Yes start a new game.
        ExampleGame.Command("wait 3");
        foreach (string button in new[] { "OptionButton", "RestartButton", "YesButton" }) ExampleGame.Command("click " + button);
        Assert.Equal(3, missions.GetUserMissionData("kill_zombie_5").value);
        // A new game resets only the one-game mission.
        Assert.Equal(0, missions.GetUserMissionData("kill_zombie_one_game_10").value);
        Assert.True(missions.IsComplete("build_tower_8_1"));
        ExampleGame.Command("wait 3");
        Assert.Contains("open: CurrentMissionUI", ExampleGame.Command("click MissionButton"));
    }

    [Fact]
    public void PassiveIconGoesFromLockedToUnlockedToEnabledAndSlowAppliesOnceItsTowerIsBuilt()
    {
        // Missions 0 to 6 are cleared, and slow is still locked.
        MissionManager missions = Launch(Fresh.Folder(), 0, 1, 2, 3, 4, 5, 6);
        PassiveSkillIcon slow = UnityEngine.Object.FindObjectsOfType<PassiveSkillIcon>().First(p => p.passiveType == "unlock_slow");
        Assert.Equal(EPassiveSkillIconState.Locked, slow.state);

        // Clearing the next mission unlocks slow, which then waits for a 32 tower.
        missions.Check("use_constructer", "8", string.Empty);
        ExampleGame.Frames(2);
        Assert.Equal(EPassiveSkillIconState.Unlocked, slow.state);
        Assert.Equal("Works once a 32 tower is built", slow.conditionLabel.text);

        // Once the build_tower 32 key is added, a further Check and two frames turn slow on at 0.5
        // s.
        missions.AddPassiveConditionKey("build_tower", "32");
        missions.Check("use_hammer", "8", string.Empty);
        ExampleGame.Frames(2);
        Assert.Equal(EPassiveSkillIconState.Enabled, slow.state);
        Assert.True(PassiveData.SLOW_ENABLED);
        Assert.Equal(0.5f, PassiveData.SLOW_TIME);
        Assert.Equal("0.5s", Stat(ETowerStat.Slow_Time));
    }

    [Fact]
    public void BuildingTheConditionTowerInAGameEnablesSlowRightAfterTheMove()
    {
        // Missions 0 to 8 are cleared, so slow is unlocked, but no 32 is built yet.
        Launch(Fresh.Folder(), 0, 1, 2, 3, 4, 5, 6, 7, 8);
        ExampleGame.Command("click MissionOkButton");
        var board = new List<int>(new int[16]);
        // Two 16s side by side in a row, so swipe right builds the 32.
        board[0] = board[4] = 16;
        TileManager.Instance.RestoreArchiveData(board);
        Assert.False(PassiveData.SLOW_ENABLED);

        ExampleGame.Command("swipe right");
        // Slow is on straight after the move, with no extra frame.
        Assert.True(PassiveData.SLOW_ENABLED);
        Assert.Equal(0.5f, PassiveData.SLOW_TIME);
    }

    [Fact]
    public void ANewGameTakesPassivesBackToTheirDefaultsBeforeTheUnlockedOnesApply()
    {
        Launch(Fresh.Folder(), 0);
        (PassiveData.ZOMBIE_CAGE_HP, PassiveData.CRITICAL_CHANCE) = (7, 15);
        (PassiveData.GOLD_ZOMBIE_CHANCE, PassiveData.GOLD_ZOMBIE_COIN) = (4, 2);
        // Passives are set off their defaults. A restart must bring back 5, 10, 16 and 1, plus
        // mission 0's 50 start coins.
        ExampleGame.Command("wait 3");
        foreach (string button in new[] { "OptionButton", "RestartButton", "YesButton" }) ExampleGame.Command("click " + button);
        Assert.Equal((5, 10f, 16, 1, 50), (PassiveData.ZOMBIE_CAGE_HP, PassiveData.CRITICAL_CHANCE, PassiveData.GOLD_ZOMBIE_CHANCE, PassiveData.GOLD_ZOMBIE_COIN, PassiveData.START_COIN));
    }

    [Fact]
    public void AMissionClearWithBothCageLevelsUnlockedLeavesTheCagedZombiesCounted()
    {
        // Every mission up to 13 except 7 is cleared, both cage levels among them, giving a cage
        // HP of 7.
        MissionManager missions = Launch(Fresh.Folder(), 0, 1, 2, 3, 4, 5, 6, 8, 9, 10, 11, 12, 13);
        ExampleGame.Command("click MissionOkButton");
        Assert.Equal(7, PassiveData.ZOMBIE_CAGE_HP);
        ZombieManager.Instance.CreateZombie(1);
        // One zombie is caged, so Life reads 6/7.
        ZombieManager.Instance.ArrivedCage(ZombieManager.Instance.ZombiesOnWaveList.Last());
        Assert.Equal("6/7", ExampleGame.Label("Life"));

        // Clearing mission 7 leaves the cage at 7 with the caged zombie still counted, so Life
        // stays 6/7.
        missions.Check("use_constructer", "8", string.Empty);
        ExampleGame.Frames(2);
        Assert.True(missions.IsComplete(missions.GetAllMissionDataList()[7].Key));
        Assert.Equal((7, "6/7"), (PassiveData.ZOMBIE_CAGE_HP, ExampleGame.Label("Life")));
    }

    [Fact]
    public void ThePanelClosedWhileItSlidesInStaysClosedAndTheGameRuns()
    {
        Launch(Fresh.Folder());
        ExampleGame.Command("click MissionOkButton");
        // The panel's closed position.
        Vector3 closed = MissionUIManager.Instance.currentMissionUI.transform.localPosition;
        // The panel is opened, then closed after 3 frames while it is still sliding in. 60 frames
        // later it is back at the closed spot and time scale is 1.
        ExampleGame.Click("MissionButton");
        ExampleGame.Frames(3);
        ExampleGame.Click("MissionOkButton");
        ExampleGame.Frames(60);
        Assert.Equal(closed, MissionUIManager.Instance.currentMissionUI.transform.localPosition);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void NothingCountsDuringTheTutorial()
    {
        // No SkipTutorial, so the tutorial runs.
        ExampleGame.Start(Fresh.Folder(), true);
        Assert.True(TutorialManager.Instance.tutorialMode);
        // A Check during the tutorial neither completes nor counts.
        MissionManager.Instance.Check("build_tower", "8", string.Empty);
        Assert.False(MissionManager.Instance.IsComplete("build_tower_8_1"));
        Assert.Equal(0, MissionManager.Instance.GetUserMissionData("build_tower_8_1").value);
    }
}
