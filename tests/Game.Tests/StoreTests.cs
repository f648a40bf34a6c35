using UnityEngine;
using Xunit;

// The store, the mall, first recharge and packages as a user plays them (GameSession). Real money never pays.
public class StoreTests : GameSession
{
    const string TopBar = "Cav_TopBar/topBarGo/";
    const string Store = "Pop_upWin/hang/Cav_Store/";

    void Home(int diamonds = -1)
    {
        if (diamonds >= 0)
            lock (server.World)
                ServerPlayer().Assets[1002] = diamonds;
        EnterHomeland("demo");
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 600), "the homeland takes no input");
    }

    void Click(string path, string until)
    {
        Run("click " + path);
        Assert.True(RunUntil(() => Show().Contains(until), 60), "after " + path + " no " + until + "\n" + Show());
    }

    int ServerAsset(int code)
    {
        lock (server.World)
            return server.World.Asset(ServerPlayer(), code);
    }

    [Fact]
    public void GoldPageBuysGoldWithDiamonds()
    {
        Home();
        Click("btnGold", Store + "tabs/active2/txt: 金币");
        Assert.Contains(Store + "grid/child1000/buyNum: x1000", Show());
        Assert.Contains(Store + "grid/child1000/btnBuy/buyCountTxt: 10", Show());

        Click("child1000/btnBuy", TopBar + "btnGold/lbGold: 6000");
        Assert.Contains(TopBar + "btnDiamond/lbDiamond: 90", Show());
        Assert.Equal(6000, ServerAsset(1001));
        Assert.Equal(90, ServerAsset(1002));
    }

    [Fact]
    public void StaminaPageBuysStamina()
    {
        Home();
        Click("btnActionPoint", Store + "tabs/active3/txt: 体力");
        Click("child1000/btnBuy", TopBar + "btnActionPoint/lbActionPoint: 50");
        Assert.Contains(TopBar + "btnDiamond/lbDiamond: 80", Show());
    }

    [Fact]
    public void TooFewDiamondsShowTheCodesMessageAndBuyNothing()
    {
        Home(diamonds: 5);
        Click("btnGold", Store + "grid/child1000");
        Click("child1000/btnBuy", "Cav_TipMessage/mainTxt: 钻石不足");
        Assert.Contains(TopBar + "btnGold/lbGold: 5000", Show());
        Assert.Equal(5, ServerAsset(1002));
    }

    [Fact]
    public void DiamondAndBadgePagesListTheServersOffersAndRealMoneyEndsUnpaid()
    {
        Home();
        Click("btnDiamond", Store + "grid/child1001/buyNum: x300");
        Assert.Contains(Store + "grid/child1001/btnBuy/buyCountTxt: 30.00", Show());
        Assert.Contains(Store + "grid/child1001/bonus/bonusCountTxt: 30", Show());

        // The order is made; no payment ever comes, the waiting layer stays and nothing is granted.
        Click("child1000/btnBuy", "DynamicWin/loadingModule/secondLayer");
        Run("frames 30");
        Assert.Contains(TopBar + "btnDiamond/lbDiamond: 100", Show());
        Assert.Equal(100, ServerAsset(1002));

        Click("tabs/tab1", Store + "grid/child1000/buyNum: x10");
        Assert.Contains(Store + "tabs/active1/txt: 徽章", Show());
    }

    [Fact]
    public void MallSellsAtTheDiscountUpToTheDailyLimit()
    {
        const string Good = "Cav_Mall/grid/child1000/";
        Home();
        Click("btnMall", Good + "btnDiscount/txt2: 400");
        Assert.Contains("Cav_Mall/tabs/tab3/acGo/txt: 热卖", Show());
        Assert.Contains(Good + "limit/tipLimitTxt: 0/2", Show());

        Click("child1000/btnDiscount", Good + "limit/tipLimitTxt: 1/2");
        Assert.Contains(TopBar + "btnGold/lbGold: 4600", Show());
        Run("click Cav_PopReward/black", "frames 5");
        Click("child1000/btnDiscount", Good + "btnInactive/txt");
        Assert.Contains(TopBar + "btnGold/lbGold: 4200", Show());
        lock (server.World)
            Assert.Equal(10, ServerPlayer().StartItems[1]);

        // The rabbits' tab: a hot good at its full price, too dear for the player's diamonds.
        Click("tabs/tab2/inGo", Good + "btnNormal/txt: 200");
        Assert.Contains(Good + "hot", Show());
        Click("child1000/btnNormal", "Cav_TipMessage/mainTxt: 钻石不足");
    }

    [Fact]
    public void FirstRechargeShowsTheLoginsPackageAndItsBuyEndsUnpaid()
    {
        const string Fr = "Pop_upWin/hang/Cav_FirstRecharge/";
        Home();
        Click("btnFirstRecharge", Fr + "title: 首充礼包");
        Assert.Contains(Fr + "buyBtn/cost: 6", Show());
        Assert.Contains("icon(Clone)/name: 钻石", Show());

        Click("Cav_FirstRecharge/buyBtn", "DynamicWin/loadingModule/secondLayer");
        Run("frames 30");
        Assert.Contains(Fr + "title", Show());
        Assert.Contains(TopBar + "btnDiamond/lbDiamond: 100", Show());
        Assert.Equal(100, ServerAsset(1002));
    }

    [Fact]
    public void ARecommendedPackageShowsOnTheWayHomeAndIsBoughtWithDiamonds()
    {
        EnterHomeland("shopper");
        Assert.True(RunUntil(() => Show().Contains("icon(Clone)/_rewardTxt: x5000"), 120), "no recommended package");
        Assert.Contains("Cav_RecommendBuy/bigPanel/des: 大量金币", Show());
        Assert.Contains("Cav_RecommendBuy/bigPanel/priceGo/price: 现价：¥50", Show());
        // Bought with diamonds (BuyResPacket 2005): the offer closes, the package opens.
        Click("bigPanel/buyBtn", "Cav_PopReward/title: 礼包已打开");
        Assert.Contains("Cav_RecommendBuy/bigPanel/des: 大量金币  (off-screen)", Show());
        Assert.Contains(TopBar + "btnGold/lbGold: 10000", Show());
        Assert.Contains(TopBar + "btnDiamond/lbDiamond: 50", Show());
        lock (server.World)
            Assert.Equal(50, server.World.Asset(ServerPlayer("shopper"), 1002));
    }
}
