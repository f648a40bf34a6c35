/*
 * Each test enters the homeland as a seeded account through GameSession, waits for input, then
 * drives the UI with Run's click, type and frames commands. It checks both the text dump from Show
 * and the server's record of the player. Home and Pop are the path prefixes of the two UI roots
 * the assertions read. Server data is only changed under lock (server.World). The settings test
 * removes the prefs it writes in a finally block, so a failed assertion still leaves later tests
 * on defaults.
 */
using UnityEngine;
using Xunit;

// The homeland as a user plays it (GameSession): the home screen, the profile, rename, settings, energy, customer service.
public class HomelandTests : GameSession
{
    const string Home = "HomelandWin/hang/Cav_Background/bgMainPanel/";
    const string Pop = "Pop_upWin/hang/";

    // The homeland, once the game turns input on after its entry.
    void EnterHome(string account = "demo")
    {
        // Clicks issued before the event system exists would reach nothing, so every test waits
        // for it, within RunUntil's limit of 300.
        EnterHomeland(account);
        Assert.True(RunUntil(() => UnityEngine.EventSystems.EventSystem.current != null, 300), "input stayed off");
    }

    [Fact]
    public void HomeShowsThePlayerAndItsButtonsOpenTheirScreens()
    {
        EnterHome();
        string screen = Show();
        Assert.Contains(Home + "playerIcon/nameTxt: Demo\n", screen);
        Assert.Contains("Cav_TopBar/topBarGo/btnGold/lbGold: 5000\n", screen);
        Assert.Contains("Cav_TopBar/topBarGo/btnDiamond/lbDiamond: 100\n", screen);
        Assert.Contains("Cav_TopBar/topBarGo/btnActionPoint/lbActionPoint: 30\n", screen);

        // The customer service panel is a pop-up under Pop, not a child of the home panel.
        Run("click " + Home + "btnCustomerService", "frames 5");
        Assert.Contains(Pop + "Cav_CustomerService/CallBtn\n", Show());
        Run("click CallBtn", "frames 5");
        // Show still lists a hidden node but appends "  (off-screen)", so this checks that calling
        // hid the panel while keeping its nodes.
        Assert.Contains(Pop + "Cav_CustomerService/CallBtn  (off-screen)", Show());
        Run("click " + Home + "btnCustomerService", "frames 5", "click Cav_CustomerService/closeBtn", "frames 5");
        Assert.Contains(Pop + "Cav_CustomerService/closeBtn  (off-screen)", Show());
        // Once the panel is closed, no Cav root is current any more.
        Assert.Equal(UIRootType.None, LuaCavManager.CurrType);
    }

    [Fact]
    public void TapOnTheHomesQuestBoardAsksForTheQuests()
    {
        EnterHome();
        // host.Click reports whether the path hit a 3D object; it clicks directly instead of going
        // through Run.
        Assert.True(host.Click("Home3D/btn_home_quest"));
        // The quest list request (1550) is out; the screen it opens waits for the reply (the activities area).
        Assert.NotNull(ServerLoadingManager.getInstance().GetParas(CmdConstant.GlobalTargetQuestList));
        Run("frames 10");
    }

    [Fact]
    public void OwnProfileSwitchesTabsAndTakesAnotherIcon()
    {
        EnterHome();
        Run("click " + Home + "playerIcon", "frames 10");
        string screen = Show();
        Assert.Contains(Pop + "Cav_PlayerDetail/roleName: Demo\n", screen);
        // The short id shown must match the server's record, so the profile data comes from the
        // server.
        Assert.Contains(Pop + "Cav_PlayerDetail/roleId: " + ServerPlayer().ShortId + "\n", screen);
        Assert.Contains(Pop + "Cav_PlayerDetail/achieveScr/child1000/nameNor: ", screen);
        // The add-friend node is absent on one's own profile, not just hidden.
        Assert.DoesNotContain("Cav_PlayerDetail/addFriend", screen);

        Run("click rabbitSmall", "frames 2");
        Assert.Contains(Pop + "Cav_PlayerDetail/rabbitScr/child1000/text: Lv.1\n", Show());

        // The chosen icon is saved only when the selector closes. The server record and the
        // client's GameManager._Player must both hold the same value.
        Run("click playerIconBtn", "frames 2", "click grid/child1002/tg", "click iconSelectClose", "frames 10");
        Assert.Equal("0|3", ServerPlayer().Icon);
        Assert.Equal("0|3", GameManager._Player.PlayerIcon);
        Assert.DoesNotContain("Cav_PlayerDetail/iconSelectGo", Show());
    }

