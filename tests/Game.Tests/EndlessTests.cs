/*
 * Drives the endless start screen and the cake contest through GameSession's clicks and screen
 * dumps, then checks the server's player record. OpenEndless waits for seeded rank and item text
 * before any clicks, and See polls the dump for up to 90 frames. The tests cover item choice and
 * payment, the refusal when the player is short of diamonds, the side buttons, and the cake
 * contest's tabs leading back to the endless screen.
 */
using UnityEngine;
using Xunit;

// The endless run's start screen and the cake contest as a user plays them (GameSession): open from the 3D home's cake,
// choose start items, go into the race; its rabbit, core, rank and rules buttons; the cake contest's rankings.
public class EndlessTests : GameSession
{
    const string Endless = "HomelandWin/hang/Cav_Endless/";
    const string Item = Endless + "DetailPanel/DetailItem(Clone)";

    void OpenEndless()
    {
        Message_AddPoint.waitRcv = Message_Rank.waitRcv = false;   // statics of the process: replies an earlier session never got
        EnterHomeland();
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 600), "input stays off");
        Run("click btn_home_cake");
        // Waiting for the seeded best score and the fourth item's name shows that both the rank
        // and item lists have been filled before anything is clicked.
        See(Endless + "rank/p0/point: 1200");
        See(Item + "/NameText#4: 宝藏背包");
        Run("frames 30");
    }

    void See(string text)
    {
        Assert.True(RunUntil(() => Show().Contains(text), 90), "not shown: " + text);
    }

    [Fact]
    public void ChooseStartItemsThenGoIntoTheEndlessRace()
    {
        OpenEndless();
        string screen = Show();
        Assert.Contains(Endless + "GoKeyCostText: x5", screen);
        Assert.Contains(Item + "/NameText: 起跑加速", screen);
        Assert.Contains(Item + "/_CostText#3: 30", screen);
        Assert.Contains(Endless + "rank/p0/name: Demo", screen);

        // Choose the first two items, take the first back, choose the third (30 diamonds) too.
        Run("click " + Item + "/_BuyBtn#1", "click " + Item + "/_BuyBtn#1", "frames 2");
        // The second "_BuyBtn#1" hits the second item, because the first item's buy button has
        // turned into a cancel button. The "#n" suffix counts only the buttons still shown.
        Assert.Contains(Item + "/_CancelBtn#2", Show());
        // After the cancel, the shown buy buttons belong to items one and three, so "_BuyBtn#2"
        // chooses the third item.
        Run("click " + Item + "/_CancelBtn#1", "click " + Item + "/_BuyBtn#2", "frames 2");
        Assert.DoesNotContain(Item + "/_CancelBtn#3", Show());

        Run("click " + Endless + "GoBtn");
        Assert.True(RunUntil(() => RaceScene.getInstance() != null, 300), "no race scene");
        Assert.Equal(RaceType.Endless, SingletonBase<RaceManager>.getInstance().raceInfo.raceType);
        GameServer.Player p = ServerPlayer();
        // The seeded 100 diamonds, less the second item's 10 and the third item's 30.
        Assert.Equal(100 - 10 - 30, p.Assets[1002]);
        Assert.Equal(0, p.Assets[1016]);                 // the endless key
        Assert.Equal(GameServer.Commands.ENDLESS_LEVEL, p.RaceLevel);
    }

    [Fact]
    public void TooFewDiamondsForTheItemsShowsTheCodesOwnMessage()
    {
        ServerPlayer().Assets[1002] = 20;
        OpenEndless();
        // The third item costs 30, which is more than the 20 diamonds set above.
        Run("click " + Item + "/_BuyBtn#3", "click " + Endless + "GoBtn");
        See("Cav_TipMessage/mainTxt: 钻石不足");
        Run("frames 30");
        // The refusal leaves the player in the homeland: no diamonds are spent and no race id is
        // set on the server.
        Assert.True(InHomeland());
        Assert.Equal(20, ServerPlayer().Assets[1002]);
        Assert.Equal(0, ServerPlayer().RaceId);
    }

    [Fact]
    public void RulesRabbitCoreAndRankButtons()
    {
        OpenEndless();
        Run("click " + Endless + "RuleBtn", "frames 2");
        Assert.Contains(Endless + "RulePanl", Show());
        Run("click " + Endless + "RulePopCloseBtn1", "frames 2");
        Assert.DoesNotContain(Endless + "RulePanl", Show());

        Run("click " + Endless + "RabbitBtn");
        See("Cav_RabbitNew/scroll/gridTrans/child1000/title: 小白兔");
        Run("click btnBack", "frames 10", "click " + Endless + "CoreBtn");
        See("Cav_NitroNew/scroll/gridTrans/child1000/name: 基础核心");
        Run("click btnBack", "frames 10", "click " + Endless + "RankViewBtn");
        See("Cav_RankNew/rankDescTxt");
        // The rank view has to appear in the dump and also become the current UI root type.
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.Rank, 60));
    }

    [Fact]
    public void CakeContestShowsTheRankingsAndLeadsToTheEndlessRun()
    {
        EnterHomeland();
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 600), "input stays off");
        Run("click btnCake");
        const string Cake = "HomelandWin/hang/Cav_Cake/";
        See(Cake + "rank/scroll/content/CakeRankItem(Clone)/nameTxt: Bolt Bunny");
        string screen = Show();
        Assert.Contains(Cake + "rank/scroll/content/CakeRankItem(Clone)/nameTxt#6: Demo", screen);
        Assert.Contains(Cake + "historyBestScore: 1200", screen);
        Assert.Contains(Cake + "boardTitle: 第一轮  第一组", screen);
        Assert.Contains(Cake + "timeLeft: 剩余时间：", screen);

        // The friends' contest: the player alone (no friends here).
        Run("click tabFriend/bgBtn");
        // The friend tab's click switches the match type; the list is only checked after that
        // switch.
        Assert.True(RunUntil(() => CakeReadyManager.getInstance().GetMatchType == RaceMatchType.Friend, 90));
        See(Cake + "rank/scroll/content/CakeRankItem(Clone)/nameTxt: Demo");
        Assert.DoesNotContain("CakeRankItem(Clone)#2", Show());

        Run("click " + Cake + "ruleBtn", "frames 2");
        Assert.Contains(Cake + "ruleView", Show());
        Run("click " + Cake + "ruleView/closeBtn", "click " + Cake + "goBtn");
        // The cake contest's go button opens the endless start screen again.
        See(Endless + "GoText: 出发");
    }
}
