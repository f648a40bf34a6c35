using UnityEngine;
using Xunit;

// The race's HUD as a user plays it (GameSession): what it shows while racing, the pause panel (resume, restart, home)
// and the respawn offer after a fall or a timeout (diamonds, give up).
public class HudTests : GameSession
{
    /// <summary>
    /// This is set by Racing and replaced by the new race after a restart.
    /// </summary>
    RaceInfo race;

    // A level race of "racer" (level 1002 has respawn prices in the seed, 1001 none), past its countdown.
    void Racing(int levelId = 1001, int diamonds = 100, string start = "click btnStart")
    {
        // The level and diamonds are seeded before entering the race, so the race starts from
        // them.
        lock (server.World)
        {
            GameServer.Player p = ServerPlayer("racer");
            p.LevelSeeded = true;
            p.Levels[levelId] = new GameServer.LevelState { Unlocked = true };
            p.Assets[1002] = diamonds;
        }
        race = EnterLevelRace(levelId);
        // The default start is the button; the keys test passes "key W" instead.
        Run(start, "frames 10");
    }

    // The time runs, the level's target, the five hearts of hit points, the racers on the progress bar, the score; the
    // keys of the key settings (start W, jump Space) do what the buttons do.
    [Fact]
    public void HudShowsTimeTargetHeartsAndProgressAndKeysDriveTheRabbit()
    {
        Racing(start: "key W");
        Assert.True(You.racePlayerInfo.isStart, "the start key did not start the rabbit");
        // The jump button only appears once the rabbit has started.
        Assert.True(RunUntil(() => GameObject.Find("Canvas/btnJump") != null, 200), "no jump button");
        Run("key Space", "frames 4");
        // One press of Space is one jump.
        Assert.Equal(1, You.racePlayerInfo.jumpCount.GetValue());
        string screen = Show();
        // The time is matched as a prefix because it keeps running.
        Assert.Contains("Canvas/labelRunTime: 1'4", screen);
        Assert.Contains("Canvas/raceTarget/target1/lbTargetValue: 1'50", screen);
        // heart_4 is the fifth heart; while it is full, the hit points are full.
        Assert.Contains("Canvas/hpHeartBar/heart_4/full", screen);
        Assert.Contains("Canvas/raceProgress/mark2/Player_Icon(Clone)", screen);
        Assert.Contains("Canvas/score: ", screen);
        Assert.DoesNotContain("Canvas/pauseModule", screen);
    }

    // Pause: the panel over the quests (Cav_Quest in its pause form) with the restart's stamina; resume counts down and
    // runs on; restart (3014) spends the stamina and a challenge and runs a new race; home leaves for the homeland.
    [Fact]
    public void PausePanelResumesRestartsAndGoesHome()
    {
        Racing();
        Run("click btnPause", "frames 5");
        Assert.True(RaceManager.getInstance().isPause);
        string screen = Show();
        Assert.Contains("Pop_upWin/hang/Cav_Quest/main/title: 任务", screen);
        // The restart costs 5 stamina, the drop from 25 to 20 checked after it.
        Assert.Contains("Canvas/pauseModule/lbAp: 5", screen);

        Run("click btnResume");
        // Resume counts down before the race runs on, so this waits instead of asserting at once.
        Assert.True(RunUntil(() => !RaceManager.getInstance().isPause, 200), "the race stayed paused");
        Assert.Contains("Pop_upWin/hang/Cav_Quest  (off-screen)", Show());

        Run("click btnPause", "frames 5", "click btnRestart");
        // A raceId of 2 shows that the restart made a new race rather than reusing the old one.
        Assert.True(RunUntil(() => RaceScene.getInstance() != null && RaceScene.getInstance().raceInfo.raceId == 2 && RaceScene.getInstance().isInitDone, 600), "no new race");
        lock (server.World)
        {
            GameServer.Player p = ServerPlayer("racer");
            Assert.Equal(2, p.RaceId);
            // The first race used one challenge and the restart a second.
            Assert.Equal(2, p.Levels[1001].ChallengesUsed);
            Assert.Equal(20, server.World.Stamina(p, GameServer.World.NowMs(), out long _));
        }
        // The later waits must read the new race, not the old one.
        race = RaceScene.getInstance().raceInfo;
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the new race did not start");
        Run("click btnStart", "frames 5");
        Assert.True(You.racePlayerInfo.isStart, "the rabbit of the new race does not start");

        Run("click btnPause", "frames 5", "click btnMain");
        Assert.True(RunUntil(InHomeland, 600), "not back in the homeland");
    }

