// Stands in for the game's server: the race's own commands (race start 3017, race run 3018, the result 3002) and the
// racers of a race that the level entry (3001, Commands.Level.cs) starts.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        private int nextRaceId = 1;

        partial void RegisterRace()
        {
            handlers[3017] = r => { NeedPlayer(r).RaceStarts++; return new List<Packet>(); };
            handlers[3018] = r => { NeedPlayer(r).RaceRuns++; return new List<Packet>(); };
            handlers[3002] = LevelResult;
        }

        // Message_Level.SendLevelResultMessage's report of the race the player entered; the score comes again encrypted
        // with the player's keys (9992) and must match. A level (PVE) result: the targets met (each level's targets
        // are in the seed), the stars, the gold picked up, the next level of the chapter opened on a win.
        private List<Packet> LevelResult(Request r)
        {
            PacketReader b = r.Body;
            Player p = world.FindById(b.Str());
            if (p == null)
                return Error(3002, ALERT_BAD_REQUEST);
            int raceId = b.Int(), levelId = b.Int();
            b.Int(); b.Int(); b.BigStr();                       // media type, rabbit (treasure), the run's replay
            bool complete = b.Bool();
            int maxCombo = b.Int(); b.Int();                    // total combo
            int rank = b.Byte();
            float runTime = b.Float(); b.Float();               // pause time
            for (int i = 0; i < 4; i++) b.Int();                // fire circles, jumps, slides, nitros
            b.Float(); b.Int(); b.Int(); b.Int(); b.Float();    // nitro time, cools, shoe jumps, big marios, top speed
            float hp = b.Float(), dist = b.Float();
            int score = b.Int(), gold = b.Int();
            b.Int();                                            // energy
            int watermelon = b.Int(), pineapple = b.Int(), apple = b.Int();
            int perfect = b.Int();
            for (int i = 0; i < 8; i++) b.Int();                // good/bad/miss, curves, shields
            b.Byte(); b.Float(); b.Int(); b.Float(); b.Int(); b.Int(); b.Int();
            int eaten = b.Int();
            Dictionary<string, int> ate = new Dictionary<string, int>();     // "type_id": how many eaten ("99_1": checkpoints)
            for (int i = 0; i < eaten; i++) { string k = b.Str(); ate[k] = b.Int(); }
            if (raceId != p.RaceId || levelId != p.RaceLevel)
                return One(3002, new PacketWriter().Byte(3));    // CMD_RESULT_ALREADY_DONE: no such race running
            if (Decrypt(b.Str(), p) != score)
                return One(3002, new PacketWriter().Byte(4));    // CMD_RESULT_ERROR
            p.RaceId = 0;
            if (world.Seed.treasures.Exists(t => t.type == levelId))
                return TreasureResult(p, levelId, score, gold);         // Commands.Treasure.cs
            if (levelId == ENDLESS_LEVEL)
                return EndlessResult(p, score, gold, dist, watermelon, pineapple, apple, maxCombo, perfect,
                    ate.TryGetValue("99_1", out int checkpoints) ? checkpoints : 0);

            List<string> targets;
            world.Seed.raceTargets.TryGetValue(levelId.ToString(), out targets);
            PacketWriter w = new PacketWriter().Byte(1);
            int star = 0;
            for (int i = 0; i < 3; i++)
            {
                bool met = complete && targets != null && i < targets.Count && TargetMet(targets[i], runTime, score, hp, rank, ate);
                w.Byte(met ? 1 : 0);
                if (met) star++;
            }
            LevelState ls = p.Levels[levelId];
            ls.Star = System.Math.Max(ls.Star, star);
            if (star > 0)
                OpenNextLevel(p, levelId);
            p.Assets[1001] = world.Asset(p, 1001) + gold;
            w.Byte(star).Int(score).Float(runTime).Byte(star);
            w.Int(watermelon).Int(watermelon).Int(pineapple).Int(pineapple).Int(apple).Int(apple).Int(0).Int(0);
            w.Int(maxCombo).Int(maxCombo).Int(0);               // combo, best combo, players beaten (%)
            w.Short(gold > 0 ? 1 : 0);
            if (gold > 0)
                w.Byte(1).Int(1001).Int(gold);
            w.Short(0);                                         // first-clear rewards
            List<Packet> replies = One(3002, w);
            replies.Add(GlobalQuestRacePush(p, star > 0));      // Commands.Activities.cs
            replies.Add(QuestRacePush(p));
            return replies;
        }

        // "id_value": 1 run time at most, 5 score at least, 6 rank at most, 10 hit points (%) at least, 200 + an obstacle
        // type that many of the type eaten (RaceToTypeValueTarget).
        private bool TargetMet(string target, float runTime, int score, float hp, int rank, Dictionary<string, int> ate)
        {
            string[] t = target.Split('_');
            float v = float.Parse(t[1], System.Globalization.CultureInfo.InvariantCulture);
            float total;
            world.Seed.raceStats.TryGetValue("hp", out total);
            switch (t[0])
            {
                case "1": return runTime <= v;
                case "5": return score >= v;
                case "6": return rank <= v;
                case "10": return total > 0 && hp / total * 100 >= v;
            }
            int n = 0, type = int.Parse(t[0]) - 200;
            foreach (KeyValuePair<string, int> e in ate)
                if (e.Key.StartsWith(type + "_")) n += e.Value;
            return type > 0 && type < 100 && n >= v;
        }

        private void OpenNextLevel(Player p, int levelId)
        {
            foreach (Seed.ChapterSeed c in world.Seed.chapters)
            {
                int i = c.levels.IndexOf(levelId);
                if (i >= 0 && i + 1 < c.levels.Count && !p.Levels.ContainsKey(c.levels[i + 1]))
                    p.Levels[c.levels[i + 1]] = new LevelState { Unlocked = true };
            }
        }

        // Encryption.Encrypt: AES-CBC, PKCS7, the player's key and IV, base64; the plain text is the score's 4 bytes.
        private static int Decrypt(string s, Player p)
        {
            try
            {
                using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
                {
                    aes.Key = System.Text.Encoding.UTF8.GetBytes(p.EncKey);
                    aes.IV = System.Text.Encoding.UTF8.GetBytes(p.EncIV);
                    byte[] c = System.Convert.FromBase64String(s);
                    byte[] plain = aes.CreateDecryptor().TransformFinalBlock(c, 0, c.Length);
                    return plain.Length == 4 ? System.BitConverter.ToInt32(plain, 0) : -1;
                }
            }
            catch (System.Exception)
            {
                return -1;
            }
        }

        // A new race of the player on a level (LevelResult checks it), and its racers for Message_Level.OnLevelEnterRcv's
        // FillRaceData: the player on track 1, the seed's AI opponents after it with their recorded runs.
        private void StartRace(Player p, int levelId, PacketWriter w, RabbitState rs)
        {
            p.RaceLevel = levelId;
            p.RaceId = nextRaceId++;
            List<Seed.OpponentSeed> opps = world.Seed.raceOpponents;
            w.Byte(1).Int(p.RaceId).Short(1 + opps.Count);
            Racer(w, p.Name, p.PlayerId, p.Icon, p.VipLevel, 1, rs.Id, rs.NowAvatar, p.WornCore, "");
            for (int i = 0; i < opps.Count; i++)
                Racer(w, opps[i].name, "ai_" + (i + 1), world.Seed.startIcon, 0, i + 2, opps[i].rabbit, opps[i].avatar, 0, opps[i].replay);
        }

        // A player as a racer of a PVP or 3v3 race.
        private void Racer(PacketWriter w, Player p, int track)
        {
            RabbitState rs = p.Rabbits[p.OnRaceRabbit];
            Racer(w, p.Name, p.PlayerId, p.Icon, p.VipLevel, track, rs.Id, rs.NowAvatar, p.WornCore, "");
        }

        // RacePlayerInfo.InitDataWithBm: one racer, its stats from the seed.
        private void Racer(PacketWriter w, string name, string id, string icon, int vip, int track, int rabbit, int avatar, int core, string replay)
        {
            Dictionary<string, float> s = world.Seed.raceStats;
            float v;
            System.Func<string, float> S = k => s.TryGetValue(k, out v) ? v : 0f;
            w.Str(name).Str(id).Str(icon).Int(vip).Short(track).Int(rabbit).Int(avatar).Int(core).Int(1);
            foreach (string k in new[] { "hp", "hp", "accelerate", "maxSpeed", "startSpeed", "nitroMax", "jumpHeight", "gravity", "slideGravity", "extraGold" })
                w.Float(S(k));
            w.Int((int)S("startNitro")).Float(S("nitroSpeed")).Int((int)S("loseNitro")).Float(S("startRunTime"))
                .Float(S("qtePerfectTime")).Float(S("nitroConsumeSpeed")).Str(replay);
            w.Short(0);                         // start buffs
            List<List<int>> skills;
            world.Seed.raceSkills.TryGetValue(rabbit.ToString(), out skills);
            w.Short(skills == null ? 0 : skills.Count);
            if (skills != null)
                foreach (List<int> sk in skills)
                    w.Int(sk[0]).Int(sk[1]);
            w.Short((int)S("fallDamage")).Short((int)S("combo1")).Short((int)S("combo2")).Short((int)S("combo3"));
            foreach (string k in new[] { "apple", "pineapple", "watermelon", "cakeSmall", "cakeMedium", "cakeLarge" })
                w.Int((int)S(k));
            foreach (string k in new[] { "mario", "magnet", "superDash", "superDashStart", "superDashEnd", "maxLimitSpeed", "maxLimitNitroSpeed", "extraScore" })
                w.Float(S(k));
            w.Int(0);                           // package
        }
    }
}
