using System;
using UnityEngine;
using Xunit;

// Welfare, activities, VIP cards and global quests as a user plays them (GameSession).
public class ActivityTests : GameSession
{
    /// <summary>
    /// Show() lines read "path: text" and the checks match substrings, so a path tail such as
    /// "checkInPanel/alreadyBtn" is enough.
    /// </summary>
    const string Act = "Pop_upWin/hang/Cav_SystemActivity/";

    /// <summary>
    /// A substring match on the whole dump: a short value can also match a longer one, hence the
    /// trailing "\n" in some checks.
    /// </summary>
    bool Shows(string text) => Show().Contains(text);

    // The homeland, once it takes input (after the guide's check on entering).
    void Home(string account = "demo")
    {
        EnterHomeland(account);
        Assert.True(RunUntil(() => UnityEngine.EventSystems.EventSystem.current != null, 120), "the homeland took no input");
    }

    void OpenWelfare(string account = "demo")
    {
        Home(account);
        Run("click welfareBtn");
        Assert.True(RunUntil(() => Shows(Act + "checkInPanel/content"), 120), "the welfare screen showed no check-in");
    }

    [Fact]
    public void CheckInTakesTodaysRewardOnce()
    {
        OpenWelfare();
        // Seeded gold is 5000 and day 1 pays 500, so 5500 is expected after the check-in.
        Assert.Contains(Act + "checkInPanel/day1/rwdItem/_rewardTxt: x500", Show());
        Assert.Contains(Act + "checkInPanel/checkInBtn", Show());

        Run("click checkInBtn");
        Assert.True(RunUntil(() => Shows(Act + "checkInPanel/alreadyBtn"), 60), "the check-in was not taken");
        string screen = Show();
        Assert.Contains(Act + "checkInPanel/day1/tick", screen);
        Assert.DoesNotContain(Act + "checkInPanel/checkInBtn", screen);
        Assert.Contains("lbGold: 5500", screen);
        // The button is gone after one check-in, so the second try is sent as a message straight
        // to the server.
        Assert.Equal(1, ServerPlayer().CheckInDays);

        // The server refuses a second check-in the same day, and gives nothing.
        Message_SystemActivity.SendCheckInGain();
        // Waits for any reply, then checks that neither the day count nor the 5500 gold moved.
        Run("frames 30");
        Assert.Equal(1, ServerPlayer().CheckInDays);
        Assert.Equal(5500, ServerPlayer().Assets[1001]);
    }

    int Stamina() => GameManager._Player.GetStamina().NowPoint;

    // Daily stamina: the meal of this hour is taken once; the check-in's daily quest gives its reward.
    [Fact]
    public void DailyStaminaAndTheCheckInQuestAreTaken()
    {
        OpenWelfare();
        Run("click checkInBtn", "frames 30", "click tab(Clone)#3");
        Assert.True(RunUntil(() => Shows(Act + "vitPanel/vit3/itemText: 夜宵体力"), 60), "no daily stamina");
        int before = Stamina();
        // Slots count from 0 and the panels from 1: slot 1 is "vit2".
        Run("click vitPanel/vit" + (ServerVitSlot() + 1) + "/gain/gainBtn");
        Assert.True(RunUntil(() => Stamina() == before + 50, 60), "the meal's stamina was not given");
        Assert.True(RunUntil(() => Shows(Act + "vitPanel/vit" + (ServerVitSlot() + 1) + "/already"), 60), "the meal is not shown taken");

        Run("click tab(Clone)#2");
        Assert.True(RunUntil(() => Shows("questItems/ItmeParent/quest(Clone)/iconName#2: 每日签到"), 60), "no daily quests");
        Run("click questItems/ItmeParent/quest(Clone)/gain/gainBtn");
        Assert.True(RunUntil(() => Shows("quest(Clone)/already/doneTime"), 60), "the quest reward was not taken");
        // 50 from the meal plus the check-in quest's 10.
        Assert.Equal(before + 60, Stamina());

        // Logged in again, the quest list keeps the reward taken.
        EnterHomeland();
        Assert.Equal(QuestInfo.QuestStatus.Received, QuestManager.Instance.GetDaylyQuest().Find(q => q.questId == 5).Status);
    }

