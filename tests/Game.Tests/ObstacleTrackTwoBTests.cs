using System.Reflection;
using DG.Tweening;
using UnityEngine;
using Xunit;

// Level 1012 (track_2 on the city set, ObstacleXml/track_2_2.xml): a fire circle at 50 m, an electric field at 80 m, a
// car crossing the lane at 105 m, a high wall at 125 m, placed from the data through the obstacle pool; the set's bird
// (140 m) and lotus leaf (145 m) stand in Scene_City_go. Each acts as its model says when the rabbit meets it.
public class ObstacleTrackTwoBTests : GameSession
{
    RaceInfo race;

    // The level entry of level 1012 for the seeded iceracer (chapter 2 open), then the start.
    void StartLevel()
    {
        race = EnterLevelRace(1012, "iceracer");
    }

    /// <summary>
    /// This gets an obstacle by its generate id. Along this track they are 14_1_1 fire, 20_1_2
    /// field, 23_1_3 car and 3_1_4 high wall.
    /// </summary>
    static GameObject Obs(string genId) => ObstacleManager.getInstance().GetObsGoByGenerateId(genId);

    // Moves the obstacles that stand before the one under test out of the lane.
    static void Aside(params string[] genIds)
    {
        foreach (string id in genIds)
        {
            // A running tween sets the position every frame and would undo the move, so it is
            // killed first.
            Obs(id).transform.DOKill();
            // 20 to the side takes the obstacle out of the rabbit's lane.
            Obs(id).transform.position += new Vector3(20, 0, 0);
        }
    }

    // Running into the fire at the circle's foot: buff 10002 takes 20 hit points, buff 12001 knocks the rabbit down
    // (Hit02, half speed), the obstacle is failed and the fire effect burns on the rabbit.
    [Fact]
    public void FireCircleBurnsTheRabbit()
    {
        StartLevel();
        Assert.Equal(new Vector3(0, 0.01f, 50), Obs("14_1_1").transform.position);
        Run("click btnStart");
        Assert.True(RunUntil(() => You.racePlayerInfo.failObsCount > 0, 600), "the fire circle never burnt");
        // The burn comes at the circle, between 49 and 51 m.
        Assert.InRange(You.transform.position.z, 49f, 51f);
        Assert.Equal(80, You.racePlayerInfo.curHp.GetValue());
        Assert.Equal(PlayerState.Hit02, You.playerState);
        // After the knock-down, the speed is checked to one decimal.
        Assert.Equal(5f, You.racePlayerInfo.curSpeed, 1);
        Assert.Contains(You.name + "/effectFireParent/Effect_obj_firecircle_hit(Clone)", Show());
    }

    // A jump through the ring passes its perfect trigger: no burn, a perfect, and the race's fire-circle count.
    [Fact]
    public void JumpThroughTheFireCircleCountsIt()
    {
        StartLevel();
        Run("click btnStart");
        // The rabbit jumps 4 m before the circle at 50 m.
        Assert.True(RunUntil(() => Reached(46), 600), "the rabbit did not get there");
        Run("press btnJump", "release btnJump", "frames 25");
        Assert.Equal(0, You.racePlayerInfo.failObsCount);
        Assert.Equal(100, You.racePlayerInfo.curHp.GetValue());
        Assert.Equal(1, You.racePlayerInfo.fireCircle.GetValue());
    }

    // The electric field shocks as the fire does and sparks on the rabbit; a shield (buff 12002) takes the shock.
    [Fact]
    public void ElectricFieldShocksUnlessShielded()
    {
        StartLevel();
        // The fire circle stands before the field, so it is moved away to leave only the shock.
        Aside("14_1_1");
        Run("click btnStart");
        Assert.True(RunUntil(() => You.racePlayerInfo.failObsCount > 0, 900), "the field never shocked");
        Assert.InRange(You.transform.position.z, 79f, 81f);
        Assert.Equal(80, You.racePlayerInfo.curHp.GetValue());
        Assert.Equal(PlayerState.Hit02, You.playerState);
        Assert.Contains(You.name + "/Effect_char_spark(Clone)", Show());

        // A fresh level gives the shielded run its own race, with full hit points and no fails.
        StartLevel();
        Aside("14_1_1");
        Run("click btnStart");
        Assert.True(RunUntil(() => Reached(76), 900), "the rabbit did not get there");
        // The shield is given at 76 m, before the field at 80 m.
        You.GetComponent<PlayerBuffController>().ConstructBuffTaskNode(12002, null);
        Assert.True(RunUntil(() => Reached(83), 300), "the rabbit did not get past the field");
        Assert.Equal(0, You.racePlayerInfo.failObsCount);
        Assert.Equal(100, You.racePlayerInfo.curHp.GetValue());
        // The shield took one shock.
        Assert.Equal(1, You.racePlayerInfo.shieldCount);
    }