    // Out of time on a level with respawns: the offer (20 or 40 diamonds), the little one gives 10 s back and doubles the
    // prices; out of time again, giving up sends the result: lost, no star.
    [Fact]
    public void RespawnForDiamondsThenGiveUp()
    {
        Racing(1002);
        // With 1 s left, the race times out within a few frames.
        race.remainTime = 1f;
        Assert.True(RunUntil(() => Show().Contains("Canvas/pveRespawn/lbLoseType: 时间耗尽"), 200), "no respawn offer");
        string screen = Show();
        Assert.Contains("Canvas/pveRespawn/lbRespawnPrice1: 20", screen);
        Assert.Contains("Canvas/pveRespawn/lbRespawnPrice2: 40", screen);
        Assert.DoesNotContain("pveRespawn/btnRespawnAd", screen);     // the ad stand-in has none: the diamonds' button

        Run("click btnRespawn1");
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 300), "the race did not go on");
        Assert.Equal(1, You.racePlayerInfo.respawnCount);
        // 100 − 20 = 80 diamonds, on both the client and the server.
        Assert.Equal(80, GameManager._Player.GetDiamond());
        lock (server.World) Assert.Equal(80, ServerPlayer("racer").Assets[1002]);

        // Above 9 s because 10 s were given back, minus the frames run since.
        Assert.True(race.remainTime > 9f);
        Run("click btnStart", "frames 10");
        race.remainTime = 1f;
        Assert.True(RunUntil(() => Show().Contains("Canvas/pveRespawn/lbLoseType"), 200), "no second offer");
        // After one respawn the price doubles: 20 → 40.
        Assert.Contains("Canvas/pveRespawn/lbRespawnPrice1: 40", Show());
        Run("click btnGiveup");
        Assert.True(RunUntil(() => race.isGotRaceResult, 300), "the race gave no result");
        Assert.False(race.isWin);
        // Giving up records no star on the server.
        lock (server.World) Assert.Equal(0, ServerPlayer("racer").Levels[1002].Star);
    }

    // Two falls into a pit take the hit points (the hearts drop); the more respawn (40) gives them all back.
    [Fact]
    public void FallsEmptyTheHeartsAndRespawnRefillsThem()
    {
        Racing(1002);
        var pit = Pit(25);
        Assert.True(RunUntil(() => Show().Contains("Canvas/pveRespawn/lbLoseType"), 900), "no respawn offer");
        Assert.True(You.racePlayerInfo.curHp.GetValue() <= 0);
        // The pit is removed before the respawn, so the rabbit does not fall again.
        Object.Destroy(pit);
        Run("click btnRespawn2");
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 300), "the race did not go on");
        Assert.Equal(You.racePlayerInfo.totalHp.GetValue(), You.racePlayerInfo.curHp.GetValue());
        Assert.Contains("Canvas/hpHeartBar/heart_4/full", Show());
        // 100 − 40 = 60 diamonds.
        lock (server.World) Assert.Equal(60, ServerPlayer("racer").Assets[1002]);
    }

    // Too few diamonds for the respawn: the code's own message; nothing is sent, the offer stays.
    [Fact]
    public void TooFewDiamondsToRespawn()
    {
        // 10 diamonds is below the cheapest respawn, 20.
        Racing(1002, 10);
        race.remainTime = 1f;
        Assert.True(RunUntil(() => Show().Contains("Canvas/pveRespawn/lbLoseType"), 200), "no respawn offer");
        Run("click btnRespawn1", "frames 10");
        Assert.Contains("Cav_TipMessage/mainTxt: 钻石不足\n", Show());
        Assert.Contains("Canvas/pveRespawn/btnGiveup", Show());
        // The refused respawn is not counted, and the server's diamonds are untouched.
        Assert.Equal(0, You.racePlayerInfo.respawnCount);
        lock (server.World) Assert.Equal(10, ServerPlayer("racer").Assets[1002]);
    }
}
