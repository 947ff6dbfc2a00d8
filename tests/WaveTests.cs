/*
 * Drives a whole game through ExampleGame commands and frame steps to check zombie waves. It
 * covers the wave button and its UI, ways and trucks, tower range with passive and skill bonuses,
 * tower cooldown, critical hits, gold zombies and generated wave rows. NewGame prepares every test
 * from a fresh save folder with a chosen board and a fixed random seed, so kill counts and labels
 * repeat. Tests that change static PassiveData values put them back in finally blocks, so a failed
 * assert cannot carry a changed value into later tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WaveTests
{
    // A new game past its opening popups, its board holding only the towers given (passive values are static: reset them first).
    static void NewGame(params (int col, int row, int value)[] towers)
    {
        PassiveData.ResetValues();
        string save = Fresh.Folder();
        ExampleGame.SkipTutorial(save);
        ExampleGame.Start(save, true);
        // The two OkButton clicks and then MissionOkButton dismiss the opening popups in the order
        // they appear.
        foreach (string button in new[] { "OkButton", "OkButton", "MissionOkButton" }) ExampleGame.Command("click " + button);
        var board = new List<int>(new int[16]);
        // The board is a flat list of 16 cells indexed col * 4 + row. For example, (0, 3, 4) fills
        // index 3 and (2, 1, 16) fills index 9. Cells left at 0 hold no tower.
        foreach (var t in towers) board[t.col * 4 + t.row] = t.value;
        TileManager.Instance.RestoreArchiveData(board);
        // Seeding after all setup makes the random draws made during the test itself the same on
        // every run.
        Random.InitState(7);
    }

    [Fact]
    public void TheWaveButtonSendsAWaveThatATowerInRangeKills()
    {
        NewGame((0, 3, 4));
        int coin = CoinManager.Instance.Coin, cage = PassiveData.ZOMBIE_CAGE_HP;
        ExampleGame.Command("click WaveButton");
        Assert.Contains("zombies on the road: Walker 4/4 hp", ExampleGame.Screen());
        // While a wave is running the button is gone from the screen.
        Assert.Null(ExampleGame.FindButton("WaveButton"));
        // Calling the click handler directly during the wave must not start a second one. The call
        // count stays at 1.
        GameManager.Instance.OnZombieWaveButtonClicked();
        Assert.Equal(1, GameManager.Instance.GetWaveCallCount());
        var seen = new HashSet<string>();
        for (int i = 0; i < 15 * 30; i++)
        {
            ExampleGame.Frames(1);
            // Damage labels show only for a while, so every frame of the 450 is polled and any
            // label seen is remembered.
            foreach (string label in new[] { "Damage", "CriticalDamage", "Perfect" }) if (ExampleGame.Label(label) != null) seen.Add(label);
        }
        Assert.True(seen.Contains("Damage") || seen.Contains("CriticalDamage"));
        Assert.Contains("Perfect", seen);
        Assert.Equal(2, ZombieManager.Instance.GetZombieKills());
        // Two walkers killed pay 10 coins and 20 score and move the wave label to 2. The cage
        // keeps its full HP.
        Assert.Equal(($"{coin + 10}", "20", "2", $"{cage}/{cage}"), (ExampleGame.Label("Coin"), ExampleGame.Label("Score"), ExampleGame.Label("Wave"), ExampleGame.Label("Life")));
        ExampleGame.Command("click MissionButton");
        // The two kills count toward mission 2's target of 5.
        Assert.Equal("2/5", ExampleGame.Label("Mission2Progress"));
    }

    [Fact]
    public void TheWaveButtonComesBackWhenItsUiWasHiddenAsItsCoolTimeRanOrBegan()
    {
        NewGame();
        ExampleGame.Click("WaveButton");
        // Hiding the UI one frame after the click covers the case where the cool time is already
        // running. The later hide before a direct call covers the case where it has just begun.
        UIControlManager.Instance.HideZombieWaveUI();
        ExampleGame.Frames(1);
        UIControlManager.Instance.ShowZombieWaveUI();
        ExampleGame.Command("wait 20");
        Assert.NotNull(ExampleGame.FindButton("WaveButton"));
        UIControlManager.Instance.HideZombieWaveUI();
        GameManager.Instance.OnZombieWaveButtonClicked();
        UIControlManager.Instance.ShowZombieWaveUI();
        ExampleGame.Command("wait 20");
        Assert.NotNull(ExampleGame.FindButton("WaveButton"));
    }

    [Fact]
    public void AWayThatIsDestroyedLeavesTheOtherWaysToTheirZombies()
    {
        NewGame();
        // Destroy takes effect only at the end of the frame, so a frame passes before the lookup
        // is checked.
        Object.Destroy(MoveWay.Get("Way2").gameObject);
        ExampleGame.Frames(1);
        Assert.Null(MoveWay.Get("Way2"));
        // The ways that remain still give 5 points in all, and a wave still spawns along them.
        Assert.Equal(5, MoveWay.GetAllPoints().Count);
        ExampleGame.Command("click WaveButton");
        Assert.Contains("zombies on the road: Walker 4/4 hp", ExampleGame.Screen());
    }

    [Fact]
    public void ATruckMovesInAlongItsWayThoughAnEarlierTruckWasDestroyed()
    {
        NewGame();
        ZombieTruck Truck()
        {
            var truck = new GameObject("ZombieTruck").AddComponent<ZombieTruck>();
            (truck.animator, truck.particles) = (truck.gameObject.AddComponent<Animator>(), new List<ParticleSystem>());
            return truck;
        }
        // The first truck is destroyed before any way exists. The second must still find and
        // follow the ways made below.
        Object.Destroy(Truck().gameObject);
        ExampleGame.Frames(1);
        foreach (string name in new[] { "TruckMoveIn", "TruckMoveBack" })
        {
            var way = new GameObject(name);
            new GameObject("Start").transform.parent = way.transform;
            new GameObject("End").transform.parent = way.transform;
            // Child 1 is End, moved to x = 2, while Start stays at the origin. After the wait the
            // truck must stand exactly on End.
            way.transform.GetChild(1).position = new Vector3(2, 0, 0);
            way.AddComponent<MoveWay>();
        }
        ZombieTruck second = Truck();
        ExampleGame.Command("wait 3");
        Assert.Equal(new Vector3(2, 0, 0), second.transform.position);
    }

    [Fact]
    public void ATowerShootsWithinItsRangeTimesThePassiveRangeAndTheRangeSkill()
    {
        // Two level-16 towers sit at board indexes 6 and 9.
        NewGame((1, 2, 16), (2, 1, 16));
        string coin = ExampleGame.Label("Coin"), life = $"{PassiveData.ZOMBIE_CAGE_HP - 2}/{PassiveData.ZOMBIE_CAGE_HP}";
        ExampleGame.Command("click WaveButton");
        ExampleGame.Command("wait 15");
        // At the default range neither tower hits. Both zombies reach the cage, Life drops by 2
        // and Coin stays the same.
        Assert.Equal(0, ZombieManager.Instance.GetZombieKills());
        Assert.Equal(2, ZombieManager.Instance.GetZombieCountInCage());
        Assert.Equal((life, coin, "2"), (ExampleGame.Label("Life"), ExampleGame.Label("Coin"), ExampleGame.Label("Wave")));
        try
        {
            // A passive range of 1.5 lets the same towers kill all three zombies of the next wave,
            // paying 15 coins and leaving Life where it was.
            PassiveData.ATTACK_RANGE = 1.5f;
            ExampleGame.Command("click WaveButton");
            ExampleGame.Command("wait 15");
        }
        finally { PassiveData.ResetValues(); }
        Assert.Equal(3, ZombieManager.Instance.GetZombieKills());
        Assert.Equal((life, $"{int.Parse(coin) + 15}"), (ExampleGame.Label("Life"), ExampleGame.Label("Coin")));
        // The range skill at level 25 widens range further, so the next wave adds kills beyond 3.
        SkillManager.Instance.UseSkill(ESkillType.Skill_AttackRange, 25);
        ExampleGame.Command("click WaveButton");
        ExampleGame.Command("wait 15");
        Assert.True(ZombieManager.Instance.GetZombieKills() > 3);
        Assert.Equal(life, ExampleGame.Label("Life"));
    }

    [Fact]
    public void TheTowersCooldownGatesItsShots()
    {
        NewGame();
        ZombieManager.Instance.CreateZombie(4);
        Zombie tank = ZombieManager.Instance.ZombiesOnWaveList[0];
        Block tower = BlockManager.Instance.CreateBlock(8);
        // After 31 frames the new tower is ready to fire.
        ExampleGame.Frames(31);
        Assert.True(tower.Attack(tank));
        // Right after a shot it refuses. It is still refusing 25 frames later but ready after 31,
        // so the cooldown ends between those two counts.
        Assert.False(tower.Attack(tank));
        ExampleGame.Frames(25);
        Assert.False(tower.Attack(tank));
        ExampleGame.Frames(6);
        Assert.True(tower.Attack(tank));
    }

    [Fact]
    public void CriticalHitsMultiplyByTheCriticalSkillValue()
    {
        NewGame();
        float chance = PassiveData.CRITICAL_CHANCE;
        ZombieManager.Instance.CreateZombie(4);
        Zombie tank = ZombieManager.Instance.ZombiesOnWaveList[0];
        Block tower = BlockManager.Instance.CreateBlock(8);
        // Each shot sets the critical chance and fires. After 16 frames it checks the shown label
        // and the HP, then waits 45 more frames before the next shot.
        void Shot(float criticalChance, string label, string text, int hp)
        {
            PassiveData.CRITICAL_CHANCE = criticalChance;
            tower.CreateBulletFromTower(tank);
            ExampleGame.Frames(16);
            Assert.Equal(text, ExampleGame.Label(label));
            Assert.Equal(hp, tank.HP);
            ExampleGame.Frames(45);
        }
        try
        {
            // A chance of 0 gives a normal 8-damage hit (200 to 192). A chance of 101 forces a
            // critical of 16 (192 to 176). After the critical skill at level 1 the label reads 17.
            Shot(0, "Damage", "8", 192);
            Shot(101, "CriticalDamage", "16", 176);
            SkillManager.Instance.UseSkill(ESkillType.Skill_TowerCriticalHit, 1);
            Shot(101, "CriticalDamage", "17", 160);
        }
        finally { PassiveData.CRITICAL_CHANCE = chance; }
    }

    [Fact]
    public void GoldZombiesComeEveryChanceWavesPayPerHitAndAreNotKilled()
    {
        NewGame();
        int chance = PassiveData.GOLD_ZOMBIE_CHANCE;
        var order = new List<int>();
        try
        {
            // With a chance of 2, a gold wave with Index -1 follows every two normal waves, giving
            // 1, 2, -1, 3, 4, -1, 5.
            PassiveData.GOLD_ZOMBIE_CHANCE = 2;
            for (int i = 0; i < 7; i++)
            {
                GameManager.Instance.LoadNextZombieWaveData();
                order.Add(GameManager.Instance.GetCurrentZombieWaveData().Index);
            }
        }
        finally { PassiveData.GOLD_ZOMBIE_CHANCE = chance; }
        Assert.Equal(new[] { 1, 2, -1, 3, 4, -1, 5 }, order);
        int coin = CoinManager.Instance.Coin;
        ZombieManager.Instance.CreateZombie(5);
        Zombie gold = ZombieManager.Instance.ZombiesOnWaveList[0];
        gold.MakeDamage(100, false);
        gold.MakeDamage(100, true);
        // Each hit, critical or not, pays GOLD_ZOMBIE_COIN. The zombie stays alive at 10 HP after
        // taking 200 damage.
        Assert.Equal((coin + 2 * PassiveData.GOLD_ZOMBIE_COIN, 10, Zombie.EZombieStatus.Live), (CoinManager.Instance.Coin, gold.HP, gold.status));
        ExampleGame.Command("wait 15");
        Assert.Empty(ZombieManager.Instance.ZombiesOnWaveList);
        // The gold zombie leaves the wave list without counting as a kill or as entering the cage.
        Assert.Equal((0, 0), (ZombieManager.Instance.GetZombieCountInCage(), ZombieManager.Instance.GetZombieKills()));
    }

    [Fact]
    public void AGeneratorRowDrawsItsOwnKindsScaledByBalanceEachTime()
    {
        NewGame();
        for (int draw = 0; draw < 2; draw++)
        {
            // Row 17 is drawn twice. Each draw must give the same total count per zombie kind: 4
            // of kind 4, 4 of kind 3 and 6 of kind 2.
            ZombieWaveData row = GameDataManager.Instance.GetZombieWaveData(17);
            var counts = row.WaveDataList.GroupBy(e => e.ZombieIndex).ToDictionary(g => g.Key, g => g.Sum(e => e.Count));
            Assert.Equal(new Dictionary<int, int> { { 4, 4 }, { 3, 4 }, { 2, 6 } }, counts);
        }
    }
}
