using UnityEngine;
using Xunit;

// The track's obstacles (level 1003 on track_1, ObstacleXml/track_1.xml: a speed bottle at 15 m, a bomb at 72 m, a wall beside
// the lane at 40 m, a board at 25-29 m), placed
// from the data through the obstacle pool, each acting as its model says when a rabbit runs into it or jumps over it.
public class ObstacleTests : GameSession
{
    RaceInfo race;

    // The level entry (Message_Level.SendLevelEnterMessage) of level 1003, opened for the seeded racer, then the start.
    void StartLevel()
    {
        race = EnterLevelRace(1003);
    }

    // The group comes from the obstacle pool; each obstacle stands where the data puts it; only those of the first key
    // waypoints show at the start, the later ones as the rabbit nears them.
    [Fact]
    public void ObstaclesArePlacedAlongTheTrackFromTheData()
    {
        StartLevel();
        string screen = Show();
        Assert.Contains("BP_OBS_POOLPool/obs_track_1/Obs_Buff_Speed_15_1_1", screen);
        // The bomb lies beyond the first key waypoints, so it is not out of the pool yet.
        Assert.DoesNotContain("Obs_Bomb", screen);
        GameObject bomb = ObstacleManager.getInstance().GetObsGoByGenerateId("5_1_2");
        // Obstacles stand 0.01 above the road.
        Assert.Equal(new Vector3(0, 0.01f, 72), bomb.transform.position);
        Run("click btnStart");
        Assert.True(RunUntil(() => bomb.activeSelf, 300), "the bomb never showed");
        // The bomb must show while the rabbit is still more than 5 m short of it at 72 m.
        Assert.True(You.transform.position.z < 67, "the bomb showed only at " + You.transform.position.z);
        Assert.Contains("BP_OBS_POOLPool/obs_track_1/Obs_Bomb_5_1_2", Show());
    }

    // Running through the speed bottle: the rabbit eats it (its buff, the count the race targets read) and it is gone.
    [Fact]
    public void PickupGivesItsBuff()
    {
        StartLevel();
        Run("click btnStart");
        Assert.True(RunUntil(() => Reached(16), 300), "the rabbit did not get there");
        Run("frames 10");
        // Key 15 is the speed bottle's type, the first number of "15_1_1".
        Assert.Equal(1, You.racePlayerInfo.eatObstacleTypeKeyDict[15]);
        Assert.DoesNotContain("Obs_Buff_Speed_15_1_1", Show());
        Assert.Contains("BP_POOLPool/Effect_prop_hp_bottle(Clone)", Show());
    }

    // Running into the bomb: its damage (buff 1) takes all the hit points, the obstacle counts as failed and the level is
    // lost (LoseType.Hp): no star.
    [Fact]
    public void BombHitLosesTheLevel()
    {
        StartLevel();
        Run("click btnStart");
        // Level 1003 offers a respawn for diamonds (the HUD's offer): giving it up ends the race.
        Assert.True(RunUntil(() => Show().Contains("Canvas/pveRespawn/lbLoseType"), 600), "no respawn offer");
        Assert.Equal(1, You.racePlayerInfo.failObsCount);
        Assert.True(You.racePlayerInfo.curHp.GetValue() <= 0);
        Run("click btnGiveup");
        Assert.True(RunUntil(() => race.isGotRaceResult, 300), "the race gave no result");
        Assert.False(race.isWin);
        Assert.Equal(0, ServerPlayer("racer").Levels[1003].Star);
    }

    // A jump over the bomb passes its perfect trigger above it: a perfect pass (the HUD's perfect), no damage, and the
    // race runs on to the finish.
    [Fact]
    public void JumpOverTheBombIsPerfect()
    {
        StartLevel();
        Run("click btnStart");
        // The rabbit jumps from 67 m, 5 m before the bomb at 72 m.
        Assert.True(RunUntil(() => Reached(67), 600), "the rabbit did not get there");
        int perfect = You.racePlayerInfo.perfectCount.GetValue();
        // 25 frames cover the jump and its landing past the bomb.
        Run("press btnJump", "release btnJump", "frames 25");
        Assert.True(You.racePlayerInfo.CheckObstaclePassed("5_1_2"), "the bomb was not passed");
        Assert.Equal(0, You.racePlayerInfo.failObsCount);
        Assert.Equal(100, You.racePlayerInfo.curHp.GetValue());
        Assert.Equal(perfect + 1, You.racePlayerInfo.perfectCount.GetValue());
        Assert.True(RunUntil(() => race.isGotRaceResult, 600), "the race gave no result");
        Assert.True(race.isWin);
    }

    // Running into the wall (moved into the lane): its solid box stops the rabbit (OnControllerColliderHit from the
    // motor's CharacterController.Move), the rabbit stays at it, fails it, and every 3 s of staying costs buff 10002.
    [Fact]
    public void WallStopsTheRabbitAndHurtsWhileItStays()
    {
        StartLevel();
        GameObject wall = ObstacleManager.getInstance().GetObsGoByGenerateId("1_1_3");
        // The wall moves from beside the lane to x = 0, into the rabbit's path.
        wall.transform.position = new Vector3(0, 0.01f, 40);
        Run("click btnStart");
        Assert.True(RunUntil(() => You.playerState == PlayerState.ObstacleStay, 600), "the rabbit never met the wall");
        // The rabbit stops before the wall's face at 40 m and does not pass through.
        Assert.InRange(You.transform.position.z, 39f, 39.8f);
        Assert.Equal(1, You.racePlayerInfo.failObsCount);
        Assert.True(RunUntil(() => You.racePlayerInfo.curHp.GetValue() < 100, 300), "staying at the wall did not hurt");
        // One stay tick of buff 10002: 100 − 20 = 80.
        Assert.Equal(80, You.racePlayerInfo.curHp.GetValue());
        // The hit does not push the rabbit through the wall.
        Assert.True(You.transform.position.z < 39.8f);
    }

    // The low board in the lane: the motor takes it for ground, so the rabbit runs up onto it and drops off its end.
    [Fact]
    public void RabbitRunsOverTheBoard()
    {
        StartLevel();
        Run("click btnStart");
        Assert.True(RunUntil(() => Reached(26), 300), "the rabbit did not get there");
        // At 26 m the rabbit stands on the board's top, 0.21 high, checked to 2 decimals.
        Assert.Equal(0.21f, You.transform.position.y, 2);
        Assert.True(RunUntil(() => Reached(32), 300), "the rabbit did not get past the board");
        // Past the board's end it is back on the road.
        Assert.Equal(0f, You.transform.position.y, 2);
        Assert.Equal(0, You.racePlayerInfo.failObsCount);
    }
}
