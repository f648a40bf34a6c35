using Xunit;

// 3v3 (GVG) as a user plays it (GameSession): the entry from the 3D home, the records and their rewards, the team.
public class MultiplayerTests : GameSession
{
    /// <summary>
    /// Paths under the 3v3 main screen as Show lists them; an expected value that ends in "\n" must
    /// match the whole line, not just its start.
    /// </summary>
    const string Main = "HomelandWin/hang/Cav_MultiplayerMain/";

    void Open3v3()
    {
        EnterHomeland("gvg");
        // Clicks sent before the homeland has an EventSystem are lost, so every entry waits for it
        // first.
        Assert.True(RunUntil(() => UnityEngine.EventSystems.EventSystem.current != null, 300), "the homeland takes no input");
        Run("click btn_home_3v3");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.MultiplayerMain, 150), "3v3 did not open");
        // A few frames let the main screen fill its texts before the first Show.
        Run("frames 5");
    }

    void See(string text)
    {
        // Screens fill over several frames, so this polls up to RunUntil's limit of 90 instead of
        // reading Show once.
        Assert.True(RunUntil(() => Show().Contains(text), 90), "not shown: " + text);
    }

    [Fact]
    public void TheHomeOpens3v3WithTheSeasonDivisionAndTrack()
    {
        Open3v3();
        string screen = Show();
        Assert.Contains(Main + "seasonTitle: 第一赛季\n", screen);
        Assert.Contains(Main + "division/m_name: 青铜\n", screen);
        Assert.Contains(Main + "mapName: 森林赛道\n", screen);
        // The record button's red point shows because a record still holds a reward.
        Assert.Contains(Main + "recordRedPoing\n", screen);
        Run("click ruleBtn", "frames 2");
        Assert.Contains(Main + "rulePanel/page0\n", Show());
        Run("click ruleClose1", "frames 2");
        Assert.DoesNotContain(Main + "rulePanel/page0\n", Show());
    }

    [Fact]
    public void RecordsListTheRacesAndARewardIsTakenOnce()
    {
        Open3v3();
        Run("click recordBtn");
        const string Row = "content/MultiplayerRecordItem(Clone)/";
        See(Row + "score: 3200\n");
        // The "#2" form names a further line with the same path, here the second record row.
        Assert.Contains(Row + "score#2: 2100\n", Show());
        Assert.Contains(Row + "hasReward\n", Show());

        Run("click " + Row + "clickBtn#1");
        See("Cav_PopReward/items/item1/_rewardTxt: x30\n");
        // The x30 reward lands in the server's asset 1002, which reads 130 after it.
        Assert.Equal(130, ServerPlayer("gvg").Assets[1002]);
        Run("click Cav_PopReward/black", "frames 5");
        // Once the popup is closed the row loses its reward mark, so the same reward cannot be
        // offered again.
        Assert.DoesNotContain(Row + "hasReward\n", Show());

        // Taken, the row opens the record: the six racers on the stage with their scores.
        Run("click " + Row + "clickBtn#1");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.MultiplayerStage, 90), "no record");
        See("Cav_MultiplayerStage/stage/item0/resultName: Team Tuft\n");
        Assert.Contains("Cav_MultiplayerStage/stage/item0/score: 3200\n", Show());
        Assert.Contains("Cav_MultiplayerStage/stage/item5/score: 1700\n", Show());
        // The blue total belongs to the whole team, not only to the rows checked above.
        Assert.Contains("Cav_MultiplayerStage/blueScore: 8700\n", Show());
    }

    // Socket replies come in real time: frames with short pauses until the text shows.
    void SeeOverSocket(string text)
    {
        // At most 100 rounds of 3 frames and a 10 ms sleep, so about 300 frames and at least 1 s
        // of real time for the reply to arrive.
        for (int i = 0; i < 100 && !Show().Contains(text); i++) { Run("frames 3"); System.Threading.Thread.Sleep(10); }
        Assert.Contains(text, Show());
    }

    [Fact]
    public void TeamUpAsksAnOnlineFriendAndAnswersTheInvitation()
    {
        Open3v3();
        Run("click teamBtn");
        const string Row = "content/MultiplayerFriendItem(Clone)/";
        SeeOverSocket(Row + "Name: Bolt Bunny\n");
        // One of the player's two friends is online.
        Assert.Contains("friendOnlineCountText: 在线好友：<color=#FEDE4B>1/2</color>\n", Show());
        Assert.Contains(Row + "Name#2: Hop Star\n", Show());
        Assert.Contains(Row + "askBtn\n", Show());
        // There is no "\n" here, so any line for a second ask button fails the check; only the
        // online friend can be asked.
        Assert.DoesNotContain(Row + "askBtn#2", Show());

        Run("click " + Row + "askBtn");
        // The friend (the stand-in) asks back: yes puts both in a team, and the friend can no longer be asked.
        SeeOverSocket("Cav_TipMessage/mainTxt: Bolt Bunny邀请你一起组队比赛\n");
        Run("click Cav_TipMessage/rightBtn");
        // This is the same bounded wait as SeeOverSocket, but it waits for the ask button to go,
        // which SeeOverSocket cannot do.
        for (int i = 0; i < 100 && Show().Contains(Row + "askBtn\n"); i++) { Run("frames 3"); System.Threading.Thread.Sleep(10); }
        Assert.DoesNotContain(Row + "askBtn\n", Show());
        Assert.Contains(Row + "Name: Bolt Bunny\n", Show());
    }

    [Fact]
    public void ASingleMatchFillsTheStageAndGoesToTheRace()
    {
        Open3v3();
        Run("click startBtn");
        SeeOverSocket("Cav_MultiplayerStage/stage/item0/matchName: Team Tuft\n");
        Assert.Contains("Cav_MultiplayerStage/stage/item5/matchName: ", Show());
        Assert.Contains("Cav_MultiplayerStage/waitTime: 等待时间：", Show());
        // The switch to the race is a game state, not a screen text, so this waits on
        // GameManager.CurrState within the same real-time bound.
        for (int i = 0; i < 100 && GameManager.CurrState != GameStateType.GameFight; i++) { Run("frames 5"); System.Threading.Thread.Sleep(10); }
        Assert.Equal(GameStateType.GameFight, GameManager.CurrState);
        Assert.Equal(RaceType.GVG, RaceManager.getInstance().raceInfo.raceType);
    }

    // A single match of "gvg" (its points and division set) up to the racing, started.
    RaceInfo Racing3v3(int points, int division)
    {
        EnterHomeland("gvg");
        // The server thread reads World, so it is changed under its lock. This is set before 3v3
        // opens so the main screen and the match start from these values.
        lock (server.World) { ServerPlayer("gvg").GvgIntegral = points; ServerPlayer("gvg").GvgDivision = division; }
        Assert.True(RunUntil(() => UnityEngine.EventSystems.EventSystem.current != null, 300), "the homeland takes no input");
        Run("click btn_home_3v3", "frames 30", "click startBtn");
        // The RaceScene instance is null until the scene loads, so it is checked before
        // isInitDone.
        for (int i = 0; i < 200 && !(RaceScene.getInstance() != null && RaceScene.getInstance().isInitDone); i++) { Run("frames 5"); System.Threading.Thread.Sleep(10); }
        RaceInfo race = RaceScene.getInstance().raceInfo;
        // The player can press btnStart only once the race is Racing.
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the race did not start");
        Run("click btnStart");
        return race;
    }

    // The match raced: the stand-in's racers score 4 a metre the player runs (11012); out of time the race ends, 11013
    // ends the race (the result page), 11015/11014 end the match: the blue team's total is lower, 10 points are lost and
    // the division drops; the quest panel's background leads back to the homeland's 3v3 stage with the match's result
    // and, over it, the division change (Cav_MultiplayerRankUp).
    [Fact]
    public void A3v3RaceEndsWithTheResultThenTheStageAtHome()
    {
        RaceInfo race = Racing3v3(105, 2);
        // One second left makes the race end by time, with almost no distance run.
        race.remainTime = 1f;
        SeeOverSocket("Cav_RaceResultBuffer/winSecond/ScoreValueText: 0\n");
        Assert.True(race.isGotRaceResult);
        Assert.True(RunUntil(() => UIMultiplayerManager.getInstance().isFinish, 60), "the match did not end");
        Assert.False(UIMultiplayerManager.getInstance().isWin);
        // Losing takes 105 to 95 points, and division 2 (silver) becomes 1 (bronze).
        lock (server.World) { Assert.Equal(95, ServerPlayer("gvg").GvgIntegral); Assert.Equal(1, ServerPlayer("gvg").GvgDivision); }

        // The result page gets 120 frames to settle before its background is clicked.
        Run("frames 120", "click result/quest/blackBg");
        Assert.True(RunUntil(() => InHomeland() && Show().Contains("Cav_MultiplayerStage/stage/item0/resultName"), 900), "not back at the 3v3 stage");
        // Over the stage, the division change: silver down to bronze, 95 points now; closed, the stage stays.
        const string Up = "Pop_upWin/hang/Cav_MultiplayerRankUp/";
        See(Up + "rankUpNewDivision/m_name: 青铜\n");
        Assert.Contains(Up + "rankUpOldDivision/m_name: 白银\n", Show());
        Assert.Contains(Up + "rankUpIntegral: 95\n", Show());
        // The rank-up close is clicked only when the homeland takes input again; an earlier click
        // would be lost.
        Assert.True(RunUntil(() => UnityEngine.EventSystems.EventSystem.current != null, 600), "the homeland takes no input");
        Run("click rankUpClose");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.MultiplayerStage, 120), "the division change stays");
        string screen = Show();
        // Once closed, the rank-up window stays in the hierarchy but off-screen.
        Assert.Contains("Pop_upWin/hang/Cav_MultiplayerRankUp  (off-screen)\n", screen);
        Assert.Contains("Cav_MultiplayerStage/stage/item0/resultName: Team Tuft\n", screen);
        Assert.Contains("Cav_MultiplayerStage/stage/item0/score: 0\n", screen);
        Assert.Contains("Cav_MultiplayerStage/redScore: ", screen);
        // Back from the stage to the 3v3 main screen (the new division), back again to the homeland.
        Run("click Cav_TopBar/btnBack");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.MultiplayerMain, 120), "not back at the 3v3 main screen: " + LuaCavManager.CurrType);
        See(Main + "division/m_name: 青铜\n");
        Run("click Cav_TopBar/btnBack");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.None, 120), "not back at the homeland: " + LuaCavManager.CurrType);
    }

    // A good run wins: the cakes and a perfect jump over the mole (360) beat the stand-in's racers, who run as far as the
    // player (320 at the finish); at the finish line the race sends its result (11013), the blue team wins, 20 points
    // take the player up to silver (Cav_MultiplayerRankUp) and the match joins the records.
    [Fact]
    public void AGoodRunWinsTheMatchAndJoinsTheRecords()
    {
        // Winning takes 90 points to 110 (+20) and moves division 1 up to silver.
        Racing3v3(90, 1);
        // The jump at 65 m is the perfect jump over the mole from the comment above.
        JumpAt(65);
        SeeOverSocket("Cav_RaceResultBuffer/winSecond/ScoreValueText: 360\n");
        Assert.True(RunUntil(() => UIMultiplayerManager.getInstance().isFinish, 60), "the match did not end");
        Assert.True(UIMultiplayerManager.getInstance().isWin);
        Run("frames 120", "click result/quest/blackBg");
        Assert.True(RunUntil(() => InHomeland(), 900), "not back home");
        const string Up = "Pop_upWin/hang/Cav_MultiplayerRankUp/";
        See(Up + "rankUpNewDivision/m_name: 白银\n");
        Assert.Contains(Up + "rankUpIntegral: 110\n", Show());
        Assert.True(RunUntil(() => UnityEngine.EventSystems.EventSystem.current != null, 600), "the homeland takes no input");
        Run("click rankUpClose", "frames 30", "click Cav_TopBar/btnBack");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.MultiplayerMain, 120), "not back at the 3v3 main screen");
        // The main screen gets a few frames before its record button is clicked.
        Run("frames 5", "click recordBtn");
        See("content/MultiplayerRecordItem(Clone)/score: 360\n");
    }
}
