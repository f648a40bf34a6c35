using UnityEngine;
using Xunit;

// Tips, confirm dialogs, reward and where-to-get pop-ups, info pop-ups and audio, as the homeland shows them (GameSession).
public class TipsTests : GameSession
{
    const string Tip = "Pop_upWin/hang/Cav_TipMessage/";
    const string Guide = "Pop_upWin/hang/Cav_PopGuide/layout/";

    /// <summary>
    /// On-screen text is looked up by its id, so the checks follow the language table.
    /// </summary>
    static string Word(string id) => ExtensionFunction.GetLanguage(id);

    // An object on screen: active and not moved out of sight (how the game hides a closed canvas).
    bool OnScreen(string path)
    {
        // Each line of Show() is one object; an off-screen line does not count as shown.
        foreach (string line in Show().Split('\n'))
            if (line.Contains(path) && !line.Contains("(off-screen)"))
                return true;
        return false;
    }

    bool TipOpen() => OnScreen("Cav_TipMessage/mainTxt");

    // The login view's re-download button asks first: cancel closes the question, confirm runs the patch step again
    // (without a patch step the files are cleared and the login view comes back).
    [Fact]
    public void ConfirmAtLoginCancelsOrRedownloads()
    {
        Engine.Reset();
        Launch();
        Assert.True(RunUntil(() => GameObject.Find("Cav_Login/devGo/btnLogin") != null, 120), "no login view");
        // At login, the tip comes up even though the pop-up layer does not exist yet.
        Run("click BtnResetPatch", "frames 5");
        // At login the tip is shown before the pop-up layer exists.
        Assert.Contains("Cav_TipMessage/mainTxt: " + Word("redownload_tip") + "\n", Show());
        Assert.Contains("Cav_TipMessage/leftBtn/cclTxt: " + Word("btn_cancel") + "\n", Show());
        Run("click leftBtn", "frames 5");
        Assert.False(TipOpen());

        string patchFile = System.IO.Path.Combine(GlobalConstant.PATCH_FILE_FOLDER, "tips-test.zip");
        // A file in the patch folder proves the confirm clears it.
        System.IO.File.WriteAllText(patchFile, "x");
        Run("click BtnResetPatch", "frames 5", "click rightBtn", "frames 10");
        Assert.False(TipOpen());
        Assert.False(System.IO.File.Exists(patchFile));
        Assert.True(OnScreen("Canvas/Offset/Cav_Login/devGo/btnLogin"));
    }

    // Too few diamonds for a purchase: the tip links to the store; cancel just closes it.
    [Fact]
    public void NotEnoughDiamondsLinksToTheStoreOrCancels()
    {
        EnterHomeland();
        int diamonds = GameManager._Player.GetDiamond();

        // The check fails by one diamond and opens the tip as a side effect.
        Assert.False(ResourceManager.HaveEnoughRes(ResType.Diamond, diamonds + 1));
        Run("frames 5");
        string screen = Show();
        Assert.Contains(Tip + "mainTxt: " + Word("tip_need_diamond") + "\n", screen);
        Assert.Contains(Tip + "leftBtn", screen);
        Assert.Contains(Tip + "rightBtn", screen);
        Run("click leftBtn", "frames 5");
        Assert.False(TipOpen());

        // Called again only to reopen the tip; the result is ignored.
        ResourceManager.HaveEnoughRes(ResType.Diamond, diamonds + 1);
        Run("frames 5", "click rightBtn", "frames 5");
        Assert.False(TipOpen());
        // The right button opens the store on its diamond page.
        Assert.Equal(StorePageType.Diamond, GameManager.getInstance().currentStorePageType);
    }

