using UnityEngine;
using Xunit;

// Level 1010 on track_1 (ObstacleXml/track_1_2.xml, the city set Scene_City_Gap_go with a gap in the road at 66-70 m):
// three cakes at 12-15 m counted for the level's first target (212_3: eat 3 cakes), an invisible wall at 42-48 m, steam
// at 55 m, a trampoline at 63 m, and under the gap the respawn trigger.
public class ObstaclePickupTests : GameSession
{
    /// <summary>
    /// Hud is the race's target panel; Res is the target rows on the result page's second screen.
    /// </summary>
    const string Hud = "Canvas/raceTarget/", Res = "RaceScene/resultUITrans/Cav_RaceResultBuffer/winSecond/ScoreTargetParent/TargetItem(Clone)/";
    RaceInfo race;

    // The level entry of level 1010, opened for the seeded racer, then the start (as ObstacleTests.StartLevel).
    void StartLevel()
    {
        race = EnterLevelRace(1010);
    }

    // Each cake eaten posts race_target_212: the HUD's target panel counts it, ticks the target at 3 and shows the next
    // one; the result (LevelResult 3002, from the eaten counts the client reports) meets it: its tick and star; the cakes
    // score 100 each (buff 6), the score target too: 3 stars.
    [Fact]
    public void CakesCountTowardsTheLevelsCakeTarget()
    {
        StartLevel();
        // Before the start the cake target reads 0 of 3, with its label on the line just before.
        Assert.Contains(Hud + "target1/lbTargetInfo: 蛋糕目标\n" + Hud + "target1/lbTargetValue: 0 / 3", Show());
        Run("click btnStart");
        // Key 12 is the cake's obstacle type, the first number of its generate id, as in "12_1_3".
        Assert.True(RunUntil(() => You.racePlayerInfo.eatObstacleTypeKeyDict.ContainsKey(12), 300), "no cake eaten");
        Assert.Contains(Hud + "target1/lbTargetValue: 1 / 3", Show());
        // The second target shows only after the cake target is met.
        Assert.True(RunUntil(() => Show().Contains(Hud + "target2/lbTargetInfo: 限时到达终点"), 300), "the cake target was not met");
        Assert.Equal(3, You.racePlayerInfo.eatObstacleTypeKeyDict[12]);
        Assert.Contains(Hud + "star1", Show());
        Assert.True(RunUntil(() => race.isGotRaceResult, 900), "the race gave no result");
        // The first win screen takes two clicks, then 150 frames let the second screen fill its
        // target rows.
        Run("frames 60", "click winFirst/FirstBlackBg", "frames 5", "click winFirst/FirstBlackBg", "frames 150");
        string screen = Show();
        Assert.Contains(Res + "lbTargetInfo: 蛋糕目标\n" + Res + "lbTargetValue: <color=#FDA720>3</color> / 3\n" + Res + "imgTick", screen);
        // The third row is the score target: 3 cakes × 100 = 300 of 300.
        Assert.Contains(Res + "lbTargetValue#3: <color=#FDA720>300</color> / 300分", screen);
        Assert.Equal(3, ServerPlayer("racer").Levels[1010].Star);
    }

    // A cake that the rabbit misses (moved out of its lane): 2 of 3, the target stays unmet and the result has one star.
    [Fact]
    public void AMissedCakeLeavesTheTargetUnmet()
    {
        StartLevel();
        // x = 5 moves one of the three cakes out of the rabbit's lane, leaving 2 to eat.
        ObstacleManager.getInstance().GetObsGoByGenerateId("12_1_3").transform.position = new Vector3(5, 0.01f, 15);
        Run("click btnStart");
        Assert.True(RunUntil(() => race.isGotRaceResult, 900), "the race gave no result");
        Assert.Equal(2, You.racePlayerInfo.eatObstacleTypeKeyDict[12]);
        Assert.Equal(1, ServerPlayer("racer").Levels[1010].Star);
    }

