using UnityEngine;
using Xunit;

// The race (GameDemo) as a user plays it: a level entered from its detail, run, finished (GameSession).
public class RaceTests : GameSession
{
    /// <summary>
    /// Set by EnterLevel or EnterLevelRace and read by every check; it is the scene's raceInfo
    /// captured at load.
    /// </summary>
    RaceInfo race;

    // The level detail's sender (Message_Level.SendLevelEnterMessage), then the race scene's load.
    void EnterLevel(int levelId)
    {
        EnterHomeland("racer");           // a seeded player with no level passed yet
        Message_Level.SendLevelEnterMessage(levelId, RaceType.PVE);
        // The scene instance exists before it is set up, so both the instance and isInitDone are
        // checked before raceInfo is read.
        Assert.True(RunUntil(() => RaceScene.getInstance() != null && RaceScene.getInstance().isInitDone, 900), "the race scene did not load");
        race = RaceScene.getInstance().raceInfo;
    }

    [Fact]
    public void LevelRaceRunsFromStartToFinish()
    {
        EnterLevel(1001);
        // The racers walk to the start line and pose, the countdown runs (3, 2, 1, GO), then the player presses start.
        Assert.True(RunUntil(() => GameObject.Find("Canvas/countDown/cd3") != null, 900), "no countdown: " + race.raceState);
        // Racing is reached at GO, after the countdown; 120 frames is the budget for 3, 2, 1.
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 120), "the race did not start: " + race.raceState);
        Assert.Contains("Canvas/countDown/cdGo", Show());
        string screen = Show();
        Assert.Contains("Canvas/raceTarget/target1/lbTargetInfo: 限时到达终点", screen);
        Assert.Contains("player_1/PlayerModel", screen);
        Assert.Contains("player_2/PlayerModel", screen);
        // Start is pressed only once the state is Racing.
        Run("click btnStart");
        Assert.True(RunUntil(() => race.isGotRaceResult, 1200), "the race gave no result");
        Assert.True(race.isWin);
        Assert.True(RunUntil(() => Show().Contains("RaceScene/resultUITrans/Cav_RaceResultBuffer"), 300), "no result screen");
        // The AI opponent replays its recorded start and runs the track to the finish line too.
        RacePlayerInfo ai = RaceScene.getInstance().GetPlayerControllerByTrackId(2).racePlayerInfo;
        // The opponent's finish is waited for separately, since the player's result can come
        // first.
        Assert.True(RunUntil(() => ai.isFinish, 300), "the opponent did not finish");
        GameServer.Player p = ServerPlayer("racer");
        // One entry gives one start and one run on the server; the three stars and the unlocked
        // 1002 are what a won level records.
        Assert.Equal(1, p.RaceStarts);
        Assert.Equal(1, p.RaceRuns);
        Assert.Equal(3, p.Levels[1001].Star);
        Assert.True(p.Levels[1002].Unlocked);
    }

    // Level 1002 scores: its three cakes 100 each (buff 6), a jump over its mole a perfect watermelon (2 x 30); the
    // score meets the level's score target: three stars.
    [Fact]
    public void CakesAndAPerfectJumpScoreTheLevel()
    {
        race = EnterLevelRace(1002);
        Run("click btnStart");
        JumpAt(65);
        Assert.True(RunUntil(() => race.isGotRaceResult, 900), "the race gave no result");
        // 3 cakes x 100 + 2 watermelons x 30 = 360, which needs the jump above; without it the
        // score is 300.
        Assert.Equal(360, You.racePlayerInfo.curScore.GetValue());
        Assert.Equal(2, You.racePlayerInfo.watermelonCount.GetValue());
        Assert.Equal(3, ServerPlayer("racer").Levels[1002].Star);
    }

    // Out of time before the finish: the code's lose path (LoseType.RemainTime); with no respawn offered the result goes
    // at once, incomplete: no star, the level's next one stays shut, the stamina stays spent.
    [Fact]
    public void RunningOutOfTimeLosesTheLevel()
    {
        EnterLevel(1001);
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the race did not start");
        Run("click btnStart");
        // Set after the start click, so the timer runs out mid-race rather than before it starts.
        race.remainTime = 1f;
        Assert.True(RunUntil(() => race.isGotRaceResult, 300), "the race gave no result");
        Assert.False(race.isWin);
        Assert.False(You.racePlayerInfo.isCompleteLoop);
        GameServer.Player p = ServerPlayer("racer");
        Assert.Equal(0, p.Levels[1001].Star);
        // A lost level does not even create the next level's entry, so the key itself is absent.
        Assert.False(p.Levels.ContainsKey(1002));
        // The entry's stamina stays spent: 25 here, the same figure the replay test starts from
        // before its 5 more bring it to 20.
        Assert.Equal(25, server.World.Stamina(p, GameServer.World.NowMs(), out long _));
    }

    // Hit points run out: a fall into a pit (RespawnTrigger) costs the seed's fall damage (half the hit points) and puts
    // the rabbit back on its key waypoint; the second fall takes the code's lose path (LoseType.Hp), the result goes.
    [Fact]
    public void LosingAllHitPointsLosesTheLevel()
    {
        EnterLevel(1001);
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the race did not start");
        // The pit goes in before the start; two falls at half the hit points each bring them to
        // zero.
        Pit(25);
        Run("click btnStart");
        Assert.True(RunUntil(() => race.isGotRaceResult, 900), "the race gave no result");
        Assert.False(race.isWin);
        // Checked as at most zero, not equal to zero, since the last fall's damage can take the
        // hit points below zero.
        Assert.True(You.racePlayerInfo.curHp.GetValue() <= 0);
        Assert.Equal(0, ServerPlayer("racer").Levels[1001].Star);
    }

    // A score that does not match its encrypted copy (keys other than the server's): the server refuses the result, the
    // code's message says so and its button leads back to the homeland; the level gets nothing.
    [Fact]
    public void TamperedScoreIsRefused()
    {
        EnterLevel(1001);
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the race did not start");
        // Replaced before the start, so the result's encrypted score copy is built with keys the
        // server does not share.
        GameManager.encKey = "0123456789abcdef";
        Run("click btnStart");
        Assert.True(RunUntil(() => GameManager.DynamicWin.serverModule.Visible, 900), "no message");
        Assert.Contains("DynamicWin/serverModule/text: 比赛数据异常，成绩无效", Show());
        // Refused by the server, the race never gets a result, and the level records nothing.
        Assert.False(race.isGotRaceResult);
        Assert.Equal(0, ServerPlayer("racer").Levels[1001].Star);
        Run("click DynamicWin/serverModule/button");
        Assert.True(RunUntil(InHomeland, 600), "not back in the homeland");
    }

    // Input while racing: the start (the rabbit's skill 1 gives a speed buff), a jump, the curve QTE held and let go in
    // time (perfect: a dash), the nitro held while the bar has enough (the rabbit's start nitro) and not once it is used up.
    [Fact]
    public void RaceInputJumpCurveNitroAndSkill()
    {
        EnterLevel(1001);
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the race did not start");
        // Twenty frames let the start skill trigger and add its buff.
        Run("click btnStart", "frames 20");
        RacePlayerSkillInfo skill = You.racePlayerInfo.skillInfoList[0];
        // Exactly one buff task: the speed buff of skill 1.
        Assert.True(skill.isTriggered && skill.buffTaskList.Count == 1, "the start skill gave no buff");

        Assert.True(RunUntil(() => GameObject.Find("Canvas/btnJump") != null, 200), "no jump button");
        // Four frames after release let the rabbit rise above 0.3 on y.
        Run("press btnJump", "release btnJump", "frames 4");
        Assert.Equal(1, You.racePlayerInfo.jumpCount.GetValue());
        Assert.True(You.transform.position.y > 0.3f, "no jump");

        Assert.True(RunUntil(() => Show().Contains("Canvas/curveQTE/leftOptionBtn"), 300), "no curve QTE");
        // The hold length decides the QTE's grade; this hold gives a perfect.
        Run("press leftOptionBtn", "frames 14", "release leftOptionBtn");
        Assert.Equal(1, You.racePlayerInfo.curvePerfectCount.GetValue());

        Assert.True(RunUntil(() => UIRacePlayerController.Instance.nitroModule_Imp.IsCanNitro(), 200), "no nitro button");
        Run("press triggerBtn", "frames 5");
        Assert.True(You.IsNitroState(), "no nitro");
        // Sixty frames use up the bar; pressing again after release must not restart nitro, so the
        // count stays at 1.
        Run("frames 60", "release triggerBtn", "press triggerBtn", "frames 2");
        Assert.False(You.IsNitroState());
        Assert.Equal(1, You.racePlayerInfo.nitroCount.GetValue());
    }

    // The race scene opened on its own with its debug flag (the player's --debug-race): no login, no server; the same
    // track, one rabbit from RaceSceneDebug, the result screen at the end.
    [Fact]
    public void DebugRaceRunsWithoutLogin()
    {
        // A fresh engine and fresh process statics, as if the program had just started with its
        // debug flag.
        Engine.Reset();
        NewProcessStatics();
        GameManager.SetCurrState(GameStateType.Game_Login);
        host = new Player.PlayerHost(output);
        host.Launch(null, null, false, true);
        Assert.True(RunUntil(() => RaceScene.getInstance() != null && RaceScene.getInstance().isInitDone, 300), "the debug race did not load");
        race = RaceScene.getInstance().raceInfo;
        Assert.Equal("track_1", race.waypointName);
        Assert.True(RunUntil(() => Show().Contains("RaceScene/resultUITrans/Cav_RaceResultBuffer"), 900), "no result screen");
        Assert.True(RaceScene.getInstance().GetYourPlayerController().racePlayerInfo.isCompleteLoop);
        // The debug race never reaches the server: the seeded player has no race start.
        Assert.Equal(0, ServerPlayer("racer").RaceStarts);
    }
}