    // An achievement's progress is the server's count (iceracer passed 1001-1003): 通过3个关卡 is done and pays out.
    [Fact]
    public void PassedLevelsFinishTheirQuest()
    {
        OpenWelfare("iceracer");
        Run("click tab(Clone)#4");
        // The "\n" keeps "3/3" from also matching a longer count such as "3/30".
        Assert.True(RunUntil(() => Shows("quest(Clone)/slider/sliderValueText: 3/3\n"), 60), "the passed levels' quest is not done");
        Run("click questItems/ItmeParent/quest(Clone)/gain/gainBtn");
        // Seeded 100 diamonds plus the quest's 20; the "\n" keeps 120 from matching "1200".
        Assert.True(RunUntil(() => Shows("btnDiamond/lbDiamond: 120\n"), 60), "the quest's 20 diamonds were not given");
        Assert.Equal(120, ServerPlayer("iceracer").Assets[1002]);
    }

    // The meal whose end hour is the first still ahead (seed dailyVitEndHours 14, 20, 24).
    static int ServerVitSlot()
    {
        // UTC hour: before 14 gives slot 0, 14 to 19 slot 1, 20 and after slot 2; at 15:00 UTC the
        // meal is "vit2".
        int h = DateTime.UtcNow.Hour;
        return h < 14 ? 0 : h < 20 ? 1 : 2;
    }

    // The week card's buy makes an order that is never paid: no card, no diamonds.
    [Fact]
    public void WeekCardBuyEndsUnpaid()
    {
        OpenWelfare();
        Run("click tab(Clone)#5");
        Assert.True(RunUntil(() => Shows(Act + "packagePanel/priceGo/price: 现价：¥30"), 60), "no week card");
        Run("click packagePanel/buyBtn", "frames 60");
        // No card and the 100 seeded diamonds untouched: the unpaid order changed nothing on
        // either side.
        Assert.Empty(ServerPlayer().VipDays);
        Assert.Equal(100, ServerPlayer().Assets[1002]);
        Assert.Contains("lbDiamond: 100", Show());
    }

    void OpenActivities()
    {
        Run("click activityBtn");
        // The title shows before the list arrives; waiting for a notice's button as well makes the
        // following click land.
        Assert.True(RunUntil(() => Shows(Act + "title: 公告") && Shows("notice(Clone)/goBtn"), 120), "no notices");
    }

    // A notice's link opens the screen it names: the welfare screen on its daily stamina.
    [Fact]
    public void NoticeLinkOpensWelfareStamina()
    {
        Home();
        OpenActivities();
        Run("click goBtn");
        Assert.True(RunUntil(() => Shows(Act + "title: 体力") && Shows(Act + "vitPanel/vit1"), 60), "the notice's link opened nothing");
    }

    // A target reached by checking in is gained once; the list then shows it taken.
    [Fact]
    public void TargetReachedByCheckInIsGained()
    {
        OpenWelfare();
        Run("click checkInBtn", "frames 30");
        OpenActivities();
        Run("click tab(Clone)#2");
        Assert.True(RunUntil(() => Shows("target(Clone)/rate: 1/1") && Shows("target(Clone)/gain"), 60), "no target to gain");
        Run("click target(Clone)/gain/gainBtn");
        Assert.True(RunUntil(() => Shows("target(Clone)/already"), 60), "the target was not gained");
        // 5000 seeded, 500 from the check-in, 300 from the target.
        Assert.Contains("lbGold: 5800", Show());
        Assert.Contains(101, ServerPlayer().TargetsGained);
    }

    // A gold package costs 50 diamonds: bought twice, the third buy is refused with the reason and nothing changes.
    [Fact]
    public void GoldPackageIsBoughtWithDiamondsWhileTheyLast()
    {
        Home();
        OpenActivities();
        Run("click tab(Clone)#3");
        Assert.True(RunUntil(() => Shows(Act + "packagePanel/des: 大量金币"), 60), "no gold package");
        Run("click packagePanel/buyBtn");
        // One package: gold 5000 to 10000, diamonds 100 to 50.
        Assert.True(RunUntil(() => Shows("lbGold: 10000") && Shows("lbDiamond: 50"), 60), "the package was not bought");
        // The frames between clicks let each reply arrive before the next buy; the second buy
        // takes the diamonds to 0 and the third is refused.
        Run("click packagePanel/buyBtn", "frames 30", "click packagePanel/buyBtn", "frames 30");
        Assert.Equal(0, ServerPlayer().Assets[1002]);
        Assert.Equal(15000, ServerPlayer().Assets[1001]);
        Assert.Contains("lbGold: 15000", Show());
        Assert.Contains("DynamicWin/serverModule/text: 钻石不足\n", Show());
    }

    const string Vip = "Pop_upWin/hang/Cav_VipFirstView";

    /// <summary>
    /// A closed view can stay in the dump marked "  (off-screen)", so its price alone does not
    /// prove it shows.
    /// </summary>
    bool VipShown() => Shows(Vip + "/card2/price2: 现价：¥30") && !Shows(Vip + "  (off-screen)");

