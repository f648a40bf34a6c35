/*
 * Drives program start from a fresh engine: the login view with its server list, a new account
 * through the create-player scene and the guide's name dialog, and a known account that skips that
 * scene. Engine.Reset before Launch gives each start a fresh process state, and LogIn then picks
 * the account. ChooseName can only run once the homeland is up, since the rookie guide opens the
 * dialog there. The chosen name is checked both on the client and, under the world lock, on the
 * server.
 */
using UnityEngine;
using Xunit;

// The start as a user plays it (GameSession).
public class StartTests : GameSession
{
    /// <summary>
    /// Compares the top bar's labels with the client's own PlayerManager values, so it checks that
    /// the bar mirrors the logged-in player rather than fixed numbers.
    /// </summary>
    void AssertTopBarShowsThePlayer()
    {
        string screen = host.Show();
        PlayerManager p = GameManager._Player;
        Assert.Contains("Cav_TopBar/topBarGo/btnGold/lbGold: " + p.GetGold(), screen);
        Assert.Contains("Cav_TopBar/topBarGo/btnDiamond/lbDiamond: " + p.GetDiamond(), screen);
        Assert.Contains("Cav_TopBar/topBarGo/btnActionPoint/lbActionPoint: " + p.GetStamina().NowPoint, screen);
    }

    string NameInput() => UICreatePlayer.getInstance().playerNameInput.text;

    // The rookie guide's first step opens the name dialog in the homeland: another random name, then create.
    string ChooseName()
    {
        Assert.True(RunUntil(() => UICreatePlayer.getInstance() != null, 120), "the guide opened no name dialog");
        string offered = NameInput();
        Assert.Contains("playerNameInput/Text: " + offered, host.Show());
        Run("click btnRandom");
        // Waits for the input text to change; the test fails if no different name appears within
        // 30 steps.
        Assert.True(RunUntil(() => NameInput() != offered, 30), "btnRandom brought no new name");
        string chosen = NameInput();
        Run("click btnCreate");
        Assert.True(RunUntil(() => UICreatePlayer.getInstance() == null, 60), "the name dialog stayed open");
        Assert.Equal(chosen, GameManager._Player.PlayerName);
        return chosen;
    }

    [Fact]
    public void LaunchShowsTheServerAndTheLoginView()
    {
        Engine.Reset();
        Launch();
        Run("frames 60");

        string screen = host.Show();
        Assert.Equal("GameLogin", Application.loadedLevelName);
        // The prewarm reply's server list: the chosen server is shown, the list holds the server's entries.
        Assert.Contains("Canvas/Server/CurServer/txtServerName: ", screen);
        Assert.Contains("Offset/Cav_Login/devGo/inputFieldLoginId", screen);
        Assert.Contains("Offset/Cav_Login/devGo/btnLogin", screen);

        Run("click CurServer");
        Assert.Contains("Canvas/ServerList/Grid/ServerItem(Clone)", host.Show());
    }

    [Fact]
    public void NewPlayerGoesThroughCreatePlayerToTheHomeland()
    {
        Engine.Reset();
        Launch();
        LogIn("start-new");

        Assert.True(RunUntil(() => Application.loadedLevelName == "CreatePlayer", 200), "no create-player scene");
        Assert.True(RunUntil(InHomeland, 1200), "no homeland after the create-player scene");
        string chosen = ChooseName();

        lock (server.World)
            Assert.Equal(chosen, server.World.FindByLogin((int)Publisher.NoSDK, "start-new").Name);
    }

    [Fact]
    public void KnownPlayerGoesStraightToTheHomeland()
    {
        Engine.Reset();
        Launch();
        LogIn("start-known");
        Assert.True(RunUntil(InHomeland, 1500), "the new player did not reach the homeland");
        string chosen = ChooseName();

        // A second start of the program with the same account.
        Engine.Reset();
        Launch();
        LogIn("start-known");
        bool sawCreatePlayer = false;
        Assert.True(RunUntil(() =>
        {
            // Checked on every step of the wait, so even a brief pass through the create-player
            // scene is caught before the homeland shows.
            sawCreatePlayer |= Application.loadedLevelName == "CreatePlayer";
            return InHomeland();
        }, 300), "the known player did not reach the homeland");
        Assert.False(sawCreatePlayer);
        Run("frames 60");
        Assert.Null(UICreatePlayer.getInstance());
        // Carriage returns are stripped so the trailing \n anchors the whole name whatever the
        // line ending.
        Assert.Contains("Cav_Background/bgMainPanel/playerIcon/nameTxt: " + chosen + "\n", host.Show().Replace("\r", ""));
        AssertTopBarShowsThePlayer();
    }
}
