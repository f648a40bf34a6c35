using UnityEngine;
using Xunit;

// The race result screen (Cav_RaceResultBuffer) after a level race, as a user goes through it (GameSession).
public class ResultTests : GameSession
{
    RaceInfo race;
    const string Res = "RaceScene/resultUITrans/Cav_RaceResultBuffer/";

    // Level 1001 entered from its detail's sender and raced to its end; lost: out of time (LoseType.RemainTime).
    void FinishLevel(bool win)
    {
        race = EnterLevelRace(1001);
        Run("click btnStart");
        if (!win)
            race.remainTime = 1f;
        Assert.True(RunUntil(() => race.isGotRaceResult, 1200), "the race gave no result");
        Assert.True(RunUntil(() => Show().Contains(Res), 300), "no result screen");
    }

    // The first page (fruits and combo against the level's best, time, score), a click skips its animation, the next
    // goes to the second page (the finish title by stars, the targets met, the rank, the score, total combo, combo and
    // perfects); back goes to the level map.
    [Fact]
    public void WonLevelShowsBothPagesThenTheLevelMap()
    {
        FinishLevel(true);
        string screen = Show();
        Assert.Contains(Res + "winFirst/FirstTitleStr: 闯关成功", screen);
        Assert.Contains(Res + "winFirst/combo/MaxValueText: 2", screen);
        Assert.DoesNotContain(Res + "winSecond", screen);
        // The first click skips the first page's animation, the second moves on; 150 frames let
        // the second page come in.
        Run("click winFirst/FirstBlackBg", "frames 5", "click winFirst/FirstBlackBg", "frames 150");
        screen = Show();
        Assert.DoesNotContain(Res + "winFirst", screen);
        Assert.Contains(Res + "winSecond/TitleImgs/perfect", screen);         // three stars
        Assert.Contains("TargetItem(Clone)/lbTargetInfo: 限时到达终点", screen);
        Assert.Contains(Res + "winSecond/RankUI/rival/NameText: Swift Hare", screen);
        Assert.Contains(Res + "winSecond/ReplayVitCost: 5", screen);
        RacePlayerInfo you = RaceManager.getInstance().yourRacePlayerInfo;        // its result panel: the race's numbers
        // The trailing newline makes the whole number match, not a prefix of a longer one.
        Assert.Contains(Res + "winSecond/result/lbScore: " + you.curScore.GetValue() + "\n", screen);
        Assert.Contains(Res + "winSecond/result/lbTotalCombo: " + you.totalCombo.GetValue() + "\n", screen);
        Assert.Contains(Res + "winSecond/result/lbCombo: " + you.maxCombo.GetValue() + "\n", screen);
        Assert.Contains(Res + "winSecond/result/lbPerfect: " + you.perfectCount.GetValue() + "\n", screen);
        Assert.Equal("1/3", QuestManager.Instance.GetQuest(1).GetProcessTxt());     // the level passed counts for its quest (4001)
        Run("click winSecond/BackBtn");
        Assert.True(RunUntil(() => InHomeland() && LuaCavManager.CurrType == UIRootType.Level, 900), "not back at the level map");
        Assert.Contains("Cav_Level/chapterPanel/lbChapterName: 第一章", Show());
    }

    // Out of time on a timed level: the lose page shows the target missed; "get stronger" shows its links and comes back; replay (3014) spends the
    // level's stamina again and starts a new race of the level.
    [Fact]
    public void LostLevelShowsTheLosePageStrongerAndReplay()
    {
        FinishLevel(false);
        string screen = Show();
        Assert.Contains(Res + "lose/TargetLayer/TargetInfoItem/lbTargetInfo: 限时到达终点", screen);   // the target not met
        Assert.Contains(Res + "lose/ReplayCostText: 5", screen);
        Assert.DoesNotContain(Res + "lose/DeadLayer", screen);
        Assert.DoesNotContain(Res + "winSecond", screen);
        Run("click lose/StrongerBtn", "frames 5");
        Assert.Contains(Res + "stronger/levelBtn", Show());
        Assert.DoesNotContain(Res + "lose/ReplayBtn", Show());
        Run("click stronger/backBtn", "frames 5");
        Assert.Contains(Res + "lose/ReplayBtn", Show());
        GameServer.Player p = ServerPlayer("racer");
        Run("click lose/ReplayBtn");
        // A new race: a raceInfo other than the lost one, with a server race id, fully set up.
        Assert.True(RunUntil(() => RaceScene.getInstance() != null && RaceScene.getInstance().raceInfo.raceId > 0
            && RaceScene.getInstance().raceInfo != race && RaceScene.getInstance().isInitDone, 900), "no new race");
        Assert.Equal(p.RaceId, RaceScene.getInstance().raceInfo.raceId);
        // The replay costs 5 stamina (ReplayCostText): 25 before, 20 after.
        Assert.Equal(20, server.World.Stamina(p, GameServer.World.NowMs(), out long _));
        // Two challenges: the first race plus the replay.
        Assert.Equal(2, p.Levels[1001].ChallengesUsed);
    }

    // Replay with too little stamina: the game's own message; no race starts.
    [Fact]
    public void ReplayWithoutStaminaShowsTheGamesMessage()
    {
        FinishLevel(false);
        lock (server.World)
            ServerPlayer("racer").StaminaAt = 3;
        Run("click lose/ReplayBtn", "frames 10");
        Assert.Contains("DynamicWin/serverModule/text: tip_actionpoint_error", Show());
        // Neither stamina nor the challenge count moves when the replay is refused.
        Assert.Equal(3, ServerPlayer("racer").StaminaAt);
        Assert.Equal(1, ServerPlayer("racer").Levels[1001].ChallengesUsed);
    }

    // Get stronger's rabbit link: back to the homeland, where the plan opens the rabbits on the racing rabbit.
    [Fact]
    public void GetStrongerLinksToTheRabbits()
    {
        FinishLevel(false);
        Run("click lose/StrongerBtn", "frames 5", "click stronger/levelBtn");
        Assert.True(RunUntil(() => InHomeland() && LuaCavManager.CurrType == UIRootType.RabbitNew, 900), "the rabbits did not open");
        Assert.Contains("Cav_RabbitNew/scroll/gridTrans/child1000/title: 小白兔", Show());
    }
}
