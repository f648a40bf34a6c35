using UnityEngine;
using Xunit;

// The endless race as a user plays it (GameSession): Go on the endless screen, the race loads and runs; out of time,
// respawn (3004) or give up; the result (3002), its reward boxes and pages, and back home through the cake contest.
public class EndlessRaceTests : GameSession
{
    RaceInfo race;

    void GoEndless()
    {
        Message_AddPoint.waitRcv = Message_Rank.waitRcv = false;
        EnterHomeland();
        // The cake is clicked in the 3D home, which takes no clicks while input is off.
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 600), "input stays off");
        Run("click btn_home_cake");
        Assert.True(RunUntil(() => Show().Contains("Cav_Endless/GoBtn"), 90), "no endless screen");
        Run("frames 30", "click HomelandWin/hang/Cav_Endless/GoBtn");
        Assert.True(RunUntil(() => RaceScene.getInstance() != null && RaceScene.getInstance().isInitDone, 900), "the endless race did not load");
        race = RaceScene.getInstance().raceInfo;
    }

    [Fact]
    public void EndlessRaceLoadsAndRuns()
    {
        GoEndless();
        Assert.Equal(RaceType.Endless, race.raceType);
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the race did not start: " + race.raceState);
        Run("click btnStart", "frames 120");
        // 120 frames after start, moving more than 5 along z shows the rabbit ran.
        Assert.True(RaceScene.getInstance().GetYourPlayerController().transform.position.z > 5f, "the rabbit did not run");
        Assert.Equal(1, ServerPlayer().RaceStarts);
    }

    // Past the free respawn's 50 m, the clock runs out: the respawn page.
    RacePlayerInfo RunOutOfTime()
    {
        GoEndless();
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the race did not start");
        Run("click btnStart");
        RacePlayerInfo you = RaceScene.getInstance().GetYourPlayerController().racePlayerInfo;
        // More than 60 m puts the run past the free respawn's 50 m, so the respawn page asks for
        // diamonds.
        Assert.True(RunUntil(() => you.distance.GetValue() > 60, 900), "the rabbit did not run 60 m");
        // Cutting the clock to half a second ends the run now instead of waiting for it to run
        // out.
        race.endlessTime = 0.5f;
        Assert.True(RunUntil(() => Show().Contains("resultEndless/detail1/btnGiveup"), 300), "no respawn page");
        return you;
    }

    // Out of time past the free respawn's 50 m: the respawn page (10 diamonds) or give up; given up, the result
    // (3002) comes from the run: its score and gold, the best score kept by the server.
    [Fact]
    public void GivingUpEndsTheRunWithItsResult()
    {
        RacePlayerInfo you = RunOutOfTime();
        // The first paid respawn costs 10 diamonds.
        Assert.Contains("resultEndless/detail1/lbDiamond: 10", Show());
        Run("click resultEndless/detail1/btnGiveup");
        Assert.True(RunUntil(() => race.isGotRaceResult, 300), "no result");
        GameServer.Player p = ServerPlayer();
        Assert.Equal(0, p.RaceId);
        Assert.Equal(1200, p.EndlessScore);              // the seeded best stays: no score this run
        Assert.Equal(1, you.scoreRecordType);            // the week's first run: its best
        Assert.Equal(100, p.Assets[1002]);               // no respawn bought
    }

    // The result pages: the first (records), then the endless page (score, distance, best), back through the cake
    // contest's info (3032) to the homeland.
    [Fact]
    public void EndlessResultPageLeadsBackToTheHomeland()
    {
        RunOutOfTime();
        Run("click resultEndless/detail1/btnGiveup");
        Assert.True(RunUntil(() => race.isGotRaceResult, 300), "no result");
        const string Page = "Cav_RaceResultBuffer/endless/";
        Assert.True(RunUntil(() => Show().Contains("Cav_RaceResultBuffer/winFirst/FirstBlackBg"), 300), "no result screen");
        // Two clicks 5 frames apart pass the first result page.
        Run("click winFirst/FirstBlackBg", "frames 5", "click winFirst/FirstBlackBg", "frames 60");
        Assert.True(RunUntil(() => Show().Contains(Page + "BackBtn"), 300), "no endless page");
        string screen = Show();
        Assert.Contains(Page + "HistoryBesText: 历史最佳：1200米", screen);
        Assert.Contains(Page + "ScoreText: 0", screen);
        // Only that the distance line is there; its value depends on how far the run went.
        Assert.Contains(Page + "DisValueText: ", screen);
        Run("click " + Page + "BackBtn");
        Assert.True(RunUntil(InHomeland, 900), "not back in the homeland");
        Assert.True(RunUntil(() => Show().Contains("HomelandWin/hang/Cav_Cake/tabs"), 300), "no cake contest");
    }

    // A second run that does not beat the first (the week's best is the first's): its result too goes through the
    // records page to the endless page and home.
    [Fact]
    public void ASecondRunBelowTheBestReachesTheEndlessPageAndHome()
    {
        RunOutOfTime();
        Run("click resultEndless/detail1/btnGiveup");
        Assert.True(RunUntil(() => race.isGotRaceResult, 300), "no first result");
        RunOutOfTime();
        Run("click resultEndless/detail1/btnGiveup");
        Assert.True(RunUntil(() => Show().Contains("Cav_RaceResultBuffer/winFirst/FirstBlackBg"), 300), "no result screen");
        Run("click winFirst/FirstBlackBg", "frames 5", "click winFirst/FirstBlackBg", "frames 60");
        Assert.True(RunUntil(() => Show().Contains("Cav_RaceResultBuffer/endless/BackBtn"), 300), "no endless page");
        Run("click Cav_RaceResultBuffer/endless/BackBtn");
        Assert.True(RunUntil(InHomeland, 900), "not back in the homeland");
    }

    // Respawn on the respawn page: past the free 50 m it costs its 10 diamonds (3004), the clock gets 20 s more and the
    // run goes on; the next respawn costs 20.
    [Fact]
    public void RespawnBuysMoreTimeAndTheRunGoesOn()
    {
        RunOutOfTime();
        Run("click resultEndless/detail1/btnRespawn");
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the run did not go on: " + race.raceState);
        // The clock was 0.5 s; more than 10 s shows the 20 s were added.
        Assert.True(race.endlessTime > 10, "no time added");
        Assert.Equal(20, race.respawnDiamond);
        // 100 seeded less the 10 for this respawn.
        Assert.Equal(90, ServerPlayer().Assets[1002]);
        Assert.False(race.isGotRaceResult);
    }

    // Too few diamonds for the respawn: the code's own message; nothing is sent, the page stays.
    [Fact]
    public void TooFewDiamondsToRespawnShowsTheCodesOwnMessage()
    {
        // Set before the run so the respawn page meets 5 diamonds, below the 10 it asks.
        ServerPlayer().Assets[1002] = 5;
        RunOutOfTime();
        Run("click resultEndless/detail1/btnRespawn", "frames 30");
        Assert.Contains("Cav_TipMessage/mainTxt: 钻石不足", Show());
        Assert.Equal(5, ServerPlayer().Assets[1002]);
        Assert.Contains("resultEndless/detail1/btnGiveup", Show());
    }

    // Past the first checkpoint (100 m, more time): a reward box; the box page opens it, the gain page shows its gold,
    // then the result pages.
    [Fact]
    public void ACheckpointGivesARewardBox()
    {
        GoEndless();
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the race did not start");
        Run("click btnStart");
        RacePlayerInfo you = RaceScene.getInstance().GetYourPlayerController().racePlayerInfo;
        // Past 110 m the rabbit has passed the checkpoint at 100 m.
        Assert.True(RunUntil(() => you.distance.GetValue() > 110, 900), "the rabbit did not run 110 m");
        // Above 30 s only if the checkpoint added time.
        Assert.True(race.endlessTime > 30, "no time added at the checkpoint: " + race.endlessTime);
        race.endlessTime = 0.5f;
        Assert.True(RunUntil(() => Show().Contains("resultEndless/detail1/btnGiveup"), 300), "no respawn page");
        Run("click resultEndless/detail1/btnGiveup");
        Assert.True(RunUntil(() => Show().Contains("resultEndless/detail5/btnGain"), 600), "no gain page");
        Assert.Contains("resultEndless/detail5/container/rwd(Clone)/_rewardTxt: x100", Show());
        // 5000 seeded plus the box's 100.
        Assert.Equal(5100, ServerPlayer().Assets[1001]);
        Run("click resultEndless/detail5/btnGain");
        Assert.True(RunUntil(() => Show().Contains("Cav_RaceResultBuffer/winFirst/FirstBlackBg"), 300), "no result screen");
    }
}
