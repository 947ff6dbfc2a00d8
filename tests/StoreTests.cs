using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
    // A new game after the tutorial, with no help or daily-bonus popup; the best tower of earlier games given.
    static string Begin(int bestTower = 0, string save = null)
    {
        // A new folder unless a relaunch passes the one it already saved into.
        save ??= Fresh.Folder();
        ExampleGame.SkipTutorial(save);
        // Set before Start so the game reads and writes its data in this folder.
        Application.persistentDataPath = save;
        // Marks the help popup as shown and today's daily bonus as taken, so neither opens over
        // the board.
        PlayerPrefs.SetInt("tutorial_popup_show", 1);
        PlayerPrefs.SetInt("last_daily_bonus_day", DateTime.Now.DayOfYear);
        // Only a positive value is written; 0 leaves any stored best tower as it is.
        if (bestTower > 0) PlayerPrefs.SetInt("max_tower_score", bestTower);
        ExampleGame.Start(save, true);
        return save;
    }

    // The ad zones played to their end from now on.
    static List<string> Watched()
    {
        var zones = new List<string>();
        // Each call adds another observer with its own list, so only videos finished after the
        // call are recorded in it.
        NotificationCenter.Instance.AddObserver(n => zones.Add((string)n.userInfo["zoneId"]), Message.AdsManager_Ads_WatchFinished);
        return zones;
    }

    // A first move of the board (a swipe that moves nothing does not count).
    static void Move()
    {
        ExampleGame.Command("click MissionOkButton");
        ExampleGame.Command("swipe left");
        // A left swipe on the starting board may move nothing; in that case finishedFirstMove
        // stays false and a right swipe is tried.
        if (!GameManager.Instance.finishedFirstMove) ExampleGame.Command("swipe right");
    }

    // The game saved on losing focus after a first move, its turns set to that many, and launched again.
    static void Relaunch(string save, int turns)
    {
        Move();
        ExampleGame.Command("quit");
        string archive = Path.Combine(save, "game.archive.data");
        // Rewrites every "totalTurns":<digits> in the archive, e.g. "totalTurns":3 becomes
        // "totalTurns":50 when turns is 50.
        File.WriteAllText(archive, Regex.Replace(File.ReadAllText(archive), "\"totalTurns\":\\d+", "\"totalTurns\":" + turns));
        // Relaunches into the same folder without setting a best tower.
        Begin(0, save);
    }

    static int Count(EItemType type) => ItemManager.Instance.GetItemCount(type);

    [Fact]
    public void TheStoreShowsItsPricesAndAnUnpaidPurchaseGrantsNothing()
    {
        Begin();
        Move();
        string screen = ExampleGame.Command("click UndoButton");
        Assert.Contains("open: StorePopup", screen);
        Assert.Equal("x5", ExampleGame.Label("CleanerPackCount"));
        Assert.Equal("$0.99", ExampleGame.Label("CleanerPackPrice"));
        // No purchase is paid here, so the store stays open with no loading label and no cleaners
        // granted.
        screen = ExampleGame.Command("click BuyCleanerButton");
        Assert.Contains("open: StorePopup", screen);
        Assert.Null(ExampleGame.Label("Loading"));
        Assert.Equal("0", ExampleGame.Label("CleanerCount"));
        Assert.Equal(0, Count(EItemType.Item_Cleaner));
    }

    [Fact]
    public void APaidPackAddsItsItemsOnce()
    {
        Begin();
        ExampleGame.Command("click MissionOkButton");
        ExampleGame.Command("click StoreButton");
        // Pays only the next purchase: the second buy below is unpaid and the count stays at 5.
        PurchasingStandIn.payNextPurchase = true;
        Assert.DoesNotContain("StorePopup", ExampleGame.Command("click BuyVaccineButton"));
        Assert.Equal(5, Count(EItemType.Item_Vaccine));
        ExampleGame.Command("click StoreButton");
        ExampleGame.Command("click BuyVaccineButton");
        Assert.Equal(5, Count(EItemType.Item_Vaccine));
        Assert.Equal("5", ExampleGame.Label("VaccineCount"));
    }

    [Fact]
    public void InterstitialsPlayOnRetryGameOverAndResumeUntilAdsAreRemoved()
    {
        string save = Begin();
        // At 49 turns a retry plays no interstitial; after the relaunch with 50 turns, pause,
        // retry and game over each play one.
        Relaunch(save, 49);
        List<string> watched = Watched();
        void Retry() { ExampleGame.Command("click MissionOkButton"); ExampleGame.Command("click OptionButton"); ExampleGame.Command("click RestartButton"); ExampleGame.Command("click YesButton"); }
        Retry();
        Assert.Empty(watched);
        Relaunch(save, 50);
        watched = Watched();
        ExampleGame.Command("click MissionOkButton");
        ExampleGame.Command("pause");
        ExampleGame.Command("resume");
        Retry();
        // The game over is posted directly with a "fail" result instead of being played out.
        NotificationCenter.Instance.SendNotification(Message.Create_GameOver_Popup, new Dictionary<string, object> { { "result", "fail" } });
        ExampleGame.Command("click OkButton");
        ExampleGame.Command("wait 11");
        Assert.Equal(new[] { "PauseVideo", "RetryVideo", "GameOverVideo" }, watched);
        // Time runs at normal speed again after the videos.
        Assert.Equal(1f, Time.timeScale);

        ExampleGame.Command("click MissionOkButton");
        PurchasingStandIn.payNextPurchase = true;
        // A paid removal hides the button and stores NO_AD_KEY under "no_ad"; after that, game
        // over plays no video.
        Assert.DoesNotContain("RemoveAdButton", ExampleGame.Command("click RemoveAdButton"));
        Assert.Equal(RemoveAdButton.NO_AD_KEY, PlayerPrefs.GetString("no_ad"));
        watched.Clear();
        NotificationCenter.Instance.SendNotification(Message.Create_GameOver_Popup, new Dictionary<string, object> { { "result", "fail" } });
        ExampleGame.Command("click OkButton");
        ExampleGame.Command("wait 11");
        Assert.Empty(watched);
        Assert.True(GameManager.Instance.IsNoAdPurchasedUser());
    }

    [Fact]
    public void TheIceCreamTruckGrantsAnItemForAWatchedVideo()
    {
        Begin();
        Move();
        Animator truck = AdsManager.Instance.rewardAdsObject_IceCreamTruck.GetComponent<Animator>();
        // The truck is absent right after the first move and appears between 114 and 124 seconds
        // later.
        Assert.DoesNotContain("Watch a video", ExampleGame.Command("touch IceCreamTruck"));
        ExampleGame.Command("wait 114");
        Assert.NotEqual("Appear", truck.state);
        ExampleGame.Command("wait 10");
        Assert.Contains("the ice-cream truck is here", ExampleGame.Screen());
        Assert.Contains("Watch a video", ExampleGame.Command("touch IceCreamTruck"));
        // Declining sends the truck back to Idle and restarts the same 114 to 124 second wait.
        ExampleGame.Command("click NoButton");
        Assert.Equal("Idle", truck.state);
        Assert.DoesNotContain("Watch a video", ExampleGame.Command("touch IceCreamTruck"));
        ExampleGame.Command("wait 114");
        Assert.Equal("Idle", truck.state);
        ExampleGame.Command("wait 10");
        Assert.Equal("Appear", truck.state);

        ExampleGame.Command("touch IceCreamTruck");
        // Seeded so the drawn reward is the same on every run.
        UnityEngine.Random.InitState(7);
        ExampleGame.Command("click YesButton");
        // the game stays paused (timeScale 1e-6) until its delayed post of the reward comes due
        for (int i = 0; i < 40 && ExampleGame.Label("AlertMessage") == null; i++) ExampleGame.Command("wait 1");
        int items = Count(EItemType.Item_Undo) + Count(EItemType.Item_Constructor) + Count(EItemType.Item_Cleaner) + Count(EItemType.Item_Vaccine);
        // The reward is one or two items in total across the four kinds.
        Assert.InRange(items, 1, 2);
        Assert.StartsWith("You got ", ExampleGame.Label("AlertMessage"));
        Assert.Equal("Idle", truck.state);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheTowerContinueOfferPlacesHalfTheBestTowerOrSaysNoVideo(bool failLoads)
    {
        // failLoads is static and is cleared in finally so later tests can load videos.
        AdMobStandIn.failLoads = failLoads;
        try
        {
            Begin(1024);
            // With a best tower of 1024, the offer places a 512 tower, half of it, when the video
            // plays.
            Assert.Contains("Lv.9 tower", ExampleGame.Label("AlertMessage"));
            ExampleGame.Command("click YesButton");
            string screen = ExampleGame.Command("wait 11");
            Assert.Equal(!failLoads, screen.Contains(" 512"));
            Assert.Equal(failLoads, screen.Contains("No video is available"));
        }
        finally { AdMobStandIn.failLoads = false; }
    }
}
