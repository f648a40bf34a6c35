using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The race HUD in a 3v3 (GVG) race (GameSession): the rank bar with the two teams' scores and the racers' heads, and
// the hit points' hearts.
public class GvgHudTests : GameSession
{
    const string Bar = "Canvas/gvgRankBar/";
    RaceInfo race;

    // The single match of "gvg" up to the racing (the stand-in plays the other five racers, 11012).
    void Racing3v3()
    {
        EnterHomeland("gvg");
        Assert.True(RunUntil(() => UnityEngine.EventSystems.EventSystem.current != null, 300), "the homeland takes no input");
        Run("click btn_home_3v3", "frames 30", "click startBtn");
        // Up to 200 rounds of 5 frames; the sleep gives the server's threads time between them.
        for (int i = 0; i < 200 && !(RaceScene.getInstance() != null && RaceScene.getInstance().isInitDone); i++) { Run("frames 5"); System.Threading.Thread.Sleep(10); }
        race = RaceScene.getInstance().raceInfo;
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the race did not start");
    }

    int BarScore(string side)
    {
        // The "\n" anchor takes the whole number; -1 means the line is not shown.
        Match m = Regex.Match(Show(), Bar + side + @"Score: (\d+)\n");
        return m.Success ? int.Parse(m.Groups[1].Value) : -1;
    }

    // The stand-in's five run as far as the player's race reports (11012: 4 points a metre), whatever the machine's
    // speed, all alike; with the three cakes' 300 the player's side (it and two of them) leads the other three and the
    // player's head shows first.
    [Fact]
    public void TheRankBarFollowsTheTeamsScoresAndTheRacersRanks()
    {
        Racing3v3();
        // A right score above 0 shows the other side has begun to score before the two are
        // compared.
        Assert.True(RunUntil(() => BarScore("right") > 0 && BarScore("left") > BarScore("right"), 300), "the bar stays: " + Show());
        var others = RaceManager.getInstance().racePlayerGvGList.FindAll(x => !x.isPlayer);
        Assert.Equal(5, others.Count);
        // All five of the other racers have the same score.
        Assert.All(others, x => Assert.Equal(others[0].score.GetValue(), x.score.GetValue()));
        Assert.Contains(Bar + "gvg_head_1/txtRank: 1\n", Show());
        Assert.Contains(Bar + "gvg_head_1/imgArrow\n", Show());
        // Only the leading head shows a rank.
        Assert.DoesNotContain(Bar + "gvg_head_2/txtRank", Show());
    }

    // A fall into a pit takes 50 of the 100 hit points: two and a half hearts drop and hide, the rest stay.
    [Fact]
    public void AFallDropsTheHearts()
    {
        Racing3v3();
        // Tapping start sets the rabbit running.
        Run("click btnStart", "frames 10");
        Assert.Contains("Canvas/hpHeartBar/heart_4/full\n", Show());
        var pit = Pit(25);
        Assert.True(RunUntil(() => You.racePlayerInfo.curHp.GetValue() < 100, 900), "no fall");
        // The pit is removed after one fall, so a respawn cannot fall again.
        Object.Destroy(pit);
        Run("frames 20");
        string screen = Show();
        Assert.Equal(50, You.racePlayerInfo.curHp.GetValue());
        Assert.Contains("Canvas/hpHeartBar/heart_1/full\n", screen);
        Assert.Contains("Canvas/hpHeartBar/heart_2/half\n", screen);
        // None of the parts of the lost hearts may still show.
        foreach (string gone in new[] { "heart_2/full", "heart_2/right", "heart_3/full", "heart_4/full" })
            Assert.DoesNotContain("Canvas/hpHeartBar/" + gone, screen);
    }
}
