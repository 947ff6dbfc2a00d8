using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillTests
{
    static SkillManager Skills => SkillManager.Instance;

    static void NewGame(int coins)
    {
        string save = Fresh.Folder();
        ExampleGame.SkipTutorial(save);
        ExampleGame.Start(save, true);
        foreach (string b in new[] { "OkButton", "OkButton", "MissionOkButton" }) ExampleGame.Command("click " + b);
        CoinManager.Instance.SetCoin(coins);
    }

    [Fact]
    public void BuyingTheDamageSkillSpendsItsPriceAndRaisesEveryBulletsDamage()
    {
        NewGame(60);
        Assert.Equal("50", ExampleGame.Label("TowerDamagePrice"));
        Assert.Equal("110%", ExampleGame.Label("TowerDamageValue"));

        Assert.Contains("Coin: 10\n", ExampleGame.Command("click TowerDamageButton"));
        Assert.Equal("100", ExampleGame.Label("TowerDamagePrice"));
        Assert.Equal("120%", ExampleGame.Label("TowerDamageValue"));
        Assert.Equal(1.1f, Skills.GetCurrentSkillValue(ESkillType.Skill_TowerDamage));

        var hits = new List<(float damage, float expected)>();
        NotificationCenter.Instance.AddObserver(n =>
        {
            var shot = (BulletShotData)n.userInfo["shotData"];
            hits.Add(((float)n.userInfo["damage"], shot.towerData.Damage * 1.1f * ((bool)n.userInfo["isCritical"] ? 2 : 1)));
        }, Message.Bullet_MakeDamage);
        ExampleGame.Command("click RewardOkButton");
        TileManager.Instance.RestoreArchiveData(Enumerable.Repeat(4, 16).ToList());
        ExampleGame.Command("click WaveButton");
        for (int i = 0; i < 30 && hits.Count == 0; i++) ExampleGame.Command("wait 1");
        Assert.NotEmpty(hits);
        foreach (var hit in hits) Assert.Equal(hit.expected, hit.damage, 3);
    }

    [Fact]
    public void WithTooFewCoinsOrDuringItsCoolDownTheButtonBuysNothing()
    {
        NewGame(49);
        SkillButton button = Skills.skillButtonList[(int)ESkillType.Skill_TowerDamage];
        Assert.Null(ExampleGame.FindButton("TowerDamageButton"));
        button.OnUseSkillButtonClicked();
        Assert.False(CoinManager.Instance.UseCoin(50));
        Assert.Equal(49, CoinManager.Instance.Coin);
        Assert.Equal("49", ExampleGame.Label("Coin"));
        Assert.Equal("50", ExampleGame.Label("TowerDamagePrice"));
        Assert.Equal(1f, Skills.GetCurrentSkillValue(ESkillType.Skill_TowerDamage));

        CoinManager.Instance.AddCoin(1);
        Assert.NotNull(ExampleGame.FindButton("TowerDamageButton"));
        button.StartCoolTimeTimer(2f);
        button.UpdateButtonStatus();
        Assert.Null(ExampleGame.FindButton("TowerDamageButton"));
        button.OnUseSkillButtonClicked();
        Assert.Equal(50, CoinManager.Instance.Coin);
        ExampleGame.Command("wait 2.1");
        Assert.NotNull(ExampleGame.FindButton("TowerDamageButton"));

        button.SetSkillData(Singleton<GameDataManager>.Instance.GetSkillData(ESkillType.Skill_TowerDamage, 1), null);
        Assert.Null(ExampleGame.FindButton("TowerDamageButton"));
        button.OnUseSkillButtonClicked();
        Assert.Equal(50, CoinManager.Instance.Coin);
    }

    [Fact]
    public void LevelsPastTheDataFollowTheFirstLevelAndANewGameResetsThem()
    {
        NewGame(0);
        GameDataManager data = Singleton<GameDataManager>.Instance;
        Assert.Equal(5000, data.GetSkillData(ESkillType.Skill_TowerDamage, 100).Price);
        SkillData damage = data.GetSkillData(ESkillType.Skill_TowerDamage, 101);
        Assert.Equal(50 * 101, damage.Price);
        Assert.Equal(111.1f, damage.Value, 3);
        SkillData critical = data.GetSkillData(ESkillType.Skill_TowerCriticalHit, 120);
        Assert.Equal((60 * 120, 2.1f), (critical.Price, critical.Value));
        SkillData range = data.GetSkillData(ESkillType.Skill_AttackRange, 101);
        Assert.Equal((40 * 101, 1.02f), (range.Price, range.Value));

        Skills.RestoreArchiveData(new Dictionary<int, int> { { 0, 100 }, { 1, 100 }, { 2, 100 } });
        Assert.Equal("5,050", ExampleGame.Label("TowerDamagePrice"));
        Assert.Equal("6,060", ExampleGame.Label("TowerCriticalHitPrice"));
        Assert.Equal("4,040", ExampleGame.Label("AttackRangePrice"));

        CoinManager.Instance.SetCoin(5050);
        ExampleGame.Command("click TowerDamageButton");
        Assert.Equal(111.1f, Skills.GetCurrentSkillValue(ESkillType.Skill_TowerDamage), 3);

        GameManager.Instance.ReStartGame();
        ExampleGame.Frames(30);
        Assert.Equal(1f, Skills.GetCurrentSkillValue(ESkillType.Skill_TowerDamage));
        Assert.Equal("50", ExampleGame.Label("TowerDamagePrice"));
        Assert.Equal("60", ExampleGame.Label("TowerCriticalHitPrice"));
        Assert.Equal("40", ExampleGame.Label("AttackRangePrice"));
    }
}
