using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

// The QQ hall's publisher (LoginScene.publisher = QQClient, the player's --publisher): the hall starts the game with
// the account it signed in; check-in, privilege gifts, key settings and the anti-addiction alert (GameSession).
public class QQTests : GameSession
{
    const string Pop = "Pop_upWin/hang/";

    public override void Dispose()
    {
        Scenes.Publisher = null;
        base.Dispose();
    }

    // The hall starts the game for a player of this server who is past the rookie guide; the homeland shows.
    void EnterHomelandQQ(string account = "qq-demo")
    {
        lock (server.World)
            if (server.World.FindByLogin((int)Publisher.QQClient, account) == null)
                server.World.CreatePlayer((int)Publisher.QQClient, account, "QQ " + account);
        Scenes.Publisher = "QQClient";
        host?.Dispose();
        Engine.Reset();
        GameManager._Player = new PlayerManager();
        GameManager.SetCurrState(GameStateType.Game_Login);
        GameManager.ResetClient();
        LuaCavManager.Clear();
        host = new PlayerHost(output);
        host.Launch(server.BaseUrl, account, false);
        Assert.True(RunUntil(InHomeland, 900), "the QQ player did not reach the homeland");
        Run("frames 5");
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 600), "the homeland took no input");
    }

    GameServer.Player QQPlayer(string account = "qq-demo")
    {
        lock (server.World)
            return server.World.FindByLogin((int)Publisher.QQClient, account);
    }

    static string Word(string id) => ExtensionFunction.GetLanguage(id);

    bool OnScreen(string path)
    {
        foreach (string line in Show().Split('\n'))
            if (line.StartsWith(path) && !line.Contains("(off-screen)"))
                return true;
        return false;
    }

    // Blue VIP level 3 (the seed's hall status): today's reward of level 3 is taken once; the reward pop-up shows it.
    [Fact]
    public void CheckInGivesTodaysBlueVipReward()
    {
        EnterHomelandQQ();
        int gold = GameManager._Player.GetGold();
        Run("click btnQQCheckIn", "frames 10");
        Assert.True(OnScreen(Pop + "Cav_PopQQCheckIn/rewardCurrentBtn"));
        Assert.Contains(Pop + "Cav_PopQQCheckIn/once/first/title: " + Word("qq_vip_title4") + "\n", Show());

        Run("click rewardCurrentBtn", "frames 10");
        string screen = Show();
        Assert.Contains(Pop + "Cav_PopReward/title: " + Word("tip_lanzuan_reward") + "\n", screen);
        Assert.Contains(Pop + "Cav_PopReward/items/item1/_rewardTxt: x300\n", screen);
        Assert.Equal(gold + 300, GameManager._Player.GetGold());
        Assert.Equal(gold + 300, QQPlayer().Assets[1001]);

        Run("click black", "frames 5");
        Assert.False(OnScreen(Pop + "Cav_PopReward/title"));
        Assert.False(OnScreen(Pop + "Cav_PopQQCheckIn/rewardCurrentBtn"));
        Assert.True(OnScreen(Pop + "Cav_PopQQCheckIn/currentAlreadyBtn"));
        Assert.Contains("Cav_TopBar/topBarGo/btnGold/lbGold: " + (gold + 300) + "\n", Show());
    }
}
