using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void ReplyReachesObserversByCommandIdAndByNameOverEveryTransportUntilRemoved()
    {
        Engine.Reset();
        CmdMessage.init();
        var center = SingletonBase<NotificationDelegateCenter>.getInstance();
        short id = CmdConstant.SystemNoticeGet; // a reply no handler of the game takes
        string name = CmdMessage.getCmd(id);
        var got = new List<string>();
        Action<Notification> byName = n => got.Add("name " + n.name);
        Action<Notification> byId = n => got.Add("id " + n.name);
        center.AddObserver(name, byName);
        center.AddObserver(id, byId);

        center.PostNotification(id, name, new Notification(this, name, null)); // HTTP: id and name
        center.PostNotification(name, new Notification(this, name, null));     // socket and UDP: name only
        // Both posts reach both observers, the id observer first, so a post that carries only the
        // name also reaches an observer registered by command id.
        Assert.Equal(new[] { "id doSystemNoticeGet", "name doSystemNoticeGet", "id doSystemNoticeGet", "name doSystemNoticeGet" }, got);

        center.RemoveObserver(name, byName);
        center.RemoveObserver(id, byId);
        center.PostNotification(id, name, new Notification(this, name, null));
        // After both removals a post reaches nobody, so the count stays at the four calls above.
        Assert.Equal(4, got.Count);
        Assert.False(center.HasObserver(name));
    }

    [Fact]
    public void SingletonIsCreatedOnceSurvivesSceneLoadsAndIsNotResurrectedByTheQuery()
    {
        Engine.Reset();
        // With an empty scene builder, loading "Empty" creates nothing, and only the singleton's
        // own object is left to survive.
        Engine.SceneBuilder = _ => { };
        Assert.False(Singleton.IsCreatedInstance("NotificationDelegateCenter"));
        var center = SingletonBase<NotificationDelegateCenter>.getInstance();
        Assert.Same(center, NotificationDelegateCenter.GetInstance());
        Assert.True(Singleton.IsCreatedInstance("NotificationDelegateCenter"));

        Application.LoadLevel("Empty");
        Engine.Step(1);
        // Assert.True(center) uses Unity's bool conversion, which is true while the object is not
        // destroyed.
        Assert.True(center);
        Assert.Same(center, NotificationDelegateCenter.getInstance());

        UnityEngine.Object.DestroyImmediate(center.gameObject);
        // Once its object is destroyed, the query reports no instance and does not create one. A
        // later getInstance then builds a new center.
        Assert.False(Singleton.IsCreatedInstance("NotificationDelegateCenter"));
        Assert.Null(GameObject.Find("NotificationDelegateCenter"));
        Assert.NotSame(center, NotificationDelegateCenter.getInstance());
    }

    [Fact]
    public void TimeMachineCountsGameTimeOnlyWhilePlaying()
    {
        Engine.Reset();
        var machine = new TimeMachine(0, 1f);
        Engine.Step(15);
        machine.ManualClick();
        Assert.False(machine.IsTimeArrive);
        Assert.Equal(0.5f, machine.GetRemainTime(), 3);
        Engine.Step(15);
        machine.ManualClick();
        Assert.True(machine.IsTimeArrive);

        // With the work rate switched off, 60 frames do not count, so the full 1 s still remains.
        machine.ReCalWorkRate(false);
        Engine.Step(60);
        machine.ManualClick();
        Assert.False(machine.IsTimeArrive);
        Assert.Equal(1f, machine.GetRemainTime(), 3);
    }
}
