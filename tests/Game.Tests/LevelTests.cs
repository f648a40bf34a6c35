using UnityEngine;
using Xunit;

// The level map as a user plays it (GameSession): open it from the homeland (a tap on the 3D home's level button), a
// level's detail, start, sweep; the region lock, the chapter treasure and friends' stars.
public class LevelTests : GameSession
{
    const string Player = "level-player";     // seeded: levels 1001 and 1002 passed (6 stars), two friends

    void OpenMap(string account = Player)
    {
        EnterHomeland(account);
        // Input stays off for a while after entry; clicks before then are lost.
        Assert.True(RunUntil(() => UnityEngine.EventSystems.EventSystem.current != null, 300), "the homeland takes no input");
        Run("click btn_home_level");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.Level, 150), "the level map did not open");
        // The frames let the map's chapter and points finish building before Show is read.
        Run("frames 60");
    }

    [Fact]
    public void MapShowsTheChapterAndSwitchesChapters()
    {
        // level-friend's progress reaches chapter 2, which the map opens on.
        OpenMap("level-friend");
        string screen = Show();
        // The last open chapter, its stars, the lock of chapter 2's last level, the treasure's S grades.
        Assert.Contains("Cav_Level/chapterPanel/lbChapterName: 第二章", screen);
        Assert.Contains("ChapterItem(Clone)/chapterInfo/lbStar: 7/9", screen);
        // The lock needs 12 stars; this player has 7.
        Assert.Contains("lockPoint/lbUnlockStar: <color=#f2a03d>7</color>/12", screen);
        Assert.Contains("treasurePoint/lbEvaS: <color=#f2a03d>0</color>/3", screen);
        Assert.Contains("Chapter_2(Clone)/LT_UI_Point_1", screen);

        // A "#n" suffix picks the n-th of same-named objects, as Show numbers them.
        Run("click chapterPanel/btnTab", "frames 20", "click chapterScroll/content/ChapterItem(Clone)/btnChapter#1", "frames 60");
        screen = Show();
        Assert.Contains("Cav_Level/chapterPanel/lbChapterName: 第一章", screen);
        Assert.Contains("treasurePoint/lbEvaS: <color=#f2a03d>1</color>/3", screen);
        Assert.Contains("Chapter_1(Clone)/LT_UI_Point_3/star_3", screen);
        Assert.Contains("Cav_Level/friendParent/friendIconItem(Clone)", screen);     // friends at their furthest level (3033)
    }

    // Taps the n-th level point of the map's chapter: the rabbit walks there and the level's detail opens.
    void OpenLevel(int n)
    {
        OpenMap();
        Run("click LT_UI_Point_" + n);
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.LevelDetail, 150), "the level's detail did not open");
        Run("frames 30");
    }

    [Fact]
    public void LevelDetailShowsTheFriendsRankAndStartsTheLevel()
    {
        OpenLevel(1);
        string screen = Show();
        Assert.Contains("Cav_LevelDetail/lbLevelName: 森林入口", screen);
        Assert.Contains("Cav_LevelDetail/lbStar: 3/3", screen);
        // All 10 challenges are left, and a start costs 5 stamina.
        Assert.Contains("Cav_LevelDetail/lbChallenge: 10/10", screen);
        Assert.Contains("Cav_LevelDetail/btnStart/lbStamina: 5", screen);
        // The rank (LevelFriendRank): the player first with 5200, the friend second with 4800.
        Assert.Contains("rank/rankItem(Clone)/infoGo/txtSelfName: Maple Dash\nHomelandWin/hang/Cav_LevelDetail/rank/rankItem(Clone)/infoGo/txtScore: 5200", screen);
        Assert.Contains("rank/rankItem(Clone)/infoGo/txtFriendName: Star Hopper\nHomelandWin/hang/Cav_LevelDetail/rank/rankItem(Clone)/infoGo/txtScore#2: 4800", screen);

        Run("click Cav_LevelDetail/btnStart");
        Assert.True(RunUntil(() => GameManager.CurrState == GameStateType.GameFight, 150), "the level did not start");
        RaceInfo race = SingletonBase<RaceManager>.getInstance().raceInfo;
        Assert.Equal(RaceType.PVE, race.raceType);
        Assert.Equal(1001, race.dataLevel.levelId);
        // 30 − 5 = 25 stamina after the start.
        Assert.Equal(25, GameManager._Player.GetStamina().NowPoint);
        // The server counts the challenge as soon as the level starts.
        lock (server.World) Assert.Equal(1, ServerPlayer(Player).Levels[1001].ChallengesUsed);
    }

    [Fact]
    public void SweepingAPassedLevelShowsItsRewards()
    {
        OpenLevel(1);
        Run("click Cav_LevelDetail/btnSweep");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.PopSweep, 90), "no sweep rewards");
        Run("frames 10");
        // One sweep of a 3-star level: 60 gold and a core piece; its stamina is spent.
        string screen = Show();
        Assert.Contains("Cav_PopSweep/sweepOne/oneSweep/icon1/_rewardTxt: x60\n", screen);
        Assert.Contains("Cav_PopSweep/sweepOne/oneSweep/icon2/_rewardTxt: x1\n", screen);
        // The sweep spends the same 5 stamina as a start (30 → 25); gold goes 5000 + 60 = 5060.
        Assert.Contains("btnActionPoint/lbActionPoint: 25\n", screen);
        Assert.Contains("btnGold/lbGold: 5060\n", screen);
        lock (server.World)
        {
            Assert.Equal(5060, ServerPlayer(Player).Assets[1001]);
            // The server counts the sweeps per level.
            Assert.Equal(1, ServerPlayer(Player).LevelSweeps[1001]);
        }
        Run("click Cav_PopSweep/response");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.LevelDetail, 30), "the sweep's rewards stayed open");
        Run("click Cav_LevelDetail/btnClose");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.Level, 30), "the level's detail stayed open");
    }

    // Too little stamina to start; a level's challenges spent and no VIP resets: the game's own messages.
    [Fact]
    public void MistakesShowTheGamesOwnMessages()
    {
        lock (server.World)
        {
            GameServer.Player p = ServerPlayer(Player);
            // 3 stamina is below the 5 a start costs.
            p.StaminaAt = 3;
            p.LevelSeeded = true;
            // 10 challenges used of 10 leaves 0, which the reset button must answer.
            p.Levels[1001] = new GameServer.LevelState { Unlocked = true, Star = 3, Eva = 4, ChallengesUsed = 10 };
        }
        OpenLevel(1);
        Assert.Contains("Cav_LevelDetail/lbChallenge: 0/10", Show());
        Run("click Cav_LevelDetail/btnStart", "frames 10");
        Assert.Contains("Cav_TipMessage/mainTxt: 体力不足\n", Show());
        // leftBtn dismisses the first tip, so the reset's tip is the one read next.
        Run("click Cav_TipMessage/leftBtn", "frames 10", "click Cav_LevelDetail/btnReset", "frames 10");
        Assert.Contains("Cav_TipMessage/mainTxt: 购买更多船位\n", Show());
        lock (server.World)
        {
            // Neither mistake reached the server's state.
            Assert.Equal(3, ServerPlayer(Player).StaminaAt);
            Assert.Equal(10, ServerPlayer(Player).Levels[1001].ChallengesUsed);
        }
    }

    void SetLevels(params int[][] levels)    // [levelId, star, eva] each: the player's progress before login
    {
        lock (server.World)
        {
            GameServer.Player p = ServerPlayer(Player);
            // Set before login, so the player's progress is this one.
            p.LevelSeeded = true;
            foreach (int[] l in levels)
                p.Levels[l[0]] = new GameServer.LevelState { Unlocked = true, Star = l[1], Eva = l[2] };
        }
    }

    // Enough stars: the lock opens the region's last level, whose point takes a tap at once.
    [Fact]
    public void EnoughStarsUnlockTheRegionsLastLevel()
    {
        OpenMap();
        // 6 of 6 stars are needed and the player has them.
        Assert.Contains("Cav_Level/lockPoint/lbUnlockStar: <color=#f2a03d>6</color>/6", Show());
        Run("click lockPoint/btnUnlock", "frames 60");
        Assert.DoesNotContain("Cav_Level/lockPoint", Show());
        // The unlock is checked on both the client and the server.
        Assert.True(LevelInfoController.Instance.GetLevelInfo(1003).IsUnLocked);
        lock (server.World) Assert.True(ServerPlayer(Player).Levels[1003].Unlocked);
        // The new level's point opens at once (MainScene's unlock of the just unlocked point).
        Run("click LT_UI_Point_3");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.LevelDetail, 150), "the unlocked level's point took no tap");
    }

    // Too few stars for the lock: the pop-up with the stars still needed, then the friends to ask for theirs.
    [Fact]
    public void TooFewStarsAskFriendsForTheirs()
    {
        // 3 + 2 = 5 stars, short of the lock's need.
        SetLevels(new[] { 1001, 3, 4 }, new[] { 1002, 2, 3 });
        OpenMap();
        Run("click lockPoint/btnUnlock", "frames 30");
        Assert.Contains("Cav_PopLevel/select/friendContent/chapter1/lbStar: 5/9", Show());
        Run("click friendAskBtn", "frames 30");
        string screen = Show();
        // No requests have been sent yet, of the 3 allowed.
        Assert.Contains("Cav_PopLevel/friend/requestNumTxt: 0/3", screen);
        Assert.Contains("Cav_PopLevel/friend/list/child1000/name: Star Hopper", screen);
        Run("click requestBtn", "frames 30");
        // A friend who has been asked leaves the list.
        Assert.DoesNotContain("friend/list/child1000", Show());
        lock (server.World)
        {
            GameServer.Player friend = server.World.FindByLogin((int)Publisher.NoSDK, "level-friend");
            Assert.Contains(friend.PlayerId, ServerPlayer(Player).StarAsked);
            // The friend's star request mail, for the region's last level.
            Assert.Contains(friend.Mails, m => m.Type == GameServer.MailState.UNLOCK && m.Ask && m.LevelId == 1003 && m.From == ServerPlayer(Player).PlayerId);
        }
        // A star request alone unlocks nothing.
        Assert.False(LevelInfoController.Instance.GetLevelInfo(1003).IsUnLocked);
    }

    // Every level of the chapter with the S grade: its treasure's 50 diamonds; with fewer, the pop-up of what is missing.
    [Fact]
    public void ChapterTreasureNeedsItsSGrades()
    {
        OpenMap();
        Run("click treasurePoint/btnTreasure", "frames 30");
        Assert.Contains("Cav_PopLevel/select/treasureContent/reward1/_rewardTxt: x50", Show());

        // An Eva of 4 on all three levels gives the chapter's three S grades. The map is entered
        // again so the new progress is loaded.
        SetLevels(new[] { 1001, 3, 4 }, new[] { 1002, 3, 4 }, new[] { 1003, 3, 4 });
        OpenMap();
        Run("click treasurePoint/btnTreasure", "frames 60");
        // 100 + 50 = 150 diamonds, on both the client and the server.
        Assert.Contains("btnDiamond/lbDiamond: 150\n", Show());
        Assert.True(LevelInfoController.Instance.curChapter.isGotTreasure);
        lock (server.World) Assert.Equal(150, ServerPlayer(Player).Assets[1002]);
    }
}
