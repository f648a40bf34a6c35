// Stands in for the game's server: the endless run (AddPoint 3035, RaceItemPurchase 8003, LevelEnter 3001 for the
// endless race, level 999; its respawn 3004 and result 3002) and the cake event (GetCakeInfo 3032).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        public const int ENDLESS_LEVEL = 999;
        const int ASSET_ENDLESS_KEY = 1016;
        static readonly int[] ENDLESS_BOXES = { 1, 2, 3 };     // the checkpoints that give a reward box (3001's list)
        const int ENDLESS_BOX_GOLD = 100;

        partial void RegisterEndless()
        {
            handlers[3035] = AddPoint;
            handlers[8003] = RaceItemPurchase;
            handlers[3032] = CakeInfo;
            handlers[3004] = EndlessRespawn;
        }

        // Message_AddPoint.OnAddPoint: ok, f32 the score bonus (a tenth a VIP level).
        private List<Packet> AddPoint(Request r)
        {
            Player p = NeedPlayer(r);
            return One(3035, new PacketWriter().Byte(1).Float(0.1f * p.VipLevel));
        }

        // The chosen start items ("1,3"), bought at their prices: ok, then the assets (2000); 0 when one is short.
        private List<Packet> RaceItemPurchase(Request r)
        {
            Player p = NeedPlayer(r);
            Dictionary<int, int> cost = new Dictionary<int, int>();
            foreach (string id in (r.Str("preMatchItemStr") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                List<int> price;
                if (!world.Seed.raceItemPrices.TryGetValue(id.Trim(), out price))
                    throw new BadRequest();
                int c;
                cost.TryGetValue(price[0], out c);
                cost[price[0]] = c + price[1];
            }
            foreach (KeyValuePair<int, int> c in cost)
                if (world.Asset(p, c.Key) < c.Value)
                    return One(8003, new PacketWriter().Byte(0));
            foreach (KeyValuePair<int, int> c in cost)
                p.Assets[c.Key] -= c.Value;
            return WithAssets(new Packet(8003, new PacketWriter().Byte(1)), p);
        }

        // LevelEnter for the endless race: it costs the endless stamina and a key if the player has one. The reply as
        // the race's (FillRaceData: the player alone), then RaceInfo.InitEndlessRace: s16 track (-4: Waypoints_D1), i32 best score,
        // friends' runs (none kept), the difficulty, damage and item-distance lists, respawn diamonds, checkpoints and
        // times, the free respawn distance, the speed-up and the reward boxes; the rabbit's props. The assets follow (2000).
        private List<Packet> EndlessEnter(Request r)
        {
            Player p = NeedPlayer(r);
            long now = World.NowMs(), remain;
            int stamina = world.Stamina(p, now, out remain);
            if (stamina < world.Seed.endlessStaminaCost)
                return One(3001, new PacketWriter().Byte(0));
            LevelSpendStamina(p, stamina - world.Seed.endlessStaminaCost, now);
            if (world.Asset(p, ASSET_ENDLESS_KEY) > 0)
                p.Assets[ASSET_ENDLESS_KEY]--;
            RabbitState rs = p.Rabbits[p.OnRaceRabbit];
            p.RaceLevel = ENDLESS_LEVEL;
            p.EndlessRespawnDiamond = 10;
            p.RaceId = nextRaceId++;
            PacketWriter w = new PacketWriter().Byte(1).Int(p.RaceId).Short(1);
            Racer(w, p.Name, p.PlayerId, p.Icon, p.VipLevel, 1, rs.Id, rs.NowAvatar, p.WornCore, "");
            w.Bool(false).Short(-4).Int((int)world.RankScores(p)[0]).Short(0);
            w.Str("98_1_2_3").Str("1_1.2_1.5_2").Str("300,600,900").Int(p.EndlessRespawnDiamond);
            w.Float(100).Float(100).Float(20).Float(30).Float(50).Float(0.1f).Float(0.05f).Str(string.Join(",", ENDLESS_BOXES));
            w.Short(1).Int(rs.Id).PropList(RabbitProps(rs.Level));
            return WithAssets(new Packet(3001, w), p);
        }

        // LevelRespawn (3004) of the endless race run out of time or hit points: free within the first 50 m, else for
        // the respawn's diamonds (the next one costs twice as much); ok, i32 seconds added, i32 the next price; too few
        // diamonds: 0, i32 10032.
        private List<Packet> EndlessRespawn(Request r)
        {
            Player p = NeedPlayer(r);
            if (p.RaceLevel != ENDLESS_LEVEL || p.RaceId == 0)
                throw new BadRequest();
            if (float.Parse(r.Str("dist"), System.Globalization.CultureInfo.InvariantCulture) > 50)
            {
                if (world.Asset(p, 1002) < p.EndlessRespawnDiamond)
                    return One(3004, new PacketWriter().Byte(0).Int(10032));
                p.Assets[1002] -= p.EndlessRespawnDiamond;
                p.EndlessRespawnDiamond *= 2;
            }
            return WithAssets(new Packet(3004, new PacketWriter().Byte(1).Int(20).Int(p.EndlessRespawnDiamond)), p);
        }

        // LevelResult (3002) of the endless race, as Message_Level.OnLevelResultRcv reads it: the checkpoints passed
        // (the run's count of them; the first at 100 m, then every 100 m), the distance, the fruits, the combo, the best score kept (2: a new
        // record; 1: the week's best, the first run of the week), the best combo and perfects kept, each with whether the run
        // beat it,
        // the score and the gold picked up (the gold is the player's), a reward box (100 gold) for each box checkpoint passed, no friend passed.
        private List<Packet> EndlessResult(Player p, int score, int gold, float dist, int watermelon, int pineapple, int apple, int maxCombo, int perfect, int checkpoints)
        {
            int record = score > p.EndlessScore ? 2 : score > p.EndlessWeekScore ? 1 : 0;
            bool bestCombo = maxCombo > p.EndlessBestCombo, bestPerfect = perfect > p.EndlessBestPerfect;
            p.EndlessScore = System.Math.Max(p.EndlessScore, score);
            p.EndlessWeekScore = System.Math.Max(p.EndlessWeekScore, score);
            p.EndlessBestCombo = System.Math.Max(p.EndlessBestCombo, maxCombo);
            p.EndlessBestPerfect = System.Math.Max(p.EndlessBestPerfect, perfect);
            p.Assets[1001] = world.Asset(p, 1001) + gold;
            PacketWriter w = new PacketWriter().Byte(1).Int(checkpoints).Byte(0).Float(dist);
            w.Int(watermelon).Int(pineapple).Int(apple).Int(0).Int(maxCombo).Int(0);
            w.Byte(record).Int((int)p.EndlessScore).Bool(bestCombo).Int(p.EndlessBestCombo).Bool(bestPerfect).Int(p.EndlessBestPerfect).Byte(0);
            w.Int(score).Int(0).Str("").Int(gold).Int(0).Str("");
            int boxes = 0;                                      // a box at each of the reward boxes' checkpoints (1, 2, 3)
            foreach (int at in ENDLESS_BOXES)
                if (checkpoints >= at) boxes++;
            w.Short(boxes);
            for (int i = 0; i < boxes; i++)
            {
                w.Int(3).Short(1).Byte(1).Int(1001).Int(ENDLESS_BOX_GOLD);
                p.Assets[1001] += ENDLESS_BOX_GOLD;
            }
            w.Bool(false);
            return WithAssets(new Packet(3002, w), p);
        }

        // Message_Cake.RcvGetCakeInfo: the cake contest is the endless score's contest, among every player (League, 1)
        // or the player and friends (Friend, 2): ok, no alert, b match type, i32 group, i64 ms left, str country,
        // s16 own rank (0: none), i32 score, b up, i32 best; arr<CakeRankInfo>; for the league (the handler reads it
        // when its parameter is 1) b no tip, b no news.
        private List<Packet> CakeInfo(Request r)
        {
            Player p = NeedPlayer(r);
            int asked = r.Int("applyMatchType");
            if (asked < 0 || asked > 2)
                throw new BadRequest();
            int type = asked == 0 ? 1 : asked;                  // none chosen yet (the endless result's way home): the league
            List<Player> ranked = world.Ranking(p, RANK_CLASSIC_POINT, type == 2);
            long score = world.RankScores(p)[0];
            PacketWriter w = new PacketWriter().Byte(1).Byte(0).Byte(type).Int(1).Long(world.Seed.rankMinutesLeft * 60000)
                .Str(world.Seed.nation).Short(ranked.IndexOf(p) + 1).Int((int)score).Byte(0).Int((int)p.EndlessScore);
            w.Short(ranked.Count);
            for (int i = 0; i < ranked.Count; i++)
            {
                Player x = ranked[i];
                w.Short(i + 1).Str(x.PlayerId).Str(x.Name).Str(x.Icon).Int(x.VipLevel).Byte(0).Str(world.Seed.nation)
                 .Int((int)world.RankScores(x)[0]).Byte(0);
            }
            if (asked == 1)
                w.Byte(0).Byte(0);
            return One(3032, w);
        }
    }
}
