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
        // The publisher is cleared so that tests run after this one launch without the QQ hall.
        Scenes.Publisher = null;
        base.Dispose();
    }

    // The hall starts the game for a player of this server who is past the rookie guide; the homeland shows.
    void EnterHomelandQQ(string account = "qq-demo")
    {
        LaunchQQ(account);
        WaitForHomeland();
    }

    void WaitForHomeland()
    {
        Assert.True(RunUntil(InHomeland, 900), "the QQ player did not reach the homeland");
        Run("frames 5");
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 600), "the homeland took no input");
    }

    void LaunchQQ(string account = "qq-demo")
    {
        // The hall account is created only when missing, so a second launch reuses it;
        // server.World is read and changed under its lock.
        lock (server.World)
            if (server.World.FindByLogin((int)Publisher.QQClient, account) == null)
                server.World.CreatePlayer((int)Publisher.QQClient, account, "QQ " + account);
        Scenes.Publisher = "QQClient";
        Launch(account);
    }

    GameServer.Player QQPlayer(string account = "qq-demo")
    {
        lock (server.World)
            return server.World.FindByLogin((int)Publisher.QQClient, account);
    }

    /// <summary>
    /// Texts are compared through the language table, not as literal words.
    /// </summary>
    static string Word(string id) => ExtensionFunction.GetLanguage(id);

    bool OnScreen(string path)
    {
        // A line counts if it starts with the path and is not marked off-screen; the path may be
        // only the start of a line.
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
        // The 300 gold arrives both on the client and on the server record.
        Assert.Equal(gold + 300, GameManager._Player.GetGold());
        Assert.Equal(gold + 300, QQPlayer().Assets[1001]);

        // A special reward waiting (a paid purchase's, which never happens here) is shown in turn before it closes.
        ResourceManager.AddSpecialRwdList(new[] { new RewardItem("2_1002_5") });
        // The first close shows the queued special reward (x5); only the second closes the pop-up.
        Run("click black", "frames 5");
        Assert.Contains(Pop + "Cav_PopReward/items/item1/_rewardTxt: x5\n", Show());
        Run("click black", "frames 5");
        Assert.False(OnScreen(Pop + "Cav_PopReward/title"));
        Assert.False(OnScreen(Pop + "Cav_PopQQCheckIn/rewardCurrentBtn"));
        Assert.True(OnScreen(Pop + "Cav_PopQQCheckIn/currentAlreadyBtn"));
        Assert.Contains("Cav_TopBar/topBarGo/btnGold/lbGold: " + (gold + 300) + "\n", Show());
    }

    // The register gift once: its reward pop-up (an icon held down shows the item's info), then the tab shows it taken;
    // a grow-up gift waits for its level.
    [Fact]
    public void PrivilegeGiftIsTakenOnce()
    {
        EnterHomelandQQ();
        int diamonds = GameManager._Player.GetDiamond();
        Run("click btnQQGift", "frames 10");
        Assert.Contains(Pop + "Cav_PopQQGift/oneLayer/oneLayerContent: " + Word("qq_privilege_8") + "\n", Show());
        Run("click oneLayer/rwdBtn", "frames 10");
        Assert.Contains(Pop + "Cav_PopReward/title: " + Word("tip_qq_reward") + "\n", Show());
        Assert.Equal(diamonds + 50, QQPlayer().Assets[1002]);
        Assert.Equal(diamonds + 50, GameManager._Player.GetDiamond());

        Run("press items/item1/clickCollider");
        Assert.Contains("DynamicWin/infoPopModule/longDetail/NameText: " + Word("name_item_1002") + "\n", Show());
        Run("release");
        Assert.False(OnScreen("DynamicWin/infoPopModule/longDetail"));

        Run("click black", "frames 5");
        Assert.True(OnScreen(Pop + "Cav_PopQQGift/oneLayer/alreadyBtn"));
        Assert.False(OnScreen(Pop + "Cav_PopQQGift/oneLayer/rwdBtn"));
        // The register gift is recorded as taken under id 1, which is why the button turns to
        // "already".
        Assert.Contains(1, QQPlayer().QQGiftTaken);

        Run("click tabs/growUp", "frames 5");
        // The grow-up gift's text is filled in with level 10, the level it waits for.
        Assert.Contains("item(Clone)/chapterText: " + string.Format(Word("qq_privilege_11"), 10) + "\n", Show());
        Assert.True(OnScreen(Pop + "Cav_PopQQGift/growUpLayer/item(Clone)/normalBg"));
    }

    // A new key for jumping is kept and the race takes it; a key in use by another action is swapped (with the code's
    // tip), one the game cannot use is refused.
    [Fact]
    public void KeySettingsKeepANewKeyAndSwapAKeyInUse()
    {
        // Default keys are set both before and after, so neither a previous test nor this one
        // leaves changed keys for others.
        DefaultKeys();
        try
        {
            ChangeKeys();
        }
        finally
        {
            DefaultKeys();
        }
    }

    // The keys of a new install (other tests press the default keys).
    static void DefaultKeys()
    {
        // Key orders 1 to 5, each saved under Play_KeyOrder plus its number.
        for (int i = 1; i < 6; i++)
            PlayerPrefs.DeleteKey(GlobalConstant.Play_KeyOrder + i);
        // The static keys are set back too, not only the saved prefs.
        GlobalConstant.JumpKey = KeyCode.Space;
        GlobalConstant.NitroKey = KeyCode.A;
    }

    void ChangeKeys()
    {
        EnterHomelandQQ();
        Run("click btnSetKey", "frames 5");
        Assert.Contains(Pop + "Cav_SetKeys/grid/jump/keyOrderName: " + Word("KeyOrderName2") + "\n", Show());
        Assert.Contains(Pop + "Cav_SetKeys/grid/jump/btnItem/keyName: Space\n", Show());

        Run("click grid/jump/btnItem", "frames 2");
        Assert.Contains(Pop + "Cav_ChangeKey/text: " + Word("keyboard_5"), Show());
        // Escape is refused: its tip shows and the change dialog stays open.
        Run("key Escape", "frames 2");
        Assert.Contains(": " + Word("keyboard_7") + "\n", Show());
        Assert.True(OnScreen(Pop + "Cav_ChangeKey/text"));
        Run("key J", "frames 5");
        Assert.False(OnScreen(Pop + "Cav_ChangeKey/text"));
        Assert.Contains(Pop + "Cav_SetKeys/grid/jump/btnItem/keyName: J\n", Show());

        // J is already jump's key, so nitro takes J and jump gets nitro's old key A.
        Run("click grid/nitro/btnItem", "frames 2", "key J", "frames 5");
        Assert.Contains(": " + Word("keyboard_6") + "\n", Show());
        Assert.Contains(Pop + "Cav_SetKeys/grid/nitro/btnItem/keyName: J\n", Show());
        Assert.Contains(Pop + "Cav_SetKeys/grid/jump/btnItem/keyName: A\n", Show());

        Run("click SetKeyBtn", "frames 5");
        Assert.False(OnScreen(Pop + "Cav_SetKeys/grid"));
        // The saved prefs are keyed by KeyOrder's values: jump holds A, nitro holds J.
        Assert.Equal((int)KeyCode.A, PlayerPrefs.GetInt(GlobalConstant.Play_KeyOrder + (int)KeyOrder.JumpKey));
        Assert.Equal((int)KeyCode.J, PlayerPrefs.GetInt(GlobalConstant.Play_KeyOrder + (int)KeyOrder.NitroKey));
        // A new race PlayerInput reads the saved key into its private _jumpKey, checked by
        // reflection.
        object raceJump = typeof(PlayerInput).GetField("_jumpKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(new GameObject("race player").AddComponent<PlayerInput>());
        Assert.Equal(KeyCode.A, raceJump);
    }

    // Past the first alert time of the hall's anti-addiction rule (three hours of play), the next reply carries the
    // alert (1030), which shows its tip.
    [Fact]
    public void AntiAddictionAlertShowsItsTip()
    {
        EnterHomelandQQ();
        lock (server.World)
            QQPlayer().QQOnlineSinceMs -= 3 * 3600 * 1000L;
        // Any request will do: the alert rides on the next reply.
        Run("click btnQQCheckIn");
        Assert.True(RunUntil(() => OnScreen(Pop + "Cav_TipMessage/mainTxt: " + Word("qq_tip_3hours")), 60), "no alert");
        Run("click middle", "frames 5");
        Assert.False(OnScreen(Pop + "Cav_TipMessage/mainTxt"));
        // The alert is sent only once, even though the tip was shown and then closed.
        Assert.Equal(1, QQPlayer().QQAlertsSent);
    }

    // A real-money purchase through the hall (the store's QQ path) ends unpaid: nothing is given.
    [Fact]
    public void PurchaseThroughTheHallEndsUnpaid()
    {
        EnterHomelandQQ();
        int diamonds = GameManager._Player.GetDiamond();
        // QQPayWait is set as soon as the purchase starts and is cleared only when the hall
        // answers.
        QQBP.QQRMBPurchase("1", "6");
        Assert.True(QQBP.QQPayWait);
        Assert.True(RunUntil(() => !QQBP.QQPayWait, 60), "the hall never answered");
        Assert.False(QQBP.QQPayOk);
        Run("frames 5");
        Assert.Equal(diamonds, GameManager._Player.GetDiamond());
        Assert.Equal(diamonds, QQPlayer().Assets[1002]);
    }

    static bool SoundPlayed(string clip)
    {
        // Inactive sources are included, since a pooled source can be inactive once its clip has
        // played.
        foreach (AudioSource a in GameObject.Find(DalsarexConstant.BP_SFX_POOL + "Pool").GetComponentsInChildren<AudioSource>(true))
            if (a.clip != null && a.clip.name == clip)
                return true;
        return false;
    }

    // Music and sound effects follow the settings kept in PlayerPrefs (the settings screen's toggles): on, the login
    // scene plays its music and a reward in the homeland its sound; off, neither.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MusicAndSoundsFollowTheSettings(bool on)
    {
        // 1 turns music and sound effects on, -1 turns them off.
        PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_IS_BGM_ON, on ? 1 : -1);
        PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_IS_SFX_ON, on ? 1 : -1);
        try
        {
            LaunchQQ();
            Run("frames 2");
            GameObject bgm = GameObject.Find("BgmGo(Clone)");
            // With the settings off, either no music object exists or it is not playing.
            Assert.Equal(on, bgm != null && bgm.GetComponent<AudioSource>().isPlaying);
            if (on)
                Assert.Equal(SoundConstant.BGM_MAIN, bgm.GetComponent<AudioSource>().clip.name);
            WaitForHomeland();
            Run("click btnQQCheckIn", "frames 10", "click rewardCurrentBtn", "frames 10");
            Assert.Contains(Pop + "Cav_PopReward/title", Show());
            Assert.Equal(on, SoundPlayed(AudioOriginType.sound_ui_receive_reward.ToString()));
        }
        finally
        {
            // The settings are deleted so that later tests start with the defaults.
            PlayerPrefs.DeleteKey(GlobalConstant.PLAY_PREF_IS_BGM_ON);
            PlayerPrefs.DeleteKey(GlobalConstant.PLAY_PREF_IS_SFX_ON);
        }
    }
}
