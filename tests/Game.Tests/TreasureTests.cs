/*
 * Drives the game through the GameSession harness: Run sends text commands, RunUntil polls a
 * condition with a limit, Show returns the UI as lines of "path: text", and ServerPlayer exposes
 * the in-process server's player record. OpenGoldSpace is the common path most facts start from,
 * and See and Item read Show's dump. Where a fact needs server state, it seeds it before entering
 * the homeland and checks the server's record after the UI acts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The treasure spaces as a user plays them (GameSession): the hall from the home's treasure button, a space's prepare
// screen with its rewards, its rabbit and core, start items and go into the treasure race.
public class TreasureTests : GameSession
{
    /// <summary>
    /// Path prefix of the prepare screen inside the homeland window; assertions append child names
    /// and texts to it.
    /// </summary>
    const string Ready = "HomelandWin/hang/Cav_TreasureReady/";

    void OpenGoldSpace()
    {
        EnterHomeland();
        // Waits, with a limit of 600, for the current event system to be enabled, so the click on
        // btnTreasure is not sent while input is still off.
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 600), "input stays off");
        Run("click btnTreasure");
        See("Cav_TreasureMain/gold/lbRemainCount: 剩余次数：3");
        Run("click gold/btnSpace");
        See(Ready + "TitleText: 金币岛");
        // Lets the prepare screen settle for 30 frames, because callers such as
        // TreasureHallPrepareScreenAndItsRewards read Show once without polling.
        Run("frames 30");
    }

    void See(string text)
    {
        // Polls for up to 90 because screens appear some frames after a click. This is a substring
        // test, so a fragment like "/name: X" matches any node ending that way.
        Assert.True(RunUntil(() => Show().Contains(text), 90), "not shown: " + text);
    }

    string Item(string suffix)
    {
        // Takes the first dump line under a gridTrans childN node that ends with suffix and cuts
        // at its last slash, so "…/child1001/title: X" gives "…/child1001" and callers can append
        // "/bigBtn". First throws if no line matches.
        string line = Show().Split('\n').First(l => l.Contains("/gridTrans/child") && l.EndsWith(suffix));
        return line.Substring(0, line.LastIndexOf('/'));
    }

    [Fact]
    public void TreasureHallPrepareScreenAndItsRewards()
    {
        OpenGoldSpace();
        string screen = Show();
        Assert.Contains("Cav_TreasureMain/box/lock", screen);                  // level 1003 not passed yet
        Assert.DoesNotContain("Cav_TreasureMain/box/btnSpace", screen);
        Assert.Contains(Ready + "lbApCost: 5", screen);
        Assert.Contains(Ready + "KeyNumsText: 剩余次数：3", screen);
        Assert.Contains(Ready + "lbBubbleRabbit: 推荐：小灰兔", screen);
        Assert.Contains(Ready + "lbExtraScorePercent: 分数加成+0%", screen);
        Assert.Contains(Ready + "items/raceItem_3/_CostText: 30", screen);

        // The reward popup opens later than the click, so its first line is polled with See, and
        // the sibling line on 51 is read once.
        Run("click btnMoreReward");
        const string Reward = "Cav_PopTreasureReward/";
        See(Reward + "lbTitle: 金币岛奖励");
        See(Reward + "list/scoreReward(Clone)/lbScore1#2: 1000");
        Assert.Contains(Reward + "list/scoreReward(Clone)/rewardIcon/_rewardTxt: x100", Show());
        Run("click closeResponse", "frames 10");
        // Closing the popup must leave the prepare screen as the current UI root.
        Assert.Equal(UIRootType.TreasureReady, LuaCavManager.CurrType);
    }

    [Fact]
    public void ChangeRabbitAndCoreThenGoIntoTheTreasureRace()
    {
        GameServer.Player p = ServerPlayer();
        // Seeds a second rabbit and a fatigue value for core 2, so both lists have an entry with
        // id 2 to pick.
        p.Rabbits[2] = new GameServer.RabbitState { Id = 2, NowAvatar = 201 };
        p.CoreFatigue[2] = 100;
        OpenGoldSpace();

        // The recommended rabbit (3029) and core (3030) for the gold space raise its score bonus.
        Run("click " + Ready + "btnRabbit");
        See("Cav_RabbitNew/scroll/gridTrans/child1001/title: 小灰兔");
        Run("click " + Item("/title: 小灰兔") + "/bigBtn", "frames 10");
        // Checks the server's stored choice for treasure 1 rather than the screen.
        Assert.True(RunUntil(() => p.Treasures[1].LastRabbit == 2, 60), "the rabbit did not change");
        Run("click btnBack");
        See(Ready + "lbExtraScorePercent: 分数加成+25%");
        Assert.DoesNotContain(Ready + "bubbleRabbit", Show());
        Run("click " + Ready + "btnCore");
        See("/name: 生存核心");
        Run("click " + Item("/name: 生存核心") + "/bigBtn", "frames 10");
        Assert.True(RunUntil(() => p.Treasures[1].LastCore == 2, 60), "the core did not change");
        // Picking a core for the space changes only that space's LastCore; the worn core stays 1.
        Assert.Equal(1, p.WornCore);
        Run("click btnBack");
        See(Ready + "lbExtraScorePercent: 分数加成+38%");

        Run("click " + Ready + "items/raceItem_1/_IconBtn", "click " + Ready + "GoBtn");
        Assert.True(RunUntil(() => RaceScene.getInstance() != null, 300), "no race scene");
        RaceInfo race = SingletonBase<RaceManager>.getInstance().raceInfo;
        Assert.Equal(RaceType.Treasure, race.raceType);
        Assert.Equal(TreasureSpaceType.Gold, race.treasureType);
        // These server values are read as soon as the race scene exists, after Go was pressed with
        // item 1 selected.
        Assert.Equal(90, p.Assets[1002]);
        Assert.Equal(1, p.Treasures[1].Runs);
        Assert.Equal(1, p.RaceLevel);
    }

    // The gold space's race run to its end: the treasure result (3002, the score with the choice's factors, the gold with
    // the space's extra one) on the result's score page; its back goes to the homeland (the code's own: the level map).
    [Fact]
    public void TreasureRaceShowsItsResultThenTheHomeland()
    {
        OpenGoldSpace();
        GameServer.Player p = ServerPlayer();
        Run("click " + Ready + "GoBtn");
        // Waits for isInitDone as well, because raceInfo is read from the scene on the next line.
        Assert.True(RunUntil(() => RaceScene.getInstance() != null && RaceScene.getInstance().isInitDone, 900), "no race scene");
        RaceInfo race = RaceScene.getInstance().raceInfo;
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the race did not start");
        Run("click btnStart");
        Assert.True(RunUntil(() => race.isGotRaceResult, 1200), "the race gave no result");
        const string Res = "RaceScene/resultUITrans/Cav_RaceResultBuffer/";
        See(Res + "winSecond/ScoreValueText: 300");                             // the track's three cakes
        // Once the result is in, the server's race id is back to 0.
        Assert.Equal(0, p.RaceId);
        Run("click winSecond/BackBtn");
        Assert.True(RunUntil(() => InHomeland(), 900), "not back in the homeland");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.Level, 300), "the result's back opens the level map");
    }

    [Fact]
    public void TooLittleStaminaAndClosedPiecesTakeTheCodesOwnPaths()
    {
        // Stamina 2 is below the cost of 5 shown on lbApCost, so Go only shows a tip and no race
        // starts.
        ServerPlayer().StaminaAt = 2;
        OpenGoldSpace();
        Run("click " + Ready + "GoBtn");
        See("Cav_TipMessage/mainTxt: 体力不足");
        Run("frames 30");
        Assert.True(InHomeland());
        Assert.Equal(0, ServerPlayer().RaceId);
        Run("click btn_home_piece", "frames 30");                              // level 1010 not passed: nothing opens
        Assert.DoesNotContain("Cav_PieceMain", Show());
    }

    // The pieces (3031) from the home's btn_home_piece once level 1010 is passed. A piece's run goes with its rabbit.
    [Fact]
    public void PiecesThenAPieceRun()
    {
        // Passing level 1010 and opening chapter 3 must happen before EnterHomeland, so the home
        // screen shows the pieces as open.
        ServerPlayer().Levels[1010] = new GameServer.LevelState { Unlocked = true, Star = 1 };
        ServerPlayer().OpenChapters.Add(3);
        EnterHomeland();
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 600), "input stays off");
        Run("click btn_home_piece");
        const string Piece = "HomelandWin/hang/Cav_PieceMain/list/pieceItem(Clone)/";
        See(Piece + "lbUnlockInfo#2: 解锁小黑兔");                           // level 1011 not passed yet
        string screen = Show();
        Assert.Contains(Piece + "lbRabbitName: 小灰兔", screen);
        Assert.Contains(Piece + "lbGoldNameTag: 金币岛", screen);
        Assert.Contains("Cav_PieceMain/lbRemainCount: 剩余次数：3", screen);
        // Only the first piece has a button; the second stays locked behind its unlock text.
        Assert.DoesNotContain(Piece + "btnPiece#2", screen);

        Run("click " + Piece + "btnPiece");
        See(Ready + "TitleText: 小灰兔");
        Run("frames 30", "click " + Ready + "GoBtn");
        Assert.True(RunUntil(() => RaceScene.getInstance() != null, 300), "no race scene");
        // A piece run is counted in PieceRunsUsed and not in the gold space's Runs.
        Assert.Equal(1, ServerPlayer().PieceRunsUsed);
        Assert.Equal(0, ServerPlayer().Treasures[1].Runs);
    }
}
