using System;
using System.Collections;
using UnityEngine;
using Xunit;

// The login path through the game's own HttpClient, command dispatch and Message_* handlers, against the server
// stand-in (stubs/GameServer) started in-process on a free loopback port.
public class NetworkLoginTests : IDisposable
{
    readonly GameServer.Server server;
    /// <summary>
    /// Engine.SceneBuilder is static and shared by every test, so the previous builder is kept and
    /// restored in Dispose.
    /// </summary>
    readonly Action<string> oldSceneBuilder;

    public NetworkLoginTests()
    {
        server = new GameServer.Server();
        // A free loopback port each time keeps one test's server from meeting another's.
        server.Start(GameServer.Server.FreePort());
        // The scenes the handlers switch to hold nothing these tests look at.
        oldSceneBuilder = Engine.SceneBuilder;
        // With a builder that does nothing, a scene switch only records its target in
        // SceneUtil.TARGET_SCENE for the asserts.
        Engine.SceneBuilder = name => { };
    }

    public void Dispose()
    {
        Engine.SceneBuilder = oldSceneBuilder;
        server.Stop();
    }

    // What LoginScene does before the player can log in: the bootstrap, the tables, the server address.
    void StartClient()
    {
        // Reset and the fresh statics drop everything from an earlier session. Without them, the
        // second StartClient in a test would keep the first session's player and singletons.
        Engine.Reset();
        GameSession.NewProcessStatics();
        new GameObject("BpBridge").AddComponent<BpBridge>().Init(); // the login scene's SDK bridge
        GameManager._Player = new PlayerManager();
        GameManager.publisher = Publisher.NoSDK;
        GameManager.SetCurrState(GameStateType.Game_Login);
        GameManager.getInstance();
        SingletonBase<ConfigDataModel>.getInstance().initData();
        // Every request from here goes to the in-process server.
        HttpClient.getInstance().SetServerUrl(server.BaseUrl, string.Empty);
    }

    GameServer.Player ServerPlayer(string loginId)
    {
        // The server thread changes World, so players are read under its lock.
        lock (server.World)
            return server.World.FindByLogin((int)Publisher.NoSDK, loginId);
    }

    [Fact]
    public void NewAccountLogsInCreatesItsPlayerAndASecondLoginFindsIt()
    {
        StartClient();

        Message_Login.SendRoleLoginMessage("alice", string.Empty, true);
        // Five engine steps give the request, the reply and its handlers time to run.
        Engine.Step(5);

        // Unknown account: the server offers a name and the client goes to the create-player scene.
        Assert.Null(ServerPlayer("alice"));
        // The offered name comes from the server's seed names, and no player exists until the
        // create step.
        Assert.Contains(GameManager._Player.PlayerName, server.World.Seed.names);
        Assert.Equal("CreatePlayer", SceneUtil.TARGET_SCENE);
        // A null entry means the loading overlay for GameLogin has closed.
        Assert.Null(SingletonBase<ServerLoadingManager>.getInstance().GetParas(CmdConstant.GameLogin));

        // The create-player scene is up (its object is what the create reply reports to).
        new GameObject("CreatePlayerScene").AddComponent<CreatePlayerScene>();
        GameManager.SetCurrState(GameStateType.Create_Player);
        Engine.Step(1);

        Message_Login.SendCreatePlayerMessage("alice", "Alice");
        Engine.Step(8);

        GameServer.Player created = ServerPlayer("alice");
        Assert.NotNull(created);
        Assert.Equal("Alice", created.Name);
        // The create reply made the client log in again; the login reply and its pushes filled the player.
        PlayerManager p = GameManager._Player;
        Assert.Equal(created.PlayerId, p.PlayerId);
        Assert.Equal("Alice", p.PlayerName);
        Assert.Equal(created.ShortId, p.ShortUserId);
        Assert.Equal(5000, p.GetGold());
        Assert.Equal(100, p.GetDiamond());
        Assert.Equal(30, p.GetStamina().MaxPoint);
        Assert.Equal(30, p.GetStamina().NowPoint);
        Assert.Equal(1, p.GetOnRaceRabbitId());
        Assert.True(p.GetRabbit(1).IsOwn);
        Assert.False(p.GetRabbit(2).IsOwn);
        // The login reply hands over the player's key, which must equal the one the server keeps.
        Assert.Equal(created.EncKey, GameManager.encKey);
        Assert.True(LevelInfoController.Instance.GetChapterInfo(1).isOpen);
        Assert.True(CreatePlayerScene.getInstance().isLoginDataDone);
        // The client reports its exceptions to the server, so an empty list means no handler
        // threw.
        lock (server.World)
            Assert.Empty(server.World.ClientExceptions);

        // A second session with the same account finds the player and heads for the homeland.
        StartClient();
        Message_Login.SendRoleLoginMessage("alice", string.Empty, true);
        Engine.Step(5);

        Assert.Equal(created.PlayerId, GameManager._Player.PlayerId);
        Assert.Equal("Alice", GameManager._Player.PlayerName);
        Assert.Equal(5000, GameManager._Player.GetGold());
        Assert.Equal("GameHomeland", SceneUtil.TARGET_SCENE);
        lock (server.World)
            Assert.Empty(server.World.ClientExceptions);
    }

    [Fact]
    public void UnknownAndMalformedCommandsTakeTheClientsErrorPath()
    {
        StartClient();
        ServerLoadingManager loading = SingletonBase<ServerLoadingManager>.getInstance();

        // An unknown command: the server's alert is shown and the loading overlay for that command closes.
        Hashtable unknown = new Hashtable();
        unknown.Add("actId", "4242");
        HttpClient.getInstance().post(unknown, 4242, "waiting");
        // While a reply is pending, the loading manager holds the post's text under its command
        // id.
        Assert.Equal("waiting", loading.GetParas(4242));
        Engine.Step(3);

        Assert.Null(loading.GetParas(4242));
        Assert.True(GameManager.DynamicWin.serverModule.Visible);
        // The alert is compared with the config table's word for that id rather than a literal, so
        // a wording change in the table does not break it.
        Assert.Equal(SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(GameServer.Commands.ALERT_UNKNOWN_CMD),
            GameManager.DynamicWin.serverModule.text.text);

        // A login without an account id: the same path, and no player is made.
        GameManager.DynamicWin.OnServerModuleClose();
        Message_Login.SendRoleLoginMessage(string.Empty, string.Empty, true);
        Engine.Step(3);

        Assert.Null(loading.GetParas(CmdConstant.GameLogin));
        Assert.True(GameManager.DynamicWin.serverModule.Visible);
        // PlayerId stays null because no player was made on this path.
        Assert.Null(GameManager._Player.PlayerId);
        // The client stays in the login state after the error.
        Assert.Equal(GameStateType.Game_Login, GameManager.CurrState);
        lock (server.World)
            Assert.Empty(server.World.ClientExceptions);
    }
}
