// Stand-in for the Unity engine: PlayerPrefs (part of stubs/UnityEngine). Kept in memory; Save() writes persistentDataPath/PlayerPrefs.txt, read on first use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Values are loaded once into one dictionary on first access, and every public call holds the
    /// same lock; Save rewrites the whole file, so changes reach disk only when it runs, while
    /// DeleteAll removes the file at once.
    /// </summary>
    public static class PlayerPrefs
    {
        // File format, one entry a line: "i<TAB>key<TAB>value" for ints, "s<TAB>key<TAB>value" for strings;
        // backslash, tab, CR and LF inside key and value are escaped as \\ \t \r \n.
        static Dictionary<string, object> values;
        static readonly object sync = new object();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length != 3) continue;
                            string key = Unescape(p[1]), val = Unescape(p[2]);
                            if (p[0] == "i" && int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
                            else if (p[0] == "s") values[key] = val;
                        }
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) { lock (sync) Values[key] = value; }
        public static void SetString(string key, string value) { lock (sync) Values[key] = value ?? ""; }

        public static int GetInt(string key) { lock (sync) return Values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static string GetString(string key) { lock (sync) return Values.TryGetValue(key, out object v) && v is string s ? s : ""; }

        public static bool HasKey(string key) { lock (sync) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (sync) Values.Remove(key); }

        public static void DeleteAll()
        {
            lock (sync)
            {
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath)) File.Delete(FilePath);
            }
        }

        public static void Save()
        {
            lock (sync)
            {
                var sb = new StringBuilder();
                foreach (var kv in Values)
                {
                    string text = kv.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : (string)kv.Value;
                    sb.Append(kv.Value is int ? "i" : "s").Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
                }
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                // An escape other than \t, \r or \n gives the bare next character, and a lone
                // trailing backslash is kept.
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'r' ? '\r' : n == 'n' ? '\n' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
