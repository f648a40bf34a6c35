// Stands in for the game's server: the nitro cores (Message_Core): upgrade, wear and buy; the cores' black tech.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        partial void RegisterCores()
        {
            handlers[8101] = CoreUpgrade;
            handlers[8102] = CoreWear;
            handlers[8109] = CoreBuy;
        }

        private Seed.CoreSeed NeedCoreSeed(Request r)
        {
            Seed.CoreSeed cs = world.Seed.cores.Find(x => x.id == r.Int("nitroCoreCode"));
            if (cs == null)
                throw new BadRequest();
            return cs;
        }

        private static int CoreLevel(Player p, int coreId)
        {
            int level;
            return p.CoreLevels.TryGetValue(coreId, out level) ? level : 1;
        }

        // Gold to go from this level to the next, as CoreLv's materials say.
        private static int CoreUpgradeCost(int level)
        {
            return 100 * level;
        }

        // 8101: ok, i32 id, BlackTec, CoreLv, arr<RabbitProp>, arr<i32 unlocked core>, GlobalInfo. A one-key upgrade is
        // bought with real money, never paid here.
        private List<Packet> CoreUpgrade(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.CoreSeed cs = NeedCoreSeed(r);
            int level = CoreLevel(p, cs.id);
            if (!p.CoreFatigue.ContainsKey(cs.id) || r.Int("isOneKeyUpgrade") != 0 || level >= world.Seed.coreMaxLevel)
                return One(8101, new PacketWriter().Byte(0));
            if (!Spend(p, 1001, CoreUpgradeCost(level)))
                return Error(8101, ALERT_BAD_REQUEST);
            p.CoreLevels[cs.id] = level + 1;
            PacketWriter w = new PacketWriter().Byte(1).Int(cs.id);
            WriteBlackTec(w, p);
            WriteCoreLv(w, level + 1);
            w.Short(0).Short(0);
            WriteGlobalInfo(w, p);
            return WithAssets(new Packet(8101, w), p);
        }

        // 8102: ok, arr<RabbitProp> (none change); an owned core is worn.
        private List<Packet> CoreWear(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.CoreSeed cs = NeedCoreSeed(r);
            if (!p.CoreFatigue.ContainsKey(cs.id))
                return One(8102, new PacketWriter().Byte(0));
            p.WornCore = cs.id;
            return One(8102, new PacketWriter().Byte(1).Short(0));
        }

        // 8109: ok, i32 id, BlackTec, CoreLv, arr<(i32 unlocked core, b buy type)>, GlobalInfo; the gold price is spent.
        private List<Packet> CoreBuy(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.CoreSeed cs = NeedCoreSeed(r);
            if (p.CoreFatigue.ContainsKey(cs.id))
                return One(8109, new PacketWriter().Byte(0));
            if (!Spend(p, 1001, cs.gold))
                return Error(8109, ALERT_BAD_REQUEST);
            p.CoreFatigue[cs.id] = world.Seed.coreFatigueMax;
            p.CoreLevels[cs.id] = 1;
            PacketWriter w = new PacketWriter().Byte(1).Int(cs.id);
            WriteBlackTec(w, p);
            WriteCoreLv(w, 1);
            w.Short(0);
            WriteGlobalInfo(w, p);
            return WithAssets(new Packet(8109, w), p);
        }

        // CoreLv (MessagePackFactory.SyncCoreLv): i32 level, PropList, b not at max, then the next level and its gold;
        // the one-key upgrade is the rabbit's package of the seed.
        private void WriteCoreLv(PacketWriter w, int level)
        {
            w.Int(level).PropList(CoreProps(level));
            bool notMax = level < world.Seed.coreMaxLevel;
            w.Bool(notMax);
            if (notMax)
            {
                List<KeyValuePair<int, int>> mats = new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1001, CoreUpgradeCost(level)) };
                w.Int(level + 1).PropList(CoreProps(level + 1)).Pairs(mats).Int(level + 1).Pairs(mats);
                w.Int(world.Seed.oneKeyMoney).Int(world.Seed.oneKeyPackage).Short(0);   // the one-key upgrade, for real money, as the rabbit's
            }
        }

        // The black tech grows with the owned cores' total level: max nitro, score addition, energy.
        private static List<KeyValuePair<int, float>> BlackTecProps(int totalLevel)
        {
            return new List<KeyValuePair<int, float>>
            {
                new KeyValuePair<int, float>(10071, 10 * totalLevel),
                new KeyValuePair<int, float>(10183, 100 * totalLevel),
                new KeyValuePair<int, float>(10248, 100 * totalLevel),
            };
        }

        // BlackTec (MessagePackFactory.SyncCoreBlackTec): i32 total level, PropList, i32 next, PropList, PropList max.
        private void WriteBlackTec(PacketWriter w, Player p)
        {
            int total = 0;
            foreach (int id in p.CoreFatigue.Keys)
                total += CoreLevel(p, id);
            w.Int(total).PropList(BlackTecProps(total)).Int(total + 1).PropList(BlackTecProps(total + 1))
             .PropList(BlackTecProps(world.Seed.cores.Count * world.Seed.coreMaxLevel));
        }
    }
}