    // The invisible wall's region (TriggerRegionModel, buff 10063, lasting while inside): the rabbit runs slowly
    // (BuffSlowRun at the start speed) and the buff ends as it leaves.
    [Fact]
    public void InvisibleWallSlowsTheRabbitWhileInside()
    {
        StartLevel();
        Run("click btnStart");
        Assert.True(RunUntil(() => Reached(44), 600), "the rabbit did not get there");
        Assert.Equal(PlayerState.BuffSlowRun, You.playerState);
        // 5 is the start speed the slow run keeps.
        Assert.Equal(5f, You.GetMotorSpeed());
        Assert.True(RunUntil(() => Reached(49), 300), "the rabbit did not get out");
        // The duration buff ends a couple of frames after the rabbit leaves the region.
        Run("frames 2");
        Assert.False(You.GetComponent<PlayerBuffController>().CheckInDurationBuff(BuffRuleType.Speed));
    }

    // Running into the steam (SteamModel): buff 10002 takes 20 hit points, the obstacle counts as failed, the rabbit is
    // briefly protected (god buff) and the steam's effect plays on it; the steam is used up.
    [Fact]
    public void SteamHurtsTheRabbit()
    {
        StartLevel();
        Run("click btnStart");
        Assert.True(RunUntil(() => You.racePlayerInfo.failObsCount == 1, 600), "the steam never hit");
        // The steam takes 20 from 100, leaving 80.
        Assert.Equal(80, You.racePlayerInfo.curHp.GetValue());
        Assert.True(You.IsHitProtect());
        Assert.Contains("player_1/Effect_char_steam(Clone)", Show());
        Assert.False(ObstacleManager.getInstance().GetObsGoByGenerateId("27_1_5").activeSelf);
    }

    // The trampoline (TrampolineModel, buff 10061 a forced jump of 6 m) throws the rabbit over the gap in the road; it
    // lands beyond it and wins.
    [Fact]
    public void TrampolineThrowsTheRabbitOverTheGap()
    {
        StartLevel();
        Run("click btnStart");
        Assert.True(RunUntil(() => Reached(66), 900), "the rabbit did not get there");
        // At 66 m the road has its gap, so a height above 2 means the rabbit is in the air.
        Assert.True(You.transform.position.y > 2, "not thrown up: " + You.transform.position);
        Assert.True(RunUntil(() => You.IsGrounded(), 100), "it did not land");
        // The gap ends at 70 m, so landing beyond it means the throw cleared it.
        Assert.True(You.transform.position.z > 70, "landed at " + You.transform.position);
        Assert.True(RunUntil(() => race.isGotRaceResult, 300), "the race gave no result");
        Assert.True(race.isWin);
    }

    // Without the trampoline (moved aside) the rabbit falls into the gap: the respawn trigger under it (RespawnTrigger,
    // PlayerController.Respawn4Platform) costs the fall damage (50) and puts it back on its key waypoint (WP_6, 60 m),
    // from where it runs on. Falling again kills it: a level race has no free respawn (only the paid one, which level
    // 1010 does not offer), the race is lost.
    [Fact]
    public void FallIntoTheGapRespawnsAtTheKeyWaypoint()
    {
        StartLevel();
        // x = 5 moves the trampoline out of the lane, so nothing throws the rabbit.
        ObstacleManager.getInstance().GetObsGoByGenerateId("26_1_6").transform.position = new Vector3(5, 0.01f, 63);
        Run("click btnStart");
        Assert.True(RunUntil(() => You.transform.position.y < -1, 900), "the rabbit did not fall");
        // The steam at 55 m still hits first: 100 − 20 − 50 = 30.
        Assert.True(RunUntil(() => You.racePlayerInfo.curHp.GetValue() == 30, 30), "no fall damage");
        Assert.True(RunUntil(() => You.transform.position.z < 61, 30), "not put back");
        // The rabbit is put exactly on WP_6.
        Assert.Equal(new Vector3(0, 1, 60), You.transform.position);
        Assert.True(RunUntil(() => Reached(63), 300), "it did not run on");
        Assert.True(RunUntil(() => race.isGotRaceResult, 600), "the race gave no result");
        Assert.False(race.isWin);
        // A second fall costs 50 more than the 30 left, so the race is lost.
        Assert.True(You.racePlayerInfo.curHp.GetValue() <= 0);
    }
}
