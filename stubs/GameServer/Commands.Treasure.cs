// Stands in for the game's server: the treasure spaces and rabbit pieces (TreasureMain 3028, TreasureChangeRabbit 3029,
// TreasureChangeCore 3030, PieceMain 3031) and LevelEnter 3001 for a treasure or an endless race.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        partial void RegisterTreasure()
        {
            handlers[3028] = TreasureMain;
            handlers[3029] = r => TreasureChange(r, 3029);
            handlers[3030] = r => TreasureChange(r, 3030);
            handlers[3031] = PieceMain;
            // LevelEnter (the level area's) serves the endless level 999 and the treasure types 1..3 here.
            Func<Request, List<Packet>> level = handlers[3001];
            handlers[3001] = r => r.Int("levelId") == ENDLESS_LEVEL ? EndlessEnter(r)
                : world.Seed.treasures.Exists(t => t.type == r.Int("levelId")) ? TreasureEnter(r) : level(r);
        }

        private TreasureState TreasureOf(Player p, int type)
        {
            TreasureState ts;
            if (!p.Treasures.TryGetValue(type, out ts))
            {
                Seed.TreasureSeed s = world.Seed.treasures.Find(t => t.type == type);
                if (s == null)
                    throw new BadRequest();
                p.Treasures[type] = ts = new TreasureState { LastRabbit = p.OnRaceRabbit, LastCore = p.WornCore > 0 ? p.WornCore : world.Seed.startCore };
            }
            return ts;
        }

        private bool TreasureUnlocked(Player p, Seed.TreasureSeed s)
        {
            return s.level == 0 || LevelStateOf(p, s.level).Star > 0;
        }

        // The score and extra factors of a choice: the recommended rabbit and core add to them.
        private static void TreasureFactors(PacketWriter w, TreasureState ts, Seed.TreasureSeed s)
        {
            w.Float(TreasureScoreFactor(ts, s)).Float(TreasureExtraFactor(ts, s));
        }

        private static float TreasureScoreFactor(TreasureState ts, Seed.TreasureSeed s)
        {
            return (ts.LastRabbit == s.recRabbit ? 0.25f : 0) + (ts.LastCore == s.recCore ? 0.125f : 0);
        }

        private static float TreasureExtraFactor(TreasureState ts, Seed.TreasureSeed s)
        {
            return ts.LastRabbit == s.recRabbit ? 0.5f : 0.25f;
        }

        // TreasureSpaceInfo.InitWithBm (a space) or InitPieceWithBm (a piece), unlocked ones with their state.
        private void TreasureInfo(PacketWriter w, Player p, Seed.TreasureSeed s)
        {
            bool open = TreasureUnlocked(p, s);
            TreasureState ts = TreasureOf(p, s.type);
            w.Short(s.sysId);
            if (s.rabbit != 0)
                w.Int(s.rabbit).Int(s.type);
            w.Bool(open);
            if (s.rabbit == 0)
                w.Byte(0);
            if (!open)
                return;
            if (s.rabbit == 0)
                w.Bool(true).Int(Math.Max(0, world.Seed.treasureRuns - ts.Runs));
            else
                w.Bool(true).Bool(false).Int(world.Seed.treasureStamina);
            w.Int(s.recRabbit).Int(s.recCore).Int(ts.LastRabbit).Int(ts.LastCore);
            TreasureFactors(w, ts, s);
            w.Int(ts.Best);
        }

        // Message_Level.OnTreasureMainRcv (TreasureSpaceManager.InitTSData): ok, i32 stamina a run, gold, energy, box.
        private List<Packet> TreasureMain(Request r)
        {
            Player p = NeedPlayer(r);
            PacketWriter w = new PacketWriter().Byte(1).Int(world.Seed.treasureStamina);
            foreach (Seed.TreasureSeed s in world.Seed.treasures)
                TreasureInfo(w, p, s);
            return One(3028, w);
        }

        // The rabbit (3029, one the player owns) or the core (3030, one the player has) of a treasure type:
        // ok, i32 the one now chosen, f32 score factor, f32 extra factor.
        private List<Packet> TreasureChange(Request r, short cmd)
        {
            Player p = NeedPlayer(r);
            int type = r.Int("type");
            Seed.TreasureSeed s = world.Seed.treasures.Find(t => t.type == type);
            TreasureState ts = TreasureOf(p, type);
            if (cmd == 3029)
            {
                int id = r.Int("afterRabbit");
                if (!p.Rabbits.ContainsKey(id))
                    return One(cmd, new PacketWriter().Byte(0));
                ts.LastRabbit = id;
            }
            else
            {
                int id = r.Int("afterCore");
                if (!p.CoreFatigue.ContainsKey(id))
                    return One(cmd, new PacketWriter().Byte(0));
                ts.LastCore = id;
            }
            PacketWriter w = new PacketWriter().Byte(1).Int(cmd == 3029 ? ts.LastRabbit : ts.LastCore);
            TreasureFactors(w, ts, s);
            return One(cmd, w);
        }

        // Message_Level.OnPieceMainRcv (InitTSData4Piece): ok, i32 runs left, b double, arr<piece>.
        private List<Packet> PieceMain(Request r)
        {
            Player p = NeedPlayer(r);
            PacketWriter w = new PacketWriter().Byte(1).Int(Math.Max(0, world.Seed.pieceRuns - p.PieceRunsUsed)).Bool(false);
            w.Short(world.Seed.pieces.Count);
            foreach (Seed.TreasureSeed s in world.Seed.pieces)
                TreasureInfo(w, p, s);
            return One(3031, w);
        }

        // LevelEnter for a treasure race (levelId the type, rabbitId the piece's rabbit or 0): an unlocked space or piece
        // with runs left costs its stamina and a run. FillRaceData: ok, i32 raceId, the player with the chosen rabbit,
        // b ad respawn, i32 track level, i32 x2 respawn diamonds, [box: f32 checkpoint distance]; the rabbit's props.
        private List<Packet> TreasureEnter(Request r)
        {
            Player p = NeedPlayer(r);
            int type = r.Int("levelId"), piece = r.Int("rabbitId");
            Seed.TreasureSeed s = piece == 0 ? world.Seed.treasures.Find(t => t.type == type)
                : world.Seed.pieces.Find(t => t.rabbit == piece && t.type == type);
            if (s == null)
                throw new BadRequest();
            TreasureState ts = TreasureOf(p, type);
            long now = World.NowMs(), remain;
            int stamina = world.Stamina(p, now, out remain);
            bool runsLeft = piece == 0 ? ts.Runs < world.Seed.treasureRuns : p.PieceRunsUsed < world.Seed.pieceRuns;
            if (!TreasureUnlocked(p, s) || !runsLeft || stamina < world.Seed.treasureStamina)
                return One(3001, new PacketWriter().Byte(0));
            LevelSpendStamina(p, stamina - world.Seed.treasureStamina, now);
            if (piece == 0)
                ts.Runs++;
            else
                p.PieceRunsUsed++;
            RabbitState rs = p.Rabbits[ts.LastRabbit];
            p.RaceLevel = type;
            p.RaceId = nextRaceId++;
            PacketWriter w = new PacketWriter().Byte(1).Int(p.RaceId).Short(1);
            Racer(w, p.Name, p.PlayerId, p.Icon, p.VipLevel, 1, rs.Id, rs.NowAvatar, ts.LastCore, "");
            w.Bool(false).Int(world.Seed.treasureLevel).Int(10).Int(20);
            if (type == 3)
                w.Float(500);
            w.Short(1).Int(rs.Id).PropList(RabbitProps(rs.Level));
            return One(3001, w);
        }

        // LevelResult 3002 of a treasure race (Message_Level.OnLevelResultRcv, RaceType.Treasure): b double gold, i32 score,
        // i32 score with the choice's score factor, the space's gain (gold: i32 with the extra factor, added to the
        // player's gold; energy: i32; box: i32, str score rewards), arr<drop>, b best score, f32 extra factor (gold, box).
        private List<Packet> TreasureResult(Player p, int type, int score, int gold)
        {
            TreasureState ts = TreasureOf(p, type);
            Seed.TreasureSeed s = world.Seed.treasures.Find(t => t.type == type);
            float extra = TreasureExtraFactor(ts, s);
            int total = (int)(score * (1 + TreasureScoreFactor(ts, s)));
            PacketWriter w = new PacketWriter().Byte(1).Bool(false).Int(score).Int(total);
            if (type == 1)
            {
                gold = (int)(gold * (1 + extra));
                p.Assets[1001] = world.Asset(p, 1001) + gold;
                w.Int(gold);
            }
            else if (type == 2)
                w.Int(0);
            else
                w.Int(0).Str("");
            w.Short(0).Bool(total > ts.Best);
            ts.Best = Math.Max(ts.Best, total);
            if (type != 2)
                w.Float(extra);
            return One(3002, w);
        }
    }
}
