// Stand-in for the Unity engine: Resources, reading <Engine.ResourcesPath>/<path>.<ext> (part of stubs/UnityEngine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_ByFile = new Dictionary<string, Object>(StringComparer.Ordinal);

        static readonly string[] s_TextExt = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml" };
        // Asset files that load as a blank placeholder of the engine type named here.
        static readonly Dictionary<string, string> s_ArtExt = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            [".png"] = "Texture2D", [".jpg"] = "Texture2D", [".jpeg"] = "Texture2D", [".tga"] = "Texture2D", [".psd"] = "Texture2D",
            [".mat"] = "Material", [".shader"] = "Shader", [".wav"] = "AudioClip", [".mp3"] = "AudioClip", [".ogg"] = "AudioClip",
            [".anim"] = "AnimationClip", [".controller"] = "RuntimeAnimatorController", [".overrideController"] = "AnimatorOverrideController",
            [".ttf"] = "Font", [".otf"] = "Font", [".fontsettings"] = "Font",
        };

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim().TrimStart('/');
            string key = path + "|" + type.FullName;
            if (s_Cache.TryGetValue(key, out Object cached) && Object.IsAlive(cached)) return cached;
            Object result = LoadUncached(path, type);
            if (result is null) return null;
            s_Cache[key] = result;
            return result;
        }

        static Object LoadUncached(string path, Type type)
        {
            List<string> files = FindFiles(path);
            bool wantsPrefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (wantsPrefab)
            {
                string prefab = files.Find(f => Ext(f) == ".prefab");
                if (prefab != null)
                {
                    GameObject go = LoadPrefab(prefab);
                    if (type == typeof(Object) || type == typeof(GameObject)) return go;
                    return go.GetComponent(type) as Object;
                }
                if (type != typeof(Object)) return null;
            }
            Type textAsset = EngineType("TextAsset");
            if (type == typeof(Object) || (textAsset != null && type.IsAssignableFrom(textAsset)))
            {
                string text = files.Find(f => Array.IndexOf(s_TextExt, Ext(f)) >= 0);
                if (text != null && textAsset != null)
                {
                    if (s_ByFile.TryGetValue(text, out Object known) && Object.IsAlive(known)) return known;
                    var o = (Object)(Ext(text) == ".bytes"
                        ? Activator.CreateInstance(textAsset, new object[] { File.ReadAllBytes(text) })
                        : Activator.CreateInstance(textAsset, new object[] { File.ReadAllText(text) }));
                    o.name = Path.GetFileNameWithoutExtension(text);
                    s_ByFile[text] = o;
                    return o;
                }
                if (type == textAsset) return null;
            }
            if (type == typeof(Object))
            {
                foreach (string f in files)
                    if (s_ArtExt.TryGetValue(Ext(f), out string tn) && EngineType(tn) is Type art)
                        return Placeholder(art, path);
                return null;
            }
            // Art that is not shipped: a blank object of the asked asset type, named after the file.
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            // Even when no file matched, this stub returns a blank object of any non-abstract
            // asset type, named after the last path segment, where Unity returns null for a
            // missing resource.
            return Placeholder(type, path);
        }

        static Object Placeholder(Type type, string path)
        {
            var sizeCtor = type.GetConstructor(new[] { typeof(int), typeof(int) });
            bool plain = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            var o = !plain && sizeCtor != null ? (Object)sizeCtor.Invoke(new object[] { 2, 2 }) : (Object)Cloner.CreateInstance(type);
            int slash = path.LastIndexOf('/');
            o.name = slash >= 0 ? path.Substring(slash + 1) : path;
            return o;
        }

        // One prefab object per file, registered before its references are resolved (a prefab may name itself).
        static GameObject LoadPrefab(string file)
        {
            if (s_ByFile.TryGetValue(file, out Object known) && Object.IsAlive(known)) return (GameObject)known;
            return PrefabLoader.Load(file, root => s_ByFile[file] = root);
        }

        static string Ext(string file) => Path.GetExtension(file).ToLowerInvariant();

        internal static Type EngineType(string name) => typeof(Object).Assembly.GetType("UnityEngine." + name);

        // Files named <path>.<any extension>, matched case-insensitively as Unity's Resources are.
        static List<string> FindFiles(string path)
        {
            var result = new List<string>();
            string dir = Engine.ResourcesPath;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = MatchEntry(dir, parts[i], true);
                if (dir == null) return result;
            }
            if (!Directory.Exists(dir)) return result;
            string last = parts[parts.Length - 1];
            foreach (string f in Directory.EnumerateFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase) && Ext(f) != ".meta")
                    result.Add(f);
            result.Sort((a, b) => string.Equals(Path.GetFileNameWithoutExtension(a), last, StringComparison.Ordinal) ? -1
                : string.Equals(Path.GetFileNameWithoutExtension(b), last, StringComparison.Ordinal) ? 1 : 0);
            return result;
        }

        static string MatchEntry(string dir, string name, bool directory)
        {
            string exact = Path.Combine(dir, name);
            if (Directory.Exists(exact)) return exact;
            if (!Directory.Exists(dir)) return null;
            foreach (string d in Directory.EnumerateDirectories(dir))
                if (string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase)) return d;
            return null;
        }

        /// <summary>
        /// Unity unloads assets that nothing references any more; this stub frees nothing and
        /// returns an operation that is already done, with progress 1.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };

        public static void UnloadAsset(Object assetToUnload) => Forget(assetToUnload);

        internal static void Forget(Object asset)
        {
            if (asset is null) return;
            var keys = new List<string>();
            foreach (KeyValuePair<string, Object> kv in s_Cache)
                if (ReferenceEquals(kv.Value, asset)) keys.Add(kv.Key);
            foreach (string k in keys) s_Cache.Remove(k);
            keys.Clear();
            foreach (KeyValuePair<string, Object> kv in s_ByFile)
                if (ReferenceEquals(kv.Value, asset)) keys.Add(kv.Key);
            foreach (string k in keys) s_ByFile.Remove(k);
        }

        internal static void ClearCache()
        {
            s_Cache.Clear();
            s_ByFile.Clear();
        }
    }
}
