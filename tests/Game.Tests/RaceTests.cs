using UnityEngine;
using Xunit;

// The race (GameDemo) as a user plays it: a level entered from its detail, run, finished (GameSession).
public class RaceTests : GameSession
{
    RaceInfo race;

    // The level detail's sender (Message_Level.SendLevelEnterMessage), then the race scene's load.
    void EnterLevel(int levelId)
    {
        EnterHomeland();
        Message_Level.SendLevelEnterMessage(levelId, RaceType.PVE);
        Assert.True(RunUntil(() => RaceScene.getInstance() != null && RaceScene.getInstance().isInitDone, 900), "the race scene did not load");
        race = RaceScene.getInstance().raceInfo;
    }

    [Fact]
    public void LevelRaceRunsFromStartToFinish()
    {
        EnterLevel(1001);
        // The racers walk to the start line and pose, the countdown runs, then the player presses start.
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the race did not start: " + race.raceState);
        string screen = Show();
        Assert.Contains("Canvas/raceTarget/target1/lbTargetInfo: 限时到达终点", screen);
        Assert.Contains("player_1/PlayerModel", screen);
        Assert.Contains("player_2/PlayerModel", screen);
        Run("click btnStart");
        Assert.True(RunUntil(() => race.isGotRaceResult, 1200), "the race gave no result");
        Assert.True(race.isWin);
        // The AI opponent replays its recorded start and runs the track to the finish line too.
        Assert.True(RaceScene.getInstance().GetPlayerControllerByTrackId(2).racePlayerInfo.isFinish);
        GameServer.Player p = ServerPlayer();
        Assert.Equal(1, p.RaceStarts);
        Assert.Equal(1, p.RaceRuns);
        Assert.Equal(1, p.Levels[1001].Star);
        Assert.True(p.Levels[1002].Unlocked);
    }

    // The race scene opened on its own with its debug flag (the player's --debug-race): no login, no server; the same
    // track, one rabbit from RaceSceneDebug, the result screen at the end.
    [Fact]
    public void DebugRaceRunsWithoutLogin()
    {
        Engine.Reset();
        GameManager.SetCurrState(GameStateType.Game_Login);
        host = new Player.PlayerHost(output);
        host.Launch(null, null, false, true);
        Assert.True(RunUntil(() => RaceScene.getInstance() != null && RaceScene.getInstance().isInitDone, 300), "the debug race did not load");
        race = RaceScene.getInstance().raceInfo;
        Assert.Equal("track_1", race.waypointName);
        Assert.True(RunUntil(() => Show().Contains("RaceScene/resultUITrans/Cav_RaceResultBuffer"), 900), "no result screen");
        Assert.True(RaceScene.getInstance().GetYourPlayerController().racePlayerInfo.isCompleteLoop);
        Assert.Equal(0, ServerPlayer().RaceStarts);
    }
}
