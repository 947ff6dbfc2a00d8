using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NotificationCenterTests
{
    [Fact]
    public void SendReachesObserversAtOnceInPriorityOrder()
    {
        Fresh.Start();
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        List<string> calls = new List<string>();
        center.AddObserver(n => calls.Add("late"), "ping", null, 5);
        center.AddObserver(n => calls.Add("early"), "ping", null, -1);
        center.AddObserver(n => calls.Add("default " + n.userInfo["x"]), "ping");
        center.AddObserver(n => calls.Add("other"), "pong");

        center.SendNotification("ping", new Dictionary<string, object> { { "x", 1 } });

        Assert.Equal(new[] { "early", "default 1", "late" }, calls);
        Assert.Same(center, SceneSingleton<NotificationCenter>.Instance);
    }

    [Fact]
    public void PostArrivesNextFrameAndDelayedPostAfterItsDelay()
    {
        Fresh.Start();
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        List<string> got = new List<string>();
        center.AddObserver(n => got.Add(n.message), "now");
        center.AddObserver(n => got.Add(n.message), "later");

        center.PostNotification("now");
        center.PostNotification("later", 0.5f);
        Assert.Empty(got);
        Engine.RunFrame();
        Assert.Equal(new[] { "now" }, got);
        for (int i = 0; i < 13; i++) Engine.RunFrame();
        Assert.Equal(new[] { "now" }, got);
        Engine.RunFrame();
        Engine.RunFrame();
        Assert.Equal(new[] { "now", "later" }, got);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void RemovedObserverHearsNothingAndNotificationsAreReused()
    {
        Fresh.Start();
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        int removed = 0, kept = 0;
        NotificationCenter.Observer observer = n => removed++;
        center.AddObserver(observer, "ping");
        center.AddObserver(n => kept++, "ping");

        center.SendNotification("ping");
        center.RemoveObserver(observer);
        Notification notification = Notification.Instantiate("ping", null);
        center.SendNotification(notification);

        Assert.Equal(1, removed);
        Assert.Equal(2, kept);
        Assert.Null(notification.message);
        Assert.Same(notification, Pool<Notification>.Instantiate());
    }

    [Fact]
    public void AnObserverOfOneSenderHearsOnlyItAndOneThatLeavesInItsHandlerSkipsNoOther()
    {
        Fresh.Start();
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        GameObject mine = new GameObject("mine"), other = new GameObject("other");
        List<string> calls = new List<string>();
        center.AddObserver(n => calls.Add("mine from " + n.sender.name), "ping", mine);
        NotificationCenter.Observer once = null;
        once = n => { calls.Add("once"); center.RemoveObserver(once); };
        center.AddObserver(once, "ping");
        center.AddObserver(n => calls.Add("any"), "ping");

        center.SendNotification(Notification.Instantiate("ping", other));
        center.SendNotification(Notification.Instantiate("ping", mine));

        Assert.Equal(new[] { "once", "any", "mine from mine", "any" }, calls);
    }
}