    // Too few stones: the confirm offers the item's origins; the pop-up's rows lead to the level or the mall.
    [Fact]
    public void NotEnoughStonesOffersWhereToGetThem()
    {
        EnterHomeland();
        // An amount the seeded player cannot hold, so the check always fails.
        Assert.False(ResourceManager.HaveEnoughRes(ResType.EquipStone, 1000000));
        Run("frames 5");
        Assert.Contains(Tip + "mainTxt: " + Word("tip_need_stone") + "\n", Show());
        Assert.Contains(Tip + "rightBtn/cmfTxt1: " + Word("tip_origin") + "\n", Show());

        Run("click rightBtn", "frames 10");
        string screen = Show();
        Assert.Contains(Guide + "item1/unlockGo/route1: " + Word("level_name_1001") + "\n", screen);
        Assert.Contains(Guide + "item2/unlockGo/route1: " + Word("btn_from_6") + "\n", screen);
        // Only two origins: the level and the mall.
        Assert.DoesNotContain(Guide + "item3", screen);

        // The level row leads to the level (its list is asked for) and closes the pop-up.
        Run("click item1", "frames 10");
        Assert.False(OnScreen(Guide + "item1"));
        Assert.NotEqual(UIRootType.PopGuide, LuaCavManager.GetCurrentCavType());
    }

    // A purchase's cost confirm shows the price; only the right button buys.
    [Fact]
    public void CostConfirmBuysOnlyOnConfirm()
    {
        EnterHomeland();
        int bought = 0;
        // The callback counts buys, so cancel is seen to buy nothing.
        LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateCostConfirmArg("tip_diamond_spend", 1002, 30, () => bought++));
        Run("frames 5");
        Assert.Contains(Tip + "priceTxt: x30\n", Show());
        Assert.Contains(Tip + "mainTxt: " + string.Format(Word("tip_diamond_spend"), 30) + "\n", Show());
        Run("click leftBtn", "frames 5");
        Assert.Equal(0, bought);
        Assert.False(TipOpen());

        LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateCostConfirmArg("tip_diamond_spend", 1002, 30, () => bought++));
        Run("frames 5", "click rightBtn", "frames 5");
        Assert.Equal(1, bought);
    }

    // Too few of an item: the server offers the package that holds it (ResPacketGet 2004).
    [Fact]
    public void NotEnoughItemsAsksTheServerForItsPackage()
    {
        EnterHomeland();
        Assert.False(ResourceManager.HaveItemEnough(1013, 5));
        // The package that comes back asks for the same 5 items the check wanted.
        Assert.True(RunUntil(() => ConfigDataModel.getInstance().GetPackage(6).ItemNeedNum == 5, 60), "no package came for the item");
    }

    // A badge shortage is a floating tip; a request the server does not answer gets the loading layer, then the
    // server error with its retry, which sends it again.
    [Fact]
    public void FloatingTipAndServerErrorWithRetry()
    {
        EnterHomeland();
        Assert.False(ResourceManager.HaveEnoughRes(ResType.DalsarexBadge, 1));
        Run("frames 2");
        Assert.Contains("DynamicWin/tipsModule/_FadeTips/", Show());
        Assert.Contains(": " + Word("tip_need_badge") + "\n", Show());

        // The port is kept, so the server comes back where the client expects it.
        int port = server.Port;
        server.Stop();
        // A request the stopped server cannot answer.
        GameHomeland.Ghl.OnQQCheckInEnter();
        Assert.True(RunUntil(() => OnScreen("DynamicWin/serverModule/text"), 300), "no server error");
        Assert.Contains("DynamicWin/serverModule/text: " + Word("tip_timeout_error0"), Show());
        Assert.Contains("DynamicWin/serverModule/confirmTxt: " + Word("try_again") + "\n", Show());
        Assert.True(OnScreen("DynamicWin/loadingModule/firstLayer"));

        // The server is back before the retry, so the resent request gets through.
        server.Start(port);
        Run("click serverModule/button", "frames 2");
        Assert.True(RunUntil(() => OnScreen("Pop_upWin/hang/Cav_PopQQCheckIn"), 120), "the retry did not get through");
        Assert.False(OnScreen("DynamicWin/serverModule/text"));
        Assert.False(OnScreen("DynamicWin/loadingModule/firstLayer"));
    }

    // Left alone on the home screen, the rabbit talks.
    [Fact]
    public void RabbitTalksWhenTheHomeIsIdle()
    {
        // What a new process holds: the rabbit has not talked yet.
        PlayerManager.isFirst = true;
        // The idle timer starts at zero, as in a new process.
        PlayerManager.timer = 0f;
        EnterHomeland();
        Assert.True(RunUntil(() => OnScreen("DynamicWin/rabbitDialog/DialogShow/Tips"), 400), "the rabbit said nothing");
    }
}
