// Stands in for the Unity player (the host's part): the scene table, each scene name the game loads -> its root objects.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    // A scene is a prefab file under Resources/Scenes/: the children of its root are the scene's root objects, with
    // their components and Inspector values (PrefabLoader's format). The builder instantiates it and lifts the children
    // out, as Unity does when it opens a scene; the objects wake once the whole scene is built.
    public static class Scenes
    {
        public const string First = "GameLogin";

        public static readonly Dictionary<string, string> Table = new Dictionary<string, string>
        {
            ["GameLogin"] = "Scenes/GameLogin",         // LoginScene, BpBridge, Offset (the login view's parent)
            ["GameLoading"] = "Scenes/GameLoading",     // LoadingScene
            ["CreatePlayer"] = "Scenes/CreatePlayer",   // CreatePlayerScene and its PlayMaker chart
            ["GameHomeland"] = "Scenes/GameHomeland",   // GameHomeland, MainScene
            ["GameDemo"] = "Scenes/GameDemo",           // RaceScene and its PlayMaker chart
        };

        // Per-run Inspector values that the player's options change: LoginScene.isPatch (--patch), LoginScene.publisher
        // (--publisher; for the QQ hall, its start arguments ID=openId,Key=openKey carry the --account it signed in),
        // RaceScene.isDebug (--debug-race, the race scene opened on its own as in the editor).
        public static bool Patch, DebugRace;
        public static string Publisher;

        public static void Install()
        {
            Engine.SceneBuilder = Build;
        }

        public static void Build(string name)
        {
            if (!Table.TryGetValue(name, out string path))
            {
                Debug.LogError("Player: no scene named '" + name + "'");
                return;
            }
            GameObject template = Resources.Load<GameObject>(path);
            if (template == null)
            {
                Debug.LogError("Player: scene file Resources/" + path + ".prefab not found");
                return;
            }
            GameObject holder = UnityEngine.Object.Instantiate(template);
            var roots = new List<Transform>();
            foreach (Transform child in holder.transform)
                roots.Add(child);
            foreach (Transform root in roots)
                root.SetParent(null, true);
            UnityEngine.Object.DestroyImmediate(holder);

            if (name == First)
                foreach (Transform root in roots)
                    foreach (LoginScene login in root.GetComponentsInChildren<LoginScene>(true))
                    {
                        login.isPatch = Patch;
                        if (string.IsNullOrEmpty(Publisher)) continue;
                        login.publisher = (global::Publisher)Enum.Parse(typeof(global::Publisher), Publisher, true);
                        string account = Environment.GetEnvironmentVariable("GAME_ACCOUNT");
                        login.isTestArgs = !string.IsNullOrEmpty(account);
                        login.TestArgs = "ID=" + account + ",Key=hall-" + account;
                    }
            foreach (Transform root in roots)
                foreach (RaceScene race in root.GetComponentsInChildren<RaceScene>(true))
                    race.isDebug = DebugRace;
        }
    }
}
