using UnityEngine;
using Xunit;

// Level 1011's obstacles on track_2 (WaypointXml/track_2_1, ObstacleXml/track_2): a mole at 50 m and a boxing glove at
// 95 m placed from the data through the obstacle pool; passing WP_8 (120 m) sends a missile and then a barrel back from
// WP_10. The level's rival runs just behind the rabbit: an obstacle hits whoever meets it first, so each test jumps
// the ones before the obstacle it is about.
public class ObstacleTrackTwoTests : GameSession
{
    RaceInfo race;

    RacePlayerInfo Info => You.racePlayerInfo;

    void StartLevel()
    {
        race = EnterLevelRace(1011);
        Run("click btnStart");
    }

    // The mole waits under the ground and rises as the rabbit nears: it knocks the rabbit (Hit02, slowed), takes its
    // hit points (buff 10029), fails the obstacle and is gone.
    [Fact]
    public void MoleRisesAndKnocksTheRabbit()
    {
        StartLevel();
        // At 44 m, six short of the mole at 50 m, it should still be under the ground, which the
        // next checks rely on.
        Assert.True(RunUntil(() => Reached(44), 600), "the rabbit did not get there");
        Assert.Contains("BP_OBS_POOLPool/obs_track_2_1/Obs_Mole_24_1_1/mole", Show());
        Transform mole = GameObject.Find("Obs_Mole_24_1_1/mole").transform;
        Assert.True(mole.position.y < -0.9f, "the mole was up early");
        Assert.True(RunUntil(() => mole.position.y > 0, 30), "the mole did not rise");
        Assert.True(RunUntil(() => You.playerState == PlayerState.Hit02, 60), "the mole did not hit");
        // The rabbit starts at 100 hit points, the value a clean pass keeps in the next test; the
        // mole takes 10.
        Assert.Equal(90, Info.curHp.GetValue());
        Assert.Equal(1, Info.failObsCount);
        Assert.DoesNotContain("Obs_Mole_24_1_1/mole", Show());
    }

    // A jump over the risen mole passes its perfect trigger: a perfect pass and no hit.
    [Fact]
    public void JumpOverTheMoleIsPerfect()
    {
        StartLevel();
        int perfect = Info.perfectCount.GetValue();
        // The jump starts 5 m before the mole at 50 m, so the rabbit is in the air over its
        // perfect trigger.
        JumpAt(45);
        Run("frames 20");
        Assert.Equal(perfect + 1, Info.perfectCount.GetValue());
        Assert.Equal(0, Info.failObsCount);
        Assert.Equal(100, Info.curHp.GetValue());
    }

    // The glove punches the rabbit that runs into its fist toward the camera (FlyToCam, off the track); it drops back
    // where it was hit 1.5 s later, shielded for a while (buff 10023).
    [Fact]
    public void GlovePunchesTheRabbitTowardTheCamera()
    {
        StartLevel();
        // The mole is jumped so that the glove at 95 m is the first obstacle met; the first
        // failure below is then the glove's.
        JumpAt(45);
        Assert.True(RunUntil(() => Info.failObsCount > 0, 600), "the glove did not hit");
        Assert.Equal(90, Info.curHp.GetValue());
        Run("frames 10");
        // Behind the glove (under 90 m) and above the ground (over 1 m) means the rabbit was
        // thrown back toward the camera.
        Assert.True(You.transform.position.z < 90 && You.transform.position.y > 1, "the rabbit was not punched toward the camera");
        Assert.True(RunUntil(() => You.playerState == PlayerState.Running, 60), "the rabbit did not come back");
        // A band around the glove at 95 m: the rabbit lands where it was hit, not where it was
        // thrown.
        Assert.InRange(You.transform.position.z, 94f, 95.5f);
        Assert.True(You.IsHitProtect());
        Assert.True(RunUntil(() => Reached(100), 300), "the rabbit did not run on");
    }

    // Passing WP_8 sends a missile from WP_10 back along the track; it hits the rabbit (Hit01, buff 10002) and blows up.
    [Fact]
    public void MissileFliesAtTheRabbitAndHits()
    {
        StartLevel();
        JumpAt(45);
        // Both the mole and the glove are jumped, so nothing hits the rabbit before WP_8 at 120 m.
        JumpAt(90);
        Assert.True(RunUntil(() => GameObject.Find("missile") != null, 600), "no missile came");
        Assert.Contains("BP_POOLPool/Obs_Missile_8_1_3/missile", Show());
        // Beyond 140 m the missile is still well ahead of the rabbit, coming back from WP_10.
        Assert.True(GameObject.Find("missile").transform.position.z > 140);
        Assert.True(RunUntil(() => You.playerState == PlayerState.Hit01, 300), "the missile did not hit");
        // The missile takes 20 hit points, twice what the mole or the glove takes.
        Assert.Equal(80, Info.curHp.GetValue());
        Assert.Equal(1, Info.failObsCount);
        Assert.Contains("Effect_obj_missile_touch", Show());
    }

    // A jump over the missile avoids it; the barrel rolling behind it then hits the rabbit: its hit points (buff 10029)
    // and a slow run (buff 10071).
    [Fact]
    public void JumpOverTheMissileThenTheBarrelHits()
    {
        StartLevel();
        JumpAt(45);
        JumpAt(90);
        Assert.True(RunUntil(() => GameObject.Find("missile") != null, 600), "no missile came");
        Transform missile = GameObject.Find("missile").transform;
        // The jump is timed for when the missile is under 9 m away, so that it passes under the
        // rabbit.
        Assert.True(RunUntil(() => missile.position.z - You.transform.position.z < 9, 300), "the missile did not come near");
        Run("press btnJump", "release btnJump");
        // With the mole, glove and missile all jumped, the first failure can only be the barrel's.
        Assert.True(RunUntil(() => Info.failObsCount > 0, 300), "the barrel did not hit");
        Assert.Equal(90, Info.curHp.GetValue());
        Assert.Contains("BP_POOLPool/EffectObstacle04", Show());
        Assert.True(RunUntil(() => You.playerState == PlayerState.BuffSlowRun, 10), "the rabbit was not slowed");
    }
}