    // The first VIP view opens from the home card button and closes; its week card buy ends unpaid and closes it.
    [Fact]
    public void VipFirstViewOpensClosesAndItsBuyEndsUnpaid()
    {
        Home();
        Run("click weekCardBtn");
        Assert.True(RunUntil(() => VipShown() && Shows(Vip + "/card1/price1: 现价：¥98"), 60), "no first VIP view");
        Run("click CloseBtn");
        Assert.True(RunUntil(() => !VipShown(), 30), "the view did not close");

        Run("click weekCardBtn");
        Assert.True(RunUntil(VipShown, 60), "the view did not open again");
        Run("click buyBtn2");
        Assert.True(RunUntil(() => !VipShown(), 30), "the buy did not close the view");
        Run("frames 30");
        Assert.Empty(ServerPlayer().VipDays);
        Assert.Contains("lbDiamond: 100", Show());
    }

    const string Quest = "Pop_upWin/hang/Cav_Quest/";

    // Global quests: the quests in progress with the player's count of check-ins; a finished one raises the level.
    // (The home opens them from the 3D "btn_home_quest", MainScene.OnHomeObjClick -> GameHomeland.OnQuestEnter.)
    [Fact]
    public void GlobalQuestsShowProgressAndClose()
    {
        OpenWelfare();
        Run("click checkInBtn", "frames 30");
        GameHomeland.Ghl.OnQuestEnter();
        Assert.True(RunUntil(() => Shows(Quest + "main/lvText"), 60), "no global quests" + Show());
        string screen = Show();
        Assert.Contains(Quest + "main/lvText: 等级:2", screen);
        Assert.Contains(Quest + "main/item1/mainLayout/iconText: 小有名气", screen);
        Assert.Contains(Quest + "main/item2/mainLayout/iconText: 初出茅庐", screen);     // won levels: none yet
        Assert.Equal(1, ServerPlayer().CheckInTotal);
        Run("click back");
        // Closing either removes the view or leaves it marked off-screen; both count as closed.
        Assert.True(RunUntil(() => !Shows(Quest + "main/lvText") || Shows("Cav_Quest  (off-screen)"), 30), "the quests did not close");
    }

    // A won level advances the "race" quest: the server's 1552 push after the result (3002), shown in the result's
    // second page (RaceResultPanel's quest view, GlobalQuestViewInRace) with the progress before and after the race.
    [Fact]
    public void WonLevelShowsTheRaceQuestProgressInTheResult()
    {
        EnterHomeland("racer");
        Message_Level.SendLevelEnterMessage(1001, RaceType.PVE);
        Assert.True(RunUntil(() => RaceScene.getInstance() != null && RaceScene.getInstance().raceInfo.raceState == RaceState.Racing, 1800), "no race");
        Run("click btnStart");
        const string Page = "Cav_RaceResultBuffer/winSecond/result/quest/main/";
        Assert.True(RunUntil(() => Shows("winFirst/FirstBlackBg"), 1500), "no result");
        // The first click on the black background only passes the first result page; the second, 5
        // frames later, opens the quest page.
        Run("click winFirst/FirstBlackBg", "frames 5", "click winFirst/FirstBlackBg");
        Assert.True(RunUntil(() => Shows(Page + "item3/slider/valueText: 1/3"), 300), "no race quest in the result");
        string screen = Show();
        Assert.Contains(Page + "item3/mainLayout/iconText: 初出茅庐", screen);
        Assert.Contains(Page + "item3/mainLayout/normalBg/normalTitle: 通过3个关卡", screen);
        // The check-in quest stays at 0/1: only the race quest moves with a won level.
        Assert.Contains(Page + "item1/slider/valueText: 0/1", screen);              // the check-in quest: not advanced
        Assert.Equal(1, ServerPlayer("racer").GlobalQuestRaceWins);
    }

    // A chapter gift (QuestChapterPackageGain, the chapter-gift item's gain) is given once, and only for an open chapter.
    [Fact]
    public void ChapterGiftIsGivenOnceForAnOpenChapter()
    {
        Home();
        // Chapter 2 is not open: nothing is given and the diamonds stay at 100.
        Message_SystemActivity.SendChapterPackageGain(2);
        Run("frames 20");
        Assert.Equal(100, ServerPlayer().Assets[1002]);
        Message_SystemActivity.SendChapterPackageGain(1);
        Assert.True(RunUntil(() => Shows("lbGold: 5500"), 30), "the open chapter's gift was not given");
        // A second gift for chapter 1 gives nothing: gold stays at 5000 plus the one 500.
        Message_SystemActivity.SendChapterPackageGain(1);
        Run("frames 20");
        Assert.Equal(5500, ServerPlayer().Assets[1001]);
    }
}
