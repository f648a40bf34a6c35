using UnityEngine;
using Xunit;

// Tips, confirm dialogs, reward and where-to-get pop-ups, info pop-ups and audio, as the homeland shows them (GameSession).
public class TipsTests : GameSession
{
    const string Tip = "Pop_upWin/hang/Cav_TipMessage/";

    static string Word(string id) => ExtensionFunction.GetLanguage(id);

    // An object on screen: active and not moved out of sight (how the game hides a closed canvas).
    bool OnScreen(string path)
    {
        foreach (string line in Show().Split('\n'))
            if (line.StartsWith(path) && !line.Contains("(off-screen)"))
                return true;
        return false;
    }

    bool TipOpen() => OnScreen(Tip + "mainTxt");

    // Too few diamonds for a purchase: the tip links to the store; cancel just closes it.
    [Fact]
    public void NotEnoughDiamondsLinksToTheStoreOrCancels()
    {
        EnterHomeland();
        int diamonds = GameManager._Player.GetDiamond();

        Assert.False(ResourceManager.HaveEnoughRes(ResType.Diamond, diamonds + 1));
        Run("frames 5");
        string screen = Show();
        Assert.Contains(Tip + "mainTxt: " + Word("tip_need_diamond") + "\n", screen);
        Assert.Contains(Tip + "leftBtn", screen);
        Assert.Contains(Tip + "rightBtn", screen);
        Run("click leftBtn", "frames 5");
        Assert.False(TipOpen());

        ResourceManager.HaveEnoughRes(ResType.Diamond, diamonds + 1);
        Run("frames 5", "click rightBtn", "frames 5");
        Assert.False(TipOpen());
        Assert.Equal(StorePageType.Diamond, GameManager.getInstance().currentStorePageType);
    }

    // Too few stones: the confirm offers the item's origins; the pop-up's rows lead to the level or the mall.
    [Fact]
    public void NotEnoughStonesOffersWhereToGetThem()
    {
        EnterHomeland();
        Assert.False(ResourceManager.HaveEnoughRes(ResType.EquipStone, 1000000));
        Run("frames 5");
        Assert.Contains(Tip + "mainTxt: " + Word("tip_need_stone") + "\n", Show());
        Assert.Contains(Tip + "rightBtn/cmfTxt1: " + Word("tip_origin") + "\n", Show());

        Run("click rightBtn", "frames 10");
        string screen = Show();
        Assert.Contains("Cav_PopGuide/layout/item1", screen);
        Assert.Contains("Cav_PopGuide/layout/item2", screen);
        Assert.DoesNotContain("Cav_PopGuide/layout/item3", screen);
        Assert.Contains("Cav_PopGuide/layout/item2/unlockGo", screen);
    }
}
