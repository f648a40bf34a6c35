/*
 * Every test starts from OpenRabbits and then drives the list through paths read off Show(): Item
 * turns a rabbit's title into its list item's path, and See polls for a text because replies
 * arrive a few frames later. Each step is checked twice, on screen and in the server's player
 * record, where gold is asset 1001, diamonds asset 1002 and rabbits are keyed by id. The default
 * account starts with 5000 gold, so prices show up as plain differences.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rabbits as a user plays them (GameSession): the list, choose, buy, the detail with upgrade, avatars, best wish.
public class RabbitTests : GameSession
{
    /// <summary>
    /// Path prefix of the rabbit detail view in Show()'s output.
    /// </summary>
    const string Detail = "HomelandWin/hang/Cav_RabbitUpgrade/";

    void OpenRabbits()
    {
        EnterHomeland();
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 600), "input stays off");
        Run("click btnRabbit", "frames 10");
    }

    // Waits (a few frames) until the screen shows the text: replies come back over HTTP.
    void See(string text)
    {
        // Gives up after 90 frames and names the missing text in the failure.
        Assert.True(RunUntil(() => Show().Contains(text), 90), "not shown: " + text);
    }

    // The list item (child10NN) that shows the rabbit with this title.
    string Item(string title)
    {
        // First throws when no list line ends with that title; matching the end keeps a title that
        // is the tail of another from matching. For "A/gridTrans/child1002/title: X" the result is
        // "A/gridTrans/child1002".
        string line = Show().Split('\n').First(l => l.Contains("/gridTrans/child") && l.EndsWith("/title: " + title));
        return line.Substring(0, line.IndexOf("/title"));
    }

    [Fact]
    public void BuyALockedRabbitThenChooseItForTheRace()
    {
        OpenRabbits();
        string grey = Item("小灰兔");
        See(grey + "/bottomBtn/buyNode/price1: 200");

        Run("click " + grey + "/bottomBtn", "frames 5");
        See("Cav_TipMessage/priceTxt: x200");
        Run("click rightBtn", "frames 10");
        // 5000 gold less the 200 price.
        See("btnGold/lbGold: 4800");
        See("Cav_PopReward/items/item1/name: 小灰兔");
        Run("click Cav_PopReward/black", "frames 5");
        // The path is read again after the purchase, so the next checks follow whichever list
        // child now shows the title.
        grey = Item("小灰兔");
        See(grey + "/lvText: LV.1");
        // The bought rabbit is id 2 on the server; choosing it for the race sets OnRaceRabbit to
        // the same id.
        Assert.True(ServerPlayer().Rabbits.ContainsKey(2));

        Run("click " + grey + "/bigBtn", "frames 10");
        See(grey + "/isUsed");
        Assert.Equal(2, ServerPlayer().OnRaceRabbit);
    }

    [Fact]
    public void TooLittleGoldShowsTheCodesOwnMessage()
    {
        // Set before the screen opens, so the list loads with 150 gold, below the 200 price.
        ServerPlayer().Assets[1001] = 150;
        OpenRabbits();
        Run("click " + Item("小灰兔") + "/bottomBtn", "frames 5");
        See("Cav_TipMessage/mainTxt: 金币不足");
        Assert.False(ServerPlayer().Rabbits.ContainsKey(2));
        Assert.Equal(150, ServerPlayer().Assets[1001]);
    }

    [Fact]
    public void DetailUpgradesAndGoesToTheNextRabbit()
    {
        OpenRabbits();
        Run("click " + Item("小白兔") + "/cloth/clothBtn", "frames 10");
        See(Detail + "LvText: 1星");
        See(Detail + "upgrade/UpgradeText: 100");

        // The upgrade costs the 100 shown: level goes from 1 to 2, gold from 5000 to 4900, and the
        // next cost shown is 200.
        Run("click UpgradeBtn", "frames 10");
        See(Detail + "LvText: 2星");
        Assert.Equal(2, ServerPlayer().Rabbits[1].Level);
        See(Detail + "upgrade/UpgradeText: 200");
        See("btnGold/lbGold: 4900");

        // RightBtn steps to the next rabbit, which is not owned and so shows its buy price;
        // LeftBtn steps back.
        Run("click RightBtn", "frames 5");
        See(Detail + "NameText: 小灰兔");
        See(Detail + "buy/DiamondText: 200");
        Run("click LeftBtn", "frames 5");
        See(Detail + "NameText: 小白兔");
    }

    [Fact]
    public void AvatarPreviewBuyAndDress()
    {
        OpenRabbits();
        Run("click " + Item("小白兔") + "/cloth/clothBtn", "frames 10");
        Run("click AvlistItem(Clone)/AVdetailResponse#2", "frames 5");
        See(Detail + "avatar/BtnView/buy/AfterMoney: x100");

        Run("click BuyBtnItem", "frames 5", "click rightBtn", "frames 10");
        // The avatar's 100 diamonds bring the shown balance to 0.
        See("btnDiamond/lbDiamond: 0");
        Assert.Contains(102, ServerPlayer().Rabbits[1].Avatars);
        See("Cav_PopReward/items/item1/name: 骑士小白兔");
        See("Cav_PopReward/title: 购买成功\n");                // the pop-up's icon has no skill text: an avatar has no des
        Run("click Cav_PopReward/black", "frames 5");

        Run("click AvlistItem(Clone)/AVdetailResponse#2", "frames 5", "click DressBtnItem", "frames 10");
        See(Detail + "avatar/BtnView/dressed");
        // Dressing sets NowAvatar to the same id 102 that the purchase added.
        Assert.Equal(102, ServerPlayer().Rabbits[1].NowAvatar);
    }

    [Fact]
    public void BestWishOpensAndCloses()
    {
        OpenRabbits();
        Run("click " + Item("小白兔") + "/cloth/clothBtn", "frames 10");
        Run("click BestWishBlackCoreBtn", "frames 5");
        See("Cav_RabbitBestWish/TitleText: 兔子祝福\n");
        See("Cav_RabbitBestWish/LevelText: 1\n");
        Run("click Cav_RabbitBestWish/Close", "frames 5");
        // Closing leaves the view in place but off-screen, so the check looks for that mark rather
        // than for the text's absence.
        See("Cav_RabbitBestWish/LevelText: 1  (off-screen)");
    }

    [Fact]
    public void OneClickUpgradeForRealMoneyEndsUnpaid()
    {
        OpenRabbits();
        Run("click " + Item("小白兔") + "/cloth/clothBtn", "frames 10");
        Assert.Contains(Detail + "OneKeyMoneyText: 一键升级：6", Show());
        // The order is made (10000), the payment never comes: the pay layer stays, the rabbit stays at level 1.
        Run("click OneClickUpgradeBtn", "frames 30");
        See("DynamicWin/loadingModule/secondLayer");
        // Nothing is charged while the payment is outstanding: level 1 and 5000 gold remain.
        Assert.Equal(1, ServerPlayer().Rabbits[1].Level);
        Assert.Equal(5000, ServerPlayer().Assets[1001]);
    }
}
