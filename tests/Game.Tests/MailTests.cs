using System.Linq;
using UnityEngine;
using Xunit;

// The mailbox as a user plays it (GameSession), on the seeded player demo's mails (seed.json: two friend requests,
// three stamina gifts with two takes a day, a notice and two reward mails, a star request).
public class MailTests : GameSession
{
    const string Box = "Pop_upWin/hang/Cav_MailNew/";
    const string Cell = Box + "items/scroll/content/MailItemNew(Clone)/";
    const string TopBar = "Cav_TopBar/topBarGo/";

    // The home's mail button, then a tab.
    void OpenMail(string tab = null)
    {
        EnterHomeland();
        // The mail button only answers once the home's event handling is enabled.
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 300), "the home takes no input");
        Run("click bgMainPanel/btnMail", "frames 10");
        if (tab != null) Run("click " + tab, "frames 10");
    }

    /// <summary>
    /// Closed pop-ups keep their objects. Dropping the off-screen lines keeps their old texts from
    /// matching.
    /// </summary>
    string Screen() => string.Join("\n", Show().Split('\n').Where(l => !l.Contains("(off-screen)")));

    [Fact]
    public void MailOpensOnTheFullestTabAndTheTabsFollowTheData()
    {
        OpenMail();
        string s = Screen();
        // Three gifts is the most unread: the gift tab, its count and today's takes left.
        Assert.Contains(Cell + "title: Bunny\n", s);
        Assert.Contains(Cell + "content: 赠送了你萝卜", s);
        // Three unread gifts and two takes left for today.
        Assert.Contains(Box + "mailCountNum: x3", s);
        Assert.Contains(Box + "giftNumber: x2", s);
        Assert.Contains(Box + "tabs/tabUnlock/bg/apply remind", s);

        Run("click tabApply", "frames 10");
        s = Screen();
        Assert.Contains(Cell + "content: 请求添加你为好友", s);
        // The second request's row is numbered #2.
        Assert.Contains(Cell + "title#2: Hopper", s);
        Assert.Contains(Box + "mailCountNum: x2", s);

        // Ignore all on the star requests: the list is empty and says so.
        Run("click tabUnlock", "frames 10", "click allIgnoreBtn", "frames 10");
        s = Screen();
        Assert.Contains(Box + "noMailText: 没有收到任何消息", s);
        // Ignoring the requests removes them on the server, not only from the list.
        Assert.DoesNotContain(ServerPlayer("demo").Mails, m => m.Type == GameServer.MailState.UNLOCK);
    }

    [Fact]
    public void AnAcceptedFriendRequestMakesFriendsAnIgnoredOneDoesNot()
    {
        OpenMail("tabApply");
        // Once the first request is accepted, Hopper's request moves up to row #1.
        Run("click " + Cell + "agreeBtn#1", "frames 10");
        Assert.Contains(Cell + "title: Hopper", Screen());
        Run("click " + Cell + "ignoreBtn#1", "frames 10");
        Assert.DoesNotContain(Cell + "title", Screen());

        GameServer.Player demo = ServerPlayer("demo");
        Assert.Contains(ServerPlayer("bunny").PlayerId, demo.Friends);
        Assert.DoesNotContain(ServerPlayer("hopper").PlayerId, demo.Friends);
        Assert.Contains(demo.PlayerId, ServerPlayer("bunny").Friends);
        // An ignored request makes no friend on either side.
        Assert.Empty(ServerPlayer("hopper").Friends);
    }

    [Fact]
    public void StaminaGiftsAreTakenUpToTodaysLimit()
    {
        OpenMail();
        Run("click " + Cell + "agreeBtn#1", "frames 10");
        // One gift adds 2 action points: 30 → 32; the takes go 2 → 1.
        Assert.Contains(TopBar + "btnActionPoint/lbActionPoint: 32", Screen());
        Assert.Contains(Box + "giftNumber: x1", Screen());

        // Take all: one take is left today, so one of the two is taken and the other stays.
        Run("click allAgreeBtn", "frames 10");
        Assert.Contains(Cell + "title: Clover", Screen());
        Assert.DoesNotContain(Cell + "title#2", Screen());
        // Only one gift mail is left on the server.
        Assert.Single(ServerPlayer("demo").Mails, m => m.Type == GameServer.MailState.GIFT);
        // 30 + 2 + 2 = 34 after the two gifts taken.
        Assert.Equal(34, ServerPlayer("demo").StaminaAt);

        // The harmless mistake: no takes left today; the server says so and the gift stays.
        Run("click " + Cell + "agreeBtn#1", "frames 5");
        // The server's refusal shows as a fading tip, not as a pop-up.
        Assert.Contains("DynamicWin/tipsModule/_FadeTips/Tips: 今日领取次数已用完", Screen());
        Assert.Single(ServerPlayer("demo").Mails, m => m.Type == GameServer.MailState.GIFT);
    }

    [Fact]
    public void SystemMailsShowTheirTextAndGiveTheirRewardsAndAreReadOnClosing()
    {
        OpenMail("tabSystem");
        Run("click " + Cell + "bgButton#1", "frames 10");
        string s = Screen();
        Assert.Contains("Cav_MailDetail/TitleText: 公告", s);
        Assert.Contains("Cav_MailDetail/NoticeContentText: 5. 奖励通过邮件发放", s);
        Run("click acceptBtn", "frames 10");

        // The second system mail is a reward mail.
        Run("click " + Cell + "bgButton#2", "frames 10");
        s = Screen();
        Assert.Contains("Cav_MailDetail/items/rewardIcon(Clone)/_rewardTxt: x500", s);
        Assert.Contains("Cav_MailDetail/items/rewardIcon(Clone)/name#2: 钻石", s);
        Assert.Contains("Cav_MailDetail/RwdContentText: 领取奖励", s);
        Run("click acceptBtn", "frames 10");
        s = Screen();
        // The rewards: 5000 + 500 gold and 100 + 20 diamonds.
        Assert.Contains(TopBar + "btnGold/lbGold: 5500", s);
        Assert.Contains(TopBar + "btnDiamond/lbDiamond: 120", s);
        Assert.Equal(5500, ServerPlayer("demo").Assets[1001]);

        // The reward pop-up closes; closing the mailbox reports the read notice.
        Run("click Cav_PopReward/black", "frames 5", "click Cav_MailNew/black", "frames 10");
        // The read is only reported when the mailbox closes, so this waits for it.
        Assert.True(RunUntil(() => ServerPlayer("demo").Mails.Single(m => m.Title == "gm_notice").Read, 30));
    }

    // The rows are reused from tab to tab: a friend request's row that showed a notice before opens no mail on a tap.
    [Fact]
    public void ARowReusedFromTheSystemTabOpensNoSystemMail()
    {
        OpenMail("tabSystem");
        Run("click tabApply", "frames 10", "click " + Cell + "bgButton#1", "frames 10");
        Assert.DoesNotContain("Cav_MailDetail/TitleText", Screen());
    }

    [Fact]
    public void TakeAllRewardsLeavesTheNotices()
    {
        OpenMail("tabSystem");
        Run("click allAgreeBtn", "frames 10");
        string s = Screen();
        // Both reward mails are taken (gold 5000 → 5600). Only the notice is left, hence x1.
        Assert.Contains(TopBar + "btnGold/lbGold: 5600", s);
        Assert.Contains(Box + "mailCountNum: x1", s);
        Assert.Equal(120, ServerPlayer("demo").Assets[1002]);
    }

    [Fact]
    public void AStarRequestAnsweredGivesTheFriendAStar()
    {
        OpenMail("tabUnlock");
        Assert.Contains(Cell + "title: Clover", Screen());
        Run("click " + Cell + "agreeBtn#1", "frames 10");
        // The server records the helper for the friend's level 1002.
        Assert.Contains(ServerPlayer("demo").PlayerId, ServerPlayer("clover").LevelHelpers[1002]);
        Assert.DoesNotContain(Cell + "title", Screen());
    }
}
