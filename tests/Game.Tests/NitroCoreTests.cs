/*
 * Drives the client through the nitro-core screens by clicking named UI paths and reading the text
 * dump from Show(), then checks the server-side player for the effect. OpenCores enters the
 * homeland, waits until input is enabled and opens the list. Item finds a core's row by its
 * displayed name, so the tests do not depend on row order. Price and upgrade checks are read from
 * the gold label and from the server's CoreFatigue and CoreLevels maps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The nitro cores as a user plays them (GameSession): the list, buy, wear, the detail with upgrade.
public class NitroCoreTests : GameSession
{
    const string Detail = "HomelandWin/hang/Cav_RabbitUpgrade/";

    void OpenCores()
    {
        EnterHomeland();
        Assert.True(RunUntil(() => GameManager.CurrEvent.enabled, 600), "input stays off");
        Run("click btnCore", "frames 10");
    }

    /// <summary>
    /// A core with no entry in CoreLevels counts as level 1, so a core that has never been upgraded
    /// reads 1 rather than throwing.
    /// </summary>
    int CoreLevel()
    {
        int level;
        return ServerPlayer().CoreLevels.TryGetValue(1, out level) ? level : 1;
    }

    void See(string text)
    {
        Assert.True(RunUntil(() => Show().Contains(text), 90), "not shown: " + text);
    }

    // The list item (child10NN) that shows the core with this name.
    string Item(string name)
    {
        // First throws when no row shows the name, which fails the test at this point; a row
        // ending "/name: 基础核心" under child1000 yields the path up to ".../child1000".
        string line = Show().Split('\n').First(l => l.Contains("/gridTrans/child") && l.EndsWith("/name: " + name));
        return line.Substring(0, line.IndexOf("/name"));
    }

    [Fact]
    public void BuyACoreThenWearIt()
    {
        OpenCores();
        string core = Item("生存核心");
        See(core + "/bottomBtn/buyNode/price1: 1000");
        Run("click " + core + "/bottomBtn", "frames 5");
        See("Cav_TipMessage/priceTxt: x1000");
        Run("click rightBtn");
        // The 1000 price leaves 4000 on the gold label, so the purchase was charged once.
        See("btnGold/lbGold: 4000");
        See("Cav_PopReward/items/item1/name: 生存核心");
        Run("click Cav_PopReward/black", "frames 5");
        See(core + "/lvText: LV.1");
        Assert.True(ServerPlayer().CoreFatigue.ContainsKey(2));

        Run("click " + core + "/bigBtn", "frames 5");
        See(core + "/isUsed");
        Assert.Equal(2, ServerPlayer().WornCore);
    }

    [Fact]
    public void TooLittleGoldShowsTheCodesOwnMessage()
    {
        // This is set before the homeland is entered, and 500 is below the core's 1000 price.
        ServerPlayer().Assets[1001] = 500;
        OpenCores();
        Run("click " + Item("生存核心") + "/bottomBtn", "frames 5");
        See("Cav_TipMessage/mainTxt: 金币不足");
        Assert.False(ServerPlayer().CoreFatigue.ContainsKey(2));
    }

    [Fact]
    public void DetailUpgradesTheCore()
    {
        OpenCores();
        Run("click " + Item("基础核心") + "/bigBtn", "frames 10");
        See(Detail + "NameText: 基础核心");
        See(Detail + "upgrade/UpgradeText: 100");
        Run("click UpgradeBtn");
        See(Detail + "LvText: 2星");
        // The upgrade's cost of 100 takes the gold label from 5000 to 4900.
        See("btnGold/lbGold: 4900");
        Assert.Equal(2, ServerPlayer().CoreLevels[1]);
    }

    [Fact]
    public void BlackTecOpensFromTheCoreDetail()
    {
        OpenCores();
        Run("click " + Item("基础核心") + "/bigBtn", "frames 10");
        Run("click corePanel/blackTec/BestWishBlackCoreBtn", "frames 5");
        See("Cav_RabbitBestWish/TitleText: 核心科技\n");
        See("Cav_RabbitBestWish/LevelText: 1\n");
        See("Cav_RabbitBestWish/NextLevelText: 2\n");
    }

    // Too little gold for a core upgrade: the code's own path for gold is its message, not the guide; nothing is sent.
    [Fact]
    public void UpgradeWithTooLittleGoldShowsTheCodesMessage()
    {
        ServerPlayer().Assets[1001] = 50;
        OpenCores();
        Run("click " + Item("基础核心") + "/bigBtn", "frames 10");
        Run("click UpgradeBtn");
        See("Cav_TipMessage/mainTxt: 金币不足");
        // The unchanged 50 and level 1 show that no upgrade request reached the server.
        Assert.Equal(50, ServerPlayer().Assets[1001]);
        Assert.Equal(1, CoreLevel());
    }

    // The lose page's "get stronger" core link: UIRootType.Core, which the code maps to the core list.
    [Fact]
    public void GetStrongerCoreLinkOpensTheCoreList()
    {
        EnterHomeland("racer");
        Message_Level.SendLevelEnterMessage(1001, RaceType.PVE);
        Assert.True(RunUntil(() => RaceScene.getInstance() != null && RaceScene.getInstance().raceInfo.raceState == RaceState.Racing, 1800), "no race");
        RaceInfo race = RaceScene.getInstance().raceInfo;
        Run("click btnStart");
        // Leaving one second on the clock lets the race run out of time and end lost, which brings
        // up the lose page.
        race.remainTime = 1f;
        Assert.True(RunUntil(() => Show().Contains("stronger") || Show().Contains("lose/StrongerBtn"), 1500), "no result");
        Run("click lose/StrongerBtn", "frames 5", "click stronger/coreBtn");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.Core, 900), "the cores did not open");
        See("Cav_NitroNew/scroll/gridTrans/child1000/name: 基础核心");
    }
}
