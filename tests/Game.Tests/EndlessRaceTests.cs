using UnityEngine;
using Xunit;

// The endless race as a user plays it (GameSession): Go on the endless screen, the race scene loads and runs.
public class EndlessRaceTests : GameSession
{
    RaceInfo race;

    void GoEndless()
    {
        Message_AddPoint.waitRcv = Message_Rank.waitRcv = false;
        EnterHomeland();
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
        Assert.True(RaceScene.getInstance().GetYourPlayerController().transform.position.z > 5f, "the rabbit did not run");
        Assert.Equal(1, ServerPlayer().RaceStarts);
    }
}
