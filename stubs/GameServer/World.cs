// Stands in for the game's server: its seed data and the accounts and players it keeps in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameServer
{
    public partial class Seed
    {
        public class RabbitSeed
        {
            public int id { get; set; }
            public List<int> avatars { get; set; } = new List<int>();
            public List<int> skills { get; set; } = new List<int>();
            public int gold { get; set; }
        }

        public class CoreSeed
        {
            public int id { get; set; }
            public int gold { get; set; }
        }

        public class ChapterSeed
        {
            public int id { get; set; }
            public List<int> levels { get; set; } = new List<int>();
            public int regionLevelStar { get; set; }
            public int regionFriendStar { get; set; }
        }

        public class PlayerSeed
        {
            public string loginId { get; set; }
            public string name { get; set; }
            // What this player holds instead of startAssets' amounts (asset code -> amount).
            public Dictionary<string, int> assets { get; set; } = new Dictionary<string, int>();
            public int gvgIntegral { get; set; }        // its 3v3 points (gvgDanMin sets the division)
        }

        public int serverId { get; set; }
        public string serverName { get; set; }
        public int lowVer { get; set; }
        public string updateUrl { get; set; }
        public string nation { get; set; }
        public string startIcon { get; set; }
        public Dictionary<string, int> startAssets { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, int> startItems { get; set; } = new Dictionary<string, int>();
        public int staminaMax { get; set; }
        public int staminaSecPerPoint { get; set; }
        public int coreFatigueMax { get; set; }
        public int coreFatigueSecPerPoint { get; set; }
        public int energyDailyMax { get; set; }
        public int energyDiamondPerPoint { get; set; }
        public int endlessStaminaCost { get; set; }
        public int wipeOutMax { get; set; }
        public int levelResetCost { get; set; }
        public int rabbitMaxLevel { get; set; }
        public int startRabbit { get; set; }
        public List<RabbitSeed> rabbits { get; set; } = new List<RabbitSeed>();
        public List<CoreSeed> cores { get; set; } = new List<CoreSeed>();
        public List<ChapterSeed> chapters { get; set; } = new List<ChapterSeed>();
        public int levelStamina { get; set; }
        public int levelChallenges { get; set; }
        public List<int> quests { get; set; } = new List<int>();
        public List<int> systems { get; set; } = new List<int>();
        public List<string> names { get; set; } = new List<string>();
        // Ladder entry prices and rewards: [asset code, amount], at most two of each (normal, special entry).
        public List<List<int>> pvpPrices { get; set; } = new List<List<int>>();
        public List<List<int>> pvpRewards { get; set; } = new List<List<int>>();
        public List<PlayerSeed> players { get; set; } = new List<PlayerSeed>();

        public List<KeyValuePair<int, int>> PvpPrices() { return ToPairs(pvpPrices); }
        public List<KeyValuePair<int, int>> PvpRewards() { return ToPairs(pvpRewards); }

        private static List<KeyValuePair<int, int>> ToPairs(List<List<int>> list)
        {
            List<KeyValuePair<int, int>> pairs = new List<KeyValuePair<int, int>>();
            foreach (List<int> p in list)
                pairs.Add(new KeyValuePair<int, int>(p[0], p[1]));
            return pairs;
        }

        public static Seed Load(string path)
        {
            JsonSerializerOptions options = new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip };
            return JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), options);
        }

        public static string DefaultPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "seed.json"); }
        }
    }

    public class RabbitState
    {
        public int Id;
        public int Level = 1;
        public int NowAvatar;
        public HashSet<int> Avatars = new HashSet<int>();
    }

    public class LevelState
    {
        public bool Unlocked;
        public int Star;
        public int Eva;
        public int ChallengesUsed;
    }

    public partial class Player
    {
        public string PlayerId;
        public string ShortId;
        public int LoginType;
        public string LoginId;
        public string Name;
        public string Icon;
        public string Nation;
        public int Level = 1;
        public int VipLevel;
        public int VipExp;
        // Asset code (1001 gold, 1002 diamond, ...) -> amount.
        public Dictionary<int, int> Assets = new Dictionary<int, int>();
        public Dictionary<int, int> Items = new Dictionary<int, int>();
        // Stamina is StaminaAt at the time StaminaStampMs and grows one point per staminaSecPerPoint up to the max.
        public int StaminaAt;
        public long StaminaStampMs;
        public Dictionary<int, RabbitState> Rabbits = new Dictionary<int, RabbitState>();
        public int OnRaceRabbit;
        public Dictionary<int, int> CoreFatigue = new Dictionary<int, int>();
        public int WornCore;
        public int Energy;
        public int EnergyToday;
        public Dictionary<int, LevelState> Levels = new Dictionary<int, LevelState>();
        public HashSet<int> OpenChapters = new HashSet<int>();
        public HashSet<int> Systems = new HashSet<int>();
        public long EndlessScore;
        public string EncKey;
        public string EncIV;
        public DateTime LastLoginDay = DateTime.MinValue;
        // In the rookie guide's create-player step: a role made by 1001 until it takes its name (1014).
        public bool NamePending;
    }

    // Everything the server holds. Callers lock on it.
    public partial class World
    {
        public readonly Seed Seed;
        public readonly Dictionary<string, Player> PlayersById = new Dictionary<string, Player>();
        public readonly Dictionary<string, Player> PlayersByLogin = new Dictionary<string, Player>();
        // Exception reports the client sent (9001 GameException), newest last.
        public readonly List<string> ClientExceptions = new List<string>();
        private int nextId = 10001;
        private int nextName;
        private readonly Random random = new Random(1);

        public World(Seed seed)
        {
            Seed = seed;
            foreach (Seed.PlayerSeed p in seed.players)
            {
                Player player = CreatePlayer(0, p.loginId, p.name);
                foreach (KeyValuePair<string, int> a in p.assets)
                    player.Assets[int.Parse(a.Key)] = a.Value;
                player.GvgIntegral = p.gvgIntegral;
            }
        }

        public static long NowMs()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        private static string LoginKey(int loginType, string loginId)
        {
            return loginType + ":" + loginId;
        }

        public Player FindByLogin(int loginType, string loginId)
        {
            Player p;
            PlayersByLogin.TryGetValue(LoginKey(loginType, loginId), out p);
            return p;
        }

        public Player FindById(string playerId)
        {
            Player p = null;
            if (playerId != null)
                PlayersById.TryGetValue(playerId, out p);
            return p;
        }

        public bool NameTaken(string name)
        {
            foreach (Player p in PlayersById.Values)
                if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        // A name from the seed's list that nobody uses yet.
        public string RandomName()
        {
            for (int i = 0; i < Seed.names.Count; i++)
            {
                string n = Seed.names[(nextName + i) % Seed.names.Count];
                if (!NameTaken(n))
                {
                    nextName = (nextName + i + 1) % Seed.names.Count;
                    return n;
                }
            }
            return "Rabbit" + nextId;
        }

        public Player CreatePlayer(int loginType, string loginId, string name)
        {
            int id = nextId++;
            Player p = new Player
            {
                PlayerId = id.ToString(),
                ShortId = (id * 7 % 100000).ToString("D5"),
                LoginType = loginType,
                LoginId = loginId,
                Name = name,
                Icon = Seed.startIcon,
                Nation = Seed.nation,
                StaminaAt = Seed.staminaMax,
                StaminaStampMs = NowMs(),
                OnRaceRabbit = Seed.startRabbit,
            };
            foreach (KeyValuePair<string, int> a in Seed.startAssets)
                p.Assets[int.Parse(a.Key)] = a.Value;
            foreach (KeyValuePair<string, int> a in Seed.startItems)
                p.Items[int.Parse(a.Key)] = a.Value;
            Seed.RabbitSeed start = Seed.rabbits.Find(r => r.id == Seed.startRabbit);
            if (start != null)
            {
                RabbitState rs = new RabbitState { Id = start.id, NowAvatar = start.avatars[0] };
                rs.Avatars.Add(start.avatars[0]);
                p.Rabbits[rs.Id] = rs;
            }
            if (Seed.startCore > 0)
                p.CoreFatigue[p.WornCore = Seed.startCore] = Seed.coreFatigueMax;
            if (Seed.chapters.Count > 0)
            {
                Seed.ChapterSeed first = Seed.chapters[0];
                p.OpenChapters.Add(first.id);
                if (first.levels.Count > 0)
                    p.Levels[first.levels[0]] = new LevelState { Unlocked = true };
            }
            foreach (int s in Seed.systems)
                p.Systems.Add(s);
            p.EncKey = RandomKey();
            p.EncIV = RandomKey();
            PlayersById[p.PlayerId] = p;
            PlayersByLogin[LoginKey(loginType, loginId)] = p;
            return p;
        }

        // 16 characters: AES-128 key or IV for the two encrypted fields.
        private string RandomKey()
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789";
            char[] c = new char[16];
            for (int i = 0; i < c.Length; i++)
                c[i] = chars[random.Next(chars.Length)];
            return new string(c);
        }

        // Stamina now, and milliseconds until the next point (0 when full).
        public int Stamina(Player p, long nowMs, out long remainMs)
        {
            int max = Seed.staminaMax;
            long per = Seed.staminaSecPerPoint * 1000L;
            remainMs = 0;
            if (p.StaminaAt >= max || per <= 0)
                return p.StaminaAt;
            long elapsed = nowMs - p.StaminaStampMs;
            int gained = (int)(elapsed / per);
            int now = Math.Min(max, p.StaminaAt + gained);
            if (now < max)
                remainMs = per - elapsed % per;
            return now;
        }

        public int Asset(Player p, int code)
        {
            int v;
            p.Assets.TryGetValue(code, out v);
            return v;
        }
    }
}