    // The car drives across the lane again and again; the rabbit it meets (here it is parked in the lane) loses 20 hit
    // points and flies at the camera (speed 0), then drops back where it was hit, protected.
    [Fact]
    public void CarSendsTheRabbitFlyingAtTheCamera()
    {
        StartLevel();
        GameObject car = Obs("23_1_3");
        float x = car.transform.position.x;
        Run("frames 10");
        // Ten frames are enough to see the car moving toward smaller x.
        Assert.True(car.transform.position.x < x, "the car does not drive");
        // The fire circle and the field stand before the car, so both are moved away.
        Aside("14_1_1", "20_1_2");
        // The car's tween is killed before it is parked, or it would drive on out of the lane.
        car.transform.DOKill();
        car.transform.position = new Vector3(0, 0.01f, 105);
        Run("click btnStart");
        Assert.True(RunUntil(() => You.racePlayerInfo.failObsCount > 0, 900), "the car never hit");
        Assert.Equal(80, You.racePlayerInfo.curHp.GetValue());
        // The rabbit has no speed while it flies.
        Assert.Equal(0f, You.racePlayerInfo.curSpeed);
        Run("frames 25");
        // "At the camera" means within 3 units of it.
        Assert.True(Vector3.Distance(You.transform.position, Camera.main.transform.position) < 3, "the rabbit did not fly at the camera ");
        Assert.True(RunUntil(() => You.IsRunningState() && You.IsGrounded(), 150), "the rabbit did not come back");
        // It drops back within 1.5 m before the car at 105 m.
        Assert.InRange(You.transform.position.z, 103.5f, 105f);
        Assert.True(You.IsHitProtect());
    }

    // The rabbit's head meets the high wall's climb trigger: it hangs, climbs to the wall's top, steps over it and
    // drops behind it, the wall counted as failed (its ClimbTrigger.isFailPass).
    [Fact]
    public void RabbitClimbsOverTheHighWall()
    {
        StartLevel();
        // Everything before the high wall is moved away, so the wall is the first thing the rabbit
        // meets.
        Aside("14_1_1", "20_1_2", "23_1_3");
        Run("click btnStart");
        Assert.True(RunUntil(() => You.playerState == PlayerState.Climbing, 900), "the rabbit never climbed");
        Assert.Equal(1, You.racePlayerInfo.failObsCount);
        Assert.True(RunUntil(() => You.transform.position.y > 1.4f, 60), "the rabbit did not climb up");
        Assert.True(RunUntil(() => You.IsRunningState() && You.IsGrounded(), 120), "the rabbit did not get down");
        // The wall stands at 125 m; beyond 125.55 the rabbit is down behind it.
        Assert.True(You.transform.position.z > 125.55f, "the rabbit is not past the wall");
        Assert.Equal(100, You.racePlayerInfo.curHp.GetValue());
    }

    // A jump from 4.5 m before the high wall clears it: its perfect trigger above counts a perfect, no climb, no fail.
    [Fact]
    public void JumpOverTheHighWallIsPerfect()
    {
        StartLevel();
        Aside("14_1_1", "20_1_2", "23_1_3");
        Run("click btnStart");
        // 120.5 is 4.5 m before the wall at 125 m.
        Assert.True(RunUntil(() => Reached(120.5f), 900), "the rabbit did not get there");
        int perfect = You.racePlayerInfo.perfectCount.GetValue();
        // The higher jump gets 40 frames to clear the wall and land.
        Run("press btnJump", "release btnJump", "frames 40");
        Assert.True(Reached(128), "the rabbit did not get past the wall");
        Assert.Equal(0, You.racePlayerInfo.failObsCount);
        Assert.Equal(perfect + 1, You.racePlayerInfo.perfectCount.GetValue());
    }

    // The set's bird: the player running past scares it up (it flies off ahead and up), a second later it is back.
    [Fact]
    public void BirdFliesUpAsThePlayerRunsPast()
    {
        StartLevel();
        // The high wall is moved away as well, so the rabbit reaches the bird without climbing.
        Aside("14_1_1", "20_1_2", "23_1_3", "3_1_4");
        Transform bird = GameObject.Find("Scene_City_go(Clone)/bird").transform;
        Run("click btnStart");
        Assert.True(RunUntil(() => bird.position.y > 0, 900), "the bird never flew");
        // The bird takes off as the rabbit passes its spot at 140 m.
        Assert.InRange(You.transform.position.z, 138f, 141f);
        Run("frames 20");
        Assert.True(bird.position.y > 3 && bird.position.z > 143, "the bird did not fly off");
        Run("frames 20");
        // A second later it is back exactly at its place.
        Assert.Equal(new Vector3(1.5f, 0, 140), bird.position);
    }

    // The set's lotus leaf: a racer leaving its trigger sinks it (the leaf's Animation plays its clip).
    [Fact]
    public void LotusLeafSinksBehindTheRabbit()
    {
        StartLevel();
        Aside("14_1_1", "20_1_2", "23_1_3", "3_1_4");
        var leaf = GameObject.Find("Scene_City_go(Clone)/lotusLeaf").GetComponent<Animation>();
        // The engine's Animation keeps its playing clip in a non-public field, which is read here
        // by reflection.
        FieldInfo playing = typeof(Animation).GetField("playing", BindingFlags.NonPublic | BindingFlags.Instance);
        Run("click btnStart");
        Assert.True(RunUntil(() => Reached(145), 900), "the rabbit did not get there");
        // At 145 m the rabbit is still on the trigger, so nothing plays yet; the leaf sinks only
        // when the rabbit leaves.
        Assert.Null(playing.GetValue(leaf));
        Assert.True(RunUntil(() => playing.GetValue(leaf) != null, 30), "the leaf did not sink");
        Assert.Equal("LotusLeaf_Sink", playing.GetValue(leaf));
        // The sink starts once the rabbit is 1.2 to 2 m past the leaf.
        Assert.InRange(You.transform.position.z, 146.2f, 147f);
    }
}
