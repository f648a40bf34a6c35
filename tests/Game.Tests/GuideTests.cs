using UnityEngine;
using Xunit;

// The rookie guide as a new player meets it (GameSession): the name dialog, the guide's talk, its arrow and the event
// that ends the stage (rookieGuideData group 1); the in-race guide of the first race.
public class GuideTests : GameSession
{
    /// <summary>
    /// Here the wait is 120 frames.
    /// </summary>
    void See(string text) => Assert.True(RunUntil(() => Show().Contains(text), 120), "not shown: " + text);

    void NewPlayerNamed(string account)
    {
        Launch();
        LogIn(account);
        // A new player's way to the homeland takes longer than a seeded one's, hence 1500 frames.
        Assert.True(RunUntil(InHomeland, 1500), "the new player did not reach the homeland");
        Assert.True(RunUntil(() => UICreatePlayer.getInstance() != null, 120), "the guide opened no name dialog");
        // The name field is left as the dialog fills it.
        Run("click btnCreate");
    }

    [Fact]
    public void NewPlayerIsGuidedFromTheNameToACoreUpgrade()
    {
        NewPlayerNamed("guide-new");
        // The name is taken: the dialog leaves, the top bar is back, the guide talks.
        See("GuideWin/frame/dialog/dialogText: 升级氮气核心，兔子能跑得更快！");
        // The name brings back the top bar with the new player's 5000 gold.
        Assert.Contains("Cav_TopBar/topBarGo/btnGold/lbGold: 5000", Show());
        Assert.Null(UICreatePlayer.getInstance());
        // A tap on the dialog moves on to the arrow.
        Run("click GuideWin/frame/dialog");
        See("GuideWin/frame/guidePanel/arrow");
        Assert.True(RookieGuideManager.Instance.IsRookieGuideShow());

        // The arrow's task waits for its event: the basic core upgraded to level 2.
        Run("click btnCore", "frames 10", "click Cav_NitroNew/scroll/gridTrans/child1000/bigBtn", "frames 10", "click UpgradeBtn");
        Assert.True(RunUntil(() => !RookieGuideManager.Instance.IsInGuideState, 60), "the guide did not end");
        Assert.DoesNotContain("GuideWin/frame", Show());
        // The basic core is now at level 2 on the server.
        Assert.Equal(2, ServerPlayer("guide-new").CoreLevels[1]);
    }

    // A pop-up opened and closed while the guide runs (the settings, closed by a tap beside it) keeps the top bar that
    // the name brought back: the home's redraw on the close would hide it again as at the guide's start.
    [Fact]
    public void NewPlayersTopBarStaysAfterAPopUp()
    {
        NewPlayerNamed("guide-bar");
        See("Cav_TopBar/topBarGo/btnGold/lbGold: 5000");
        Run("click btnConfig", "frames 30", "click BgClick", "frames 30");
        Assert.Contains("Cav_TopBar/topBarGo/btnGold/lbGold: 5000", Show());
    }

    [Fact]
    public void RefusedNameKeepsTheDialogAndTheGuideWaits()
    {
        Launch();
        LogIn("guide-long");
        Assert.True(RunUntil(InHomeland, 1500), "the new player did not reach the homeland");
        Assert.True(RunUntil(() => UICreatePlayer.getInstance() != null, 120), "the guide opened no name dialog");
        // 21 letters, over the server's limit of 16.
        Run("type playerNameInput ABCDEFGHIJKLMNOPQRSTU", "click btnCreate", "frames 60");
        // The server refuses a name of more than 16 letters: the dialog stays with its button on again.
        Assert.NotNull(UICreatePlayer.getInstance());
        Assert.True(UICreatePlayer.getInstance().btnCreate.enabled);
        Assert.DoesNotContain("GuideWin/frame/dialog/dialogText", Show());
        // The server keeps the name open for another try.
        Assert.True(ServerPlayer("guide-long").NamePending);
        // A free name then goes through and the guide talks on.
        Run("type playerNameInput Quickfoot", "click btnCreate");
        // Nothing follows ": ", so any dialog text matches.
        See("GuideWin/frame/dialog/dialogText: ");
        Assert.Equal("Quickfoot", ServerPlayer("guide-long").Name);
    }

    [Fact]
    public void SkippedGuideShowsNoNameDialog()
    {
        Launch();
        // Set after Launch, which resets every static and would clear it; reset in the finally
        // block, since the static outlives the test.
        GameManager.isSkipGuide = true;
        try
        {
            LogIn("guide-skip");
            Assert.True(RunUntil(InHomeland, 1500), "the new player did not reach the homeland");
            Run("frames 120");
            Assert.Null(UICreatePlayer.getInstance());
            Assert.DoesNotContain("GuideWin/frame", Show());
            // The "\n" makes the path end there, so it matches only the bare button line.
            Assert.Contains("Cav_Background/bgMainPanel/btnCore\n", Show());
        }
        finally { GameManager.isSkipGuide = false; }
    }

    // The in-race guide of the first race (level 1001's waypoints, track_1_1: guide 100101 at the start waypoint): the
    // race stands still with the start button lifted into the guide, its finger and its words; a tap on start resumes
    // the race and the rabbit runs.
    [Fact]
    public void FirstRaceStopsAtTheGuideUntilStartIsTapped()
    {
        RaceInfo race = EnterLevelRace(1001);
        Run("frames 30");
        string screen = Show();
        Assert.Contains("Guide/cavGuideTrans/btnStart\n", screen);
        Assert.Contains("Guide/cavGuideTrans/rightGuideFinger/imgFinger", screen);
        Assert.Contains("Guide/cavGuideTrans/screenTxt: 点击屏幕开始", screen);
        // A time scale of 0 holds the race still while the guide shows.
        Assert.Equal(0f, Time.timeScale);
        float remain = race.remainTime;
        Run("frames 30");
        // The remaining time does not move while the guide stands.
        Assert.Equal(remain, race.remainTime);
        Run("click btnStart", "frames 30");
        Assert.False(GuideManager.getInstance().isInGuide);
        // The start button is back under the canvas.
        Assert.Contains("Canvas/btnStart\n", Show());
        Assert.DoesNotContain("Guide/cavGuideTrans", Show());
        Assert.True(You.racePlayerInfo.isStart);
        Assert.True(race.remainTime < remain);
    }
}
