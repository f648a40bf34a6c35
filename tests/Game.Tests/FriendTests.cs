using System.Linq;
using UnityEngine;
using Xunit;

// Friends, invitations and gift codes as a user plays them (GameSession), on the seeded player demo (seed.json: friends
// Clover and Maple; Maple entered demo's invite code and has won 12 stars).
public class FriendTests : GameSession
{
    const string Win = "Pop_upWin/hang/Cav_FriendNew/";
    const string Cell = Win + "listPanel/listItems/scroll/content/FriendItemNew(Clone)/";
    const string AddCell = Win + "addPanel/addListItems/scroll/content/FriendItemNew(Clone)/";
    const string Tip = "DynamicWin/tipsModule/_FadeTips/Tips: ";

    // The homeland, ready for input.
    void Home()
    {
        EnterHomeland();
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 300), "the home takes no input");
    }

    void OpenFriends(string tab = null)
    {
        Home();
        Run("click btnFriend", "frames 10");
        if (tab != null) Run("click " + tab, "frames 10");
    }

    /// <summary>
    /// Lines marked "(off-screen)" are dropped, so asserts only see what a user could see.
    /// </summary>
    string Screen() => string.Join("\n", Show().Split('\n').Where(l => !l.Contains("(off-screen)")));

    // Stamina mails that reached a player from demo: 0 a gift, 1 an ask.
    int[] VitMails(string account) => ServerPlayer(account).Mails.Where(m => m.Type == GameServer.MailState.GIFT && m.From == ServerPlayer("demo").PlayerId).Select(m => m.Give).ToArray();

    [Fact]
    public void FriendsGetStaminaGivenAndAskedOneAndAll()
    {
        OpenFriends();
        string s = Screen();
        Assert.Contains(Cell + "playerName: Clover", s);
        Assert.Contains(Cell + "playerName#2: Maple", s);
        // The count is friends over the limit.
        Assert.Contains(Win + "friendCount: 2/50", s);

        // Give Clover stamina: his button turns to given; then give all reaches only Maple, ask all reaches both.
        Run("click " + Cell + "vitBtn#1", "frames 10");
        // Once given, the cell's button becomes the "can not" one.
        Assert.Contains(Cell + "canNotBtn", Screen());
        Assert.Equal(new[] { 0 }, VitMails("clover"));
        Run("click giveAllBtn", "frames 10", "click askAllBtn", "frames 10");
        // Clover holds a single gift, because give all skipped him after his own give.
        Assert.Equal(new[] { 0, 1 }, VitMails("clover"));
        Assert.Equal(new[] { 0, 1 }, VitMails("maple"));
    }

    [Fact]
    public void AddingAFriendByListOrIdSendsARequestAndAnUnknownIdIsRefused()
    {
        OpenFriends("addListBtn");
        Assert.Contains(AddCell + "playerName: Racer", Screen());       // the seed's first player who is not a friend
        Run("click " + AddCell + "addBtn#1", "frames 10");
        Assert.Contains(Tip + "申请成功", Screen());
        // A request reaches the other player as an APPLY mail from demo.
        Assert.Contains(ServerPlayer("racer").Mails, m => m.Type == GameServer.MailState.APPLY && m.From == ServerPlayer("demo").PlayerId);

        // The short id is what a user types to find a player.
        Run("type nameInput " + ServerPlayer("hopper").ShortId, "click addPanel/addBtn", "frames 10");
        Assert.Contains(ServerPlayer("hopper").Mails, m => m.Type == GameServer.MailState.APPLY);

        // The harmless mistake: an id nobody has; the server's word for it shows.
        Run("type nameInput 99999", "click addPanel/addBtn", "frames 10");
        Assert.Contains(Tip + "未查询到该玩家", Screen());
    }

    [Fact]
    public void AFriendIsDeletedAfterTheConfirmTip()
    {
        OpenFriends("deleteBtn");
        // The delete tab shows a delete button on each cell; #1 is Clover's.
        Run("click " + Cell + "deleteBtn#1", "frames 10");
        Assert.Contains("Cav_TipMessage/mainTxt: 确定删除", Screen());
        // The right button confirms the deletion.
        Run("click rightBtn", "frames 10");
        string s = Screen();
        Assert.Contains(Cell + "playerName: Maple", s);
        Assert.Contains(Win + "friendCount: 1/50", s);
        // The deletion is removed from both players' friend lists.
        Assert.DoesNotContain(ServerPlayer("clover").PlayerId, ServerPlayer("demo").Friends);
        Assert.DoesNotContain(ServerPlayer("demo").PlayerId, ServerPlayer("clover").Friends);
    }

    const string Invite = "Pop_upWin/hang/Cav_InviteFrd/";
    const string TopBar = "Cav_TopBar/topBarGo/";

    [Fact]
    public void AnInvitedFriendsEarnedBoxGivesItsRewardsOnce()
    {
        Home();
        Run("click btnInvite", "frames 30");
        Assert.Contains(Invite + "Gride/friendItem(Clone)/Name: Maple", Screen());
        // Maple has 12 stars: the first box (10 stars) is earned.
        Run("click box1/BoxBtn", "frames 10");
        Assert.Contains(TopBar + "btnDiamond/lbDiamond: 120", Screen());
        // Taken boxes are kept as "playerId:box".
        Assert.Contains(ServerPlayer("maple").PlayerId + ":1", ServerPlayer("demo").InviteBoxesTaken);
        Run("click box1/BoxBtn", "frames 10");
        // The second click on the same box gives nothing, so the diamonds stay at 120.
        Assert.Equal(120, ServerPlayer("demo").Assets[1002]);
    }

    [Fact]
    public void AFriendsInviteCodeGivesTheRepayRewardAndTheInviteIsShared()
    {
        Home();
        Run("click btnInvite", "frames 30", "click RepayBtn", "frames 10");
        string s = Screen();
        Assert.Contains(Invite + "RepayPanel/reward1/_rewardTxt: x20", s);
        Assert.Contains(Invite + "RepayPanel/reward2/_rewardTxt: x500", s);
        // A code is digits: letters get the code's own message and are not sent.
        Run("type InputCode abc", "click OkBtn", "frames 5");
        Assert.Contains(Tip + "请输入好友的名字或ID", Screen());
        Run("type InputCode " + ServerPlayer("bunny").ShortId, "click OkBtn", "frames 10");
        s = Screen();
        // Once a code has been entered, the repay button is gone.
        Assert.DoesNotContain(Invite + "RepayBtn", s);
        // reward2's x500 adds to the gold.
        Assert.Contains(TopBar + "btnGold/lbGold: 5500", s);
        Assert.Equal(ServerPlayer("bunny").PlayerId, ServerPlayer("demo").InvitedBy);

        // The invite button shares the code through ShareSDK; the first share's reward follows.
        Run("click InviteBtn", "frames 30");
        Assert.Contains(Tip + "分享成功", Screen());
        // The first share is recorded on the server along with its diamonds.
        Assert.True(ServerPlayer("demo").Shared);
        Assert.Equal(150, ServerPlayer("demo").Assets[1002]);
    }

    [Fact]
    public void AGiftCodeGivesItsRewardOnceAndAnEmptyOneIsNotSent()
    {
        Home();
        // Confirm is clicked with the input left empty: only the tip shows.
        Run("click btnInvtCode", "frames 10", "click confirm", "frames 5");
        Assert.Contains(Tip + "邀请码已使用", Screen());
        Run("type codeInput RABBIT2026", "click confirm", "frames 10");
        Assert.Contains(TopBar + "btnGold/lbGold: 5300", Screen());
        // The reward pop-up is closed and the same code sent again; the gold stays at 5300.
        Run("click Cav_PopReward/black", "frames 5", "click confirm", "frames 10");
        Assert.Equal(5300, ServerPlayer("demo").Assets[1001]);
        Run("click closeBtn", "frames 5");
        Assert.DoesNotContain("Cav_PopInvt/codeInput", Screen());
    }

    [Fact]
    public void TheRaceResultsShareWindowSharesAScreenshotAndTheDailyRewardFollows()
    {
        // The server runs in-process on its own threads, so its world is changed only under its
        // lock.
        lock (server.World) ServerPlayer().Shared = true;       // shared before, not yet today
        Home();
        string oldDefault = GlobalConstant.SERVER_DEFAULT;
        // A static that is shared across tests, so the finally block puts it back even when an
        // assert fails.
        GlobalConstant.SERVER_DEFAULT = server.BaseUrl;         // the share background's address: this server
        try
        {
            // The result panel's share button, as RaceResultSharePanel.ShowShareWin does it with the player's score.
            new GameObject("sharePanel").AddComponent<RaceResultSharePanel>().CreateShareWin("Demo", "1234");
            Run("frames 10");
            Assert.Contains("Share_Win/RaceShare/Title: Demo\n", Screen());
            // 60 frames give time for the screenshot to be written and the share to complete.
            Run("click WechatCmuBtn", "frames 60");
            Assert.Contains(Tip + "分享失败", Screen());     // the code's word for a daily share (tip_share_display_2)
            Assert.Contains(TopBar + "btnGold/lbGold: 5100", Screen());
            Assert.True(System.IO.File.Exists(GlobalConstant.SCREENSHOT_FOLDER + "ScreenShot.png"));
        }
        finally
        {
            GlobalConstant.SERVER_DEFAULT = oldDefault;
        }
    }
}