    [Fact]
    public void AStrangersProfileOffersToAddThePlayerAFriendsShowsItsRabbits()
    {
        EnterHome();
        // What the friend, rank and mail lists send when their player icon is clicked.
        Message_Player.SendPlayerInfoMessage(ServerPlayer("homepoor").PlayerId);
        Run("frames 10");
        string screen = Show();
        Assert.Contains(Pop + "Cav_PlayerDetail/roleName: Penny\n", screen);
        Assert.Contains(Pop + "Cav_PlayerDetail/addFriend/tip_add_to_friend: ", screen);

        // A friend's profile: no add button; its rabbits.
        Run("click Cav_PlayerDetail/close", "frames 2");
        // The friendship is made on the server, so the profile is requested again to show the new
        // relation.
        lock (server.World)
            server.World.MakeFriends(ServerPlayer(), ServerPlayer("homepoor"));
        Message_Player.SendPlayerInfoMessage(ServerPlayer("homepoor").PlayerId);
        Run("frames 10", "click rabbitSmall", "frames 2");
        screen = Show();
        Assert.Contains(Pop + "Cav_PlayerDetail/roleName: Penny\n", screen);
        Assert.DoesNotContain("Cav_PlayerDetail/addFriend", screen);
        Assert.Contains(Pop + "Cav_PlayerDetail/rabbitScr/child1000/text: Lv.1\n", screen);
    }

    [Fact]
    public void RenameShowsTheNewNameOnTheHome()
    {
        EnterHome();
        // The 30 frames give the rename's reply time to reach the home screen before it is read.
        Run("click " + Home + "btnChangeName", "frames 5", "type playerNameInput Thumper", "click btnCreate", "frames 30");
        Assert.Contains(Home + "playerIcon/nameTxt: Thumper\n", Show());
        Assert.Equal("Thumper", ServerPlayer().Name);
    }

    [Fact]
    public void SettingsApplyTheSoundAtOnceAndKeepTheGraphicsOnConfirm()
    {
        EnterHome();
        try
        {
            Run("click " + Home + "btnConfig", "frames 5", "click bgm");
            // The music toggle applies at once, with no confirm, and stores -1 as its off value.
            Assert.False(AudioManager.GetInstance().isBGMOn);
            Assert.Equal(-1, PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_IS_BGM_ON));

            // Graphics choices are committed only by confirm1. The prefs and the live
            // graphicSetting are both checked.
            Run("click quality/low", "click fps60", "click confirm1", "frames 5");
            Assert.Equal(1, PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_GRAPHIC_1));
            Assert.Equal(2, PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_GRAPHIC_3));
            Assert.Equal(60, GameManager.graphicSetting.FPS);
            Assert.Equal(GraphicSetting.SettingLevel.Low, GameManager.graphicSetting.sceneQuality);
            Assert.Contains(Pop + "Cav_Config/confirm1  (off-screen)", Show());
        }
        finally
        {
            // All four keys are removed, including GRAPHIC_2, which no assertion reads. Then
            // graphicSetting is initialised again.
            foreach (string key in new[] { GlobalConstant.PLAY_PREF_IS_BGM_ON, GlobalConstant.PLAY_PREF_GRAPHIC_1,
                GlobalConstant.PLAY_PREF_GRAPHIC_2, GlobalConstant.PLAY_PREF_GRAPHIC_3 })
                PlayerPrefs.DeleteKey(key);
            GameManager.graphicSetting.Init();
        }
    }

    [Fact]
    public void EnergyPurchaseSpendsDiamondsForTodaysEnergy()
    {
        EnterHome();
        Run("click " + Home + "btnEnergy", "frames 5");
        // Demo starts at 0 of 50 daily energy and holds 100 diamonds in the top bar.
        Assert.Contains(Pop + "Cav_PopcEnergy/daylyEnergyInfo: 0/50\n", Show());
        Run("click Cav_PopcEnergy/button", "frames 10");

        // The purchase spends all 100 diamonds, 100 down to 0, for the 50 energy. Client and
        // server must agree.
        Assert.Contains("Cav_TopBar/topBarGo/btnDiamond/lbDiamond: 0\n", Show());
        Assert.Equal(50, GameManager._Player.GetEnergyInfo().Energy);
        Assert.Equal(0, ServerPlayer().Assets[1002]);
        Assert.Equal(50, ServerPlayer().Energy);
    }

    [Fact]
    public void EnergyPurchaseWithTooFewDiamondsShowsTheCodesMessage()
    {
        // homepoor holds 10 diamonds, too few for the purchase.
        EnterHome("homepoor");
        Run("click " + Home + "btnEnergy", "frames 5", "click Cav_PopcEnergy/button", "frames 10");

        Assert.Contains(Pop + "Cav_TipMessage/mainTxt: 钻石不足", Show());
        // The refusal leaves the server's diamonds and energy unchanged.
        Assert.Equal(10, ServerPlayer("homepoor").Assets[1002]);
        Assert.Equal(0, ServerPlayer("homepoor").Energy);
    }
}
