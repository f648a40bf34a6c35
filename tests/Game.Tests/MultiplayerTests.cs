using Xunit;

// 3v3 (GVG) as a user plays it (GameSession): the entry from the 3D home, the records and their rewards, the team.
public class MultiplayerTests : GameSession
{
    const string Main = "HomelandWin/hang/Cav_MultiplayerMain/";

    void Open3v3()
    {
        EnterHomeland("gvg");
        Assert.True(RunUntil(() => UnityEngine.EventSystems.EventSystem.current != null, 300), "the homeland takes no input");
        Run("click btn_home_3v3");
        Assert.True(RunUntil(() => LuaCavManager.CurrType == UIRootType.MultiplayerMain, 150), "3v3 did not open");
        Run("frames 5");
    }

    void See(string text)
    {
        Assert.True(RunUntil(() => Show().Contains(text), 90), "not shown: " + text);
    }

    [Fact]
    public void TheHomeOpens3v3WithTheSeasonDivisionAndTrack()
    {
        Open3v3();
        string screen = Show();
        Assert.Contains(Main + "seasonTitle: 第一赛季\n", screen);
        Assert.Contains(Main + "division/m_name: 青铜\n", screen);
        Assert.Contains(Main + "mapName: 森林赛道\n", screen);
        Assert.Contains(Main + "recordRedPoing\n", screen);
        Run("click ruleBtn", "frames 2");
        Assert.Contains(Main + "rulePanel/page0\n", Show());
        Run("click ruleClose1", "frames 2");
        Assert.DoesNotContain(Main + "rulePanel/page0\n", Show());
    }
}
