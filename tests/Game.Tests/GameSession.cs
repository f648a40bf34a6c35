using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Player;
using UnityEngine;
using Xunit;

// A run of the program as a user plays it: the player program's scenes (stubs/Player) and commands, against the server
// stand-in started in-process on a free loopback port. Area tests derive from it.
public abstract class GameSession : IDisposable
{
    protected readonly GameServer.Server server;
    protected readonly StringWriter output = new StringWriter();
    /// <summary>
    /// The statics a session changes are saved here so that Dispose can restore them for the next
    /// test.
    /// </summary>
    readonly Action<string> oldSceneBuilder = Engine.SceneBuilder;
    readonly string oldServer = GlobalConstant.SERVER_LOCAL;
    protected PlayerHost host;

    protected GameSession()
    {
        PlayerPrefs.DeleteAll();    // a new install: no settings kept by another test or an earlier run (persistentDataPath)
        server = new GameServer.Server();
        // A free port keeps sessions from clashing on a fixed one.
        server.Start(GameServer.Server.FreePort());
    }

    public virtual void Dispose()
    {
        // The host is closed before the server stops, while its requests can still be answered.
        host?.Dispose();
        Engine.SceneBuilder = oldSceneBuilder;
        GlobalConstant.SERVER_LOCAL = oldServer;
        server.Stop();
    }

    // A fresh start of the program: what a new process would hold, then the first scene; account: what the sign-in
    // stand-ins hand back.
    protected void Launch(string account = null)
    {
        host?.Dispose();
        Engine.Reset();
        // This must come before the assignments below: it nulls every static, these among them.
        NewProcessStatics();
        GameManager._Player = new PlayerManager();
        GameManager.SetCurrState(GameStateType.Game_Login);
        GameManager.ResetClient();
        LuaCavManager.Clear();
        host = new PlayerHost(output);
        host.Launch(server.BaseUrl, account, false);
    }

    // The static fields of the game's and the plug-ins' classes as a new process holds them: each field its default,
    // then the type's initializer again (lazy singletons, reward events and queues of pop-ups start empty).
    internal static void NewProcessStatics()
    {
        // The tweening library's statics are reset together with the game's.
        foreach (Assembly a in new[] { typeof(GameManager).Assembly, typeof(DG.Tweening.DOTween).Assembly })
            foreach (Type t in a.GetTypes())
            {
                // An open generic type's statics cannot be set or initialized without type
                // arguments.
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
                // The initializer runs after the clearing, so it starts from defaults.
                if (t.TypeInitializer != null) RunAgain(t.TypeInitializer);
            }
    }

    // ConstructorInfo.Invoke does not run a type initializer that has already run: a call to it does.
    static void RunAgain(ConstructorInfo cctor)
    {
        // With skipVisibility set to true, the method may call the type's private initializer.
        var m = new DynamicMethod("cctor", null, Type.EmptyTypes, cctor.Module, true);
        ILGenerator il = m.GetILGenerator();
        il.Emit(OpCodes.Call, cctor);
        il.Emit(OpCodes.Ret);
        ((Action)m.CreateDelegate(typeof(Action)))();
    }

    protected void Run(params string[] commands)
    {
        foreach (string c in commands)
            Assert.True(host.Execute(c), c);
    }

    // Runs frames until the condition holds (at most `frames`).
    protected bool RunUntil(Func<bool> condition, int frames)
    {
        // The condition is checked before each frame and once more after the last; with 0 frames
        // it is checked once.
        for (int i = 0; i < frames; i++)
        {
            if (condition()) return true;
            host.Frames(1);
        }
        return condition();
    }

    /// <summary>
    /// Dropping "\r" lets the asserts' "\n" match on any line ending.
    /// </summary>
    protected string Show() => host.Show().Replace("\r", "");

    /// <summary>
    /// Both checks are needed, since the state may change before the scene has loaded.
    /// </summary>
    protected static bool InHomeland() => GameManager.CurrState == GameStateType.Game_Homeland && Application.loadedLevelName == "GameHomeland";

    // Logs in with the account id typed into the login view, as a user does.
    protected void LogIn(string account)
    {
        Assert.True(RunUntil(() => GameObject.Find("Cav_Login/devGo/btnLogin") != null, 120), "the login view did not appear");
        Run("type inputFieldLoginId " + account, "click btnLogin");
    }

    // Starts the program and logs in with a player of the server's seed (named, past the rookie guide) to the homeland.
    protected void EnterHomeland(string account = "demo")
    {
        Engine.Reset();
        Launch();
        LogIn(account);
        Assert.True(RunUntil(InHomeland, 600), "the player did not reach the homeland");
        Run("frames 30");
    }

    // A level race entered from the level detail's sender (Message_Level.SendLevelEnterMessage) by a seeded player, the
    // level opened on the server if it is not yet, waited to its start line (RaceState.Racing).
    protected RaceInfo EnterLevelRace(int levelId, string account = "racer")
    {
        EnterHomeland(account);
        lock (server.World)
            if (!ServerPlayer(account).Levels.ContainsKey(levelId))
                ServerPlayer(account).Levels[levelId] = new GameServer.LevelState { Unlocked = true };
        Message_Level.SendLevelEnterMessage(levelId, RaceType.PVE);
        // raceInfo is read only once the scene's init is done.
        Assert.True(RunUntil(() => RaceScene.getInstance() != null && RaceScene.getInstance().isInitDone, 900), "the race scene did not load");
        RaceInfo race = RaceScene.getInstance().raceInfo;
        Assert.True(RunUntil(() => race.raceState == RaceState.Racing, 900), "the race did not start");
        return race;
    }

    // A pit across the track at z: the respawn trigger (RespawnTrigger) that a fall off the track meets.
    protected static GameObject Pit(float z)
    {
        var pit = new GameObject("pit");
        pit.transform.position = new Vector3(0, 1, z);
        BoxCollider box = pit.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // Sitting at y 1, the box spans y -1 to 3 and x -10 to 10, one unit deep at z.
        box.size = new Vector3(20, 4, 1);
        pit.AddComponent<RespawnTrigger>();
        return pit;
    }

    protected static PlayerController You => RaceScene.getInstance().GetYourPlayerController();

    protected static bool Reached(float z) => You.transform.position.z >= z;

    // A jump as the rabbit reaches z (the jump button pressed and let go), then its flight.
    protected void JumpAt(float z)
    {
        Assert.True(RunUntil(() => Reached(z), 900), "the rabbit did not get to " + z);
        // Press and release within a single step, then 20 frames of flight.
        Run("press btnJump", "release btnJump", "frames 20");
    }

    protected GameServer.Player ServerPlayer(string account = "demo")
    {
        lock (server.World)
            return server.World.FindByLogin((int)Publisher.NoSDK, account);
    }
}
