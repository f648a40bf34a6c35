using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

// The patch step as the player's --patch runs it: LoginScene fetches the server stand-in's update XML, downloads the
// pieces, LZMA-decodes one and unzips the other into the patch folder, and then shows the login view.
public class PatchTests : IDisposable
{
    readonly GameServer.Server server;
    /// <summary>
    /// Statics this test changes, saved here and put back in Dispose, since other tests run in the
    /// same process.
    /// </summary>
    readonly Action<string> oldSceneBuilder = Engine.SceneBuilder;
    readonly string oldServer = GlobalConstant.SERVER_LOCAL;
    readonly string oldUpdateUrl = GlobalConstant.PATCH_UPDATE_URL;
    PlayerHost host;

    public PatchTests()
    {
        server = new GameServer.Server();
        server.Start(GameServer.Server.FreePort());
    }

    public void Dispose()
    {
        host?.Dispose();
        Engine.SceneBuilder = oldSceneBuilder;
        GlobalConstant.SERVER_LOCAL = oldServer;
        GlobalConstant.PATCH_UPDATE_URL = oldUpdateUrl;
        server.Stop();
    }

    [Fact]
    public void PatchStepDownloadsDecompressesAndAppliesThePiecesThenShowsTheLoginView()
    {
        // The engine, the game's statics and the Lua views are reset, so state left by an earlier
        // test in this process cannot skip or change the patch step.
        UnityEngine.Engine.Reset();
        GameSession.NewProcessStatics();
        GameManager._Player = new PlayerManager();
        GameManager.SetCurrState(GameStateType.Game_Login);
        GameManager.ResetClient();
        LuaCavManager.Clear();
        // A first install: nothing patched yet.
        PlayerPrefs.DeleteKey(GlobalConstant.PLAY_PREF_PATCH);
        // An empty patch folder, so every file checked below is one this run wrote.
        if (Directory.Exists(GlobalConstant.PATCH_FILE_FOLDER))
            Directory.Delete(GlobalConstant.PATCH_FILE_FOLDER, true);

        host = new PlayerHost(TextWriter.Null);
        host.Launch(server.BaseUrl, null, true);
        // Up to 300 frames for the download, decoding and unzipping to finish and the login button
        // to appear.
        for (int i = 0; i < 300 && GameObject.Find("Cav_Login/devGo/btnLogin") == null; i++)
            host.Frames(1);

        Assert.NotNull(GameObject.Find("Cav_Login/devGo/btnLogin"));
        // The saved patch record: with no record before, this string is exactly what the patch
        // step wrote.
        Assert.Equal("1,2*1,1#2,1#", PlayerPrefs.GetString(GlobalConstant.PLAY_PREF_PATCH));
        string folder = GlobalConstant.PATCH_FILE_FOLDER;
        Assert.Contains("update_success", File.ReadAllText(folder + "ConfigXml.assetbundle"));   // the LZMA piece, decoded
        Assert.True(File.Exists(folder + "ShadersList.assetbundle"));                               // the zip piece's files
        Assert.True(File.Exists(folder + "patch_notes.txt"));
        // Only the unpacked results stay; the downloaded archives are gone.
        Assert.False(File.Exists(folder + "ConfigXml.lzma") || File.Exists(folder + "BaseBundles.zip"));
        Assert.Contains("Canvas/TxtVersion: 1.4.2", host.Show());
    }
}
