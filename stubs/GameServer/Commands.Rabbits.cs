// Stands in for the game's server: the rabbits (Message_Rabbit): upgrade, buy, choose for the race, dress and buy
// avatars; the rabbits' best wish (bless) and the global multiple that their levels give.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        partial void RegisterRabbits()
        {
            handlers[1003] = RabbitUpgrade;
            handlers[1004] = RabbitPurchase;
            handlers[1005] = RabbitGoRace;
            handlers[1006] = RabbitDress;
            handlers[1007] = RabbitAvPurchase;
        }

        private Seed.RabbitSeed NeedRabbitSeed(Request r)
        {
            Seed.RabbitSeed rs = world.Seed.rabbits.Find(x => x.id == r.Int("rabbitCode"));
            if (rs == null)
                throw new BadRequest();
            return rs;
        }

        private static RabbitState Own(Player p, int rabbitId)
        {
            RabbitState own;
            p.Rabbits.TryGetValue(rabbitId, out own);
            return own;
        }

        // Gold (asset 1001) to go from this level to the next, as RabbitLv's materials say.
        private static int RabbitUpgradeCost(int level)
        {
            return 100 * level;
        }

        // Spends an asset when the player has enough.
        private bool Spend(Player p, int code, int amount)
        {
            if (world.Asset(p, code) < amount)
                return false;
            p.Assets[code] = world.Asset(p, code) - amount;
            return true;
        }

        // A reply, then the player's assets (2000), which is how the client learns what was spent.
        private List<Packet> WithAssets(Packet reply, Player p)
        {
            return new List<Packet> { reply, new Packet(2000, PlayerAsset(p, World.NowMs())) };
        }

        // 1003: ok, i32 rabbitId, i32 used, RabbitBase, RabbitLv, Bless, GlobalInfo. The one-key upgrade is bought with
        // real money, which is never paid here.
        private List<Packet> RabbitUpgrade(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.RabbitSeed rs = NeedRabbitSeed(r);
            RabbitState own = Own(p, rs.id);
            if (own == null || r.Int("isOneKeyUpgrade") != 0 || own.Level >= world.Seed.rabbitMaxLevel)
                return One(1003, new PacketWriter().Byte(0));
            int cost = RabbitUpgradeCost(own.Level);
            if (!Spend(p, 1001, cost))
                return Error(1003, ALERT_BAD_REQUEST);
            own.Level++;
            return RabbitReply(1003, new PacketWriter().Byte(1).Int(rs.id).Int(cost), p, own);
        }

        // 1004: ok, RabbitBase, RabbitLv, Bless, GlobalInfo; the price in gold is spent.
        private List<Packet> RabbitPurchase(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.RabbitSeed rs = NeedRabbitSeed(r);
            if (Own(p, rs.id) != null)
                return One(1004, new PacketWriter().Byte(0));
            if (!Spend(p, 1001, rs.gold))
                return Error(1004, ALERT_BAD_REQUEST);
            RabbitState own = new RabbitState { Id = rs.id, NowAvatar = rs.avatars[0] };
            own.Avatars.Add(own.NowAvatar);
            p.Rabbits[rs.id] = own;
            return RabbitReply(1004, new PacketWriter().Byte(1), p, own);
        }

        // 1005: ok; an owned rabbit runs the next races.
        private List<Packet> RabbitGoRace(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.RabbitSeed rs = NeedRabbitSeed(r);
            if (Own(p, rs.id) == null)
                return One(1005, new PacketWriter().Byte(0));
            p.OnRaceRabbit = rs.id;
            return One(1005, new PacketWriter().Byte(1));
        }

        // 1006: ok, PropList of the rabbit now; it wears an avatar it owns.
        private List<Packet> RabbitDress(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.RabbitSeed rs = NeedRabbitSeed(r);
            RabbitState own = Own(p, rs.id);
            int av = r.Int("avId");
            if (own == null || !own.Avatars.Contains(av))
                return One(1006, new PacketWriter().Byte(0));
            own.NowAvatar = av;
            return One(1006, new PacketWriter().Byte(1).PropList(RabbitProps(own.Level)));
        }

        // 1007: ok, b repeat (never: a bought avatar is kept), GlobalInfo; the avatar's price is spent.
        private List<Packet> RabbitAvPurchase(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.RabbitSeed rs = NeedRabbitSeed(r);
            RabbitState own = Own(p, rs.id);
            int av = r.Int("avCode");
            List<int> price;
            if (own == null || !rs.avatars.Contains(av) || own.Avatars.Contains(av)
                || !world.Seed.avatarPrices.TryGetValue(av.ToString(), out price))
                return One(1007, new PacketWriter().Byte(0));
            if (!Spend(p, price[0], price[1]))
                return Error(1007, ALERT_BAD_REQUEST);
            own.Avatars.Add(av);
            PacketWriter w = new PacketWriter().Byte(1).Byte(0);
            WriteGlobalInfo(w, p);
            return WithAssets(new Packet(1007, w), p);
        }

        // The rest of an upgrade's or a purchase's reply: the rabbit's RabbitBase and RabbitLv, Bless, GlobalInfo; then the
        // player's assets.
        private List<Packet> RabbitReply(short cmdId, PacketWriter w, Player p, RabbitState own)
        {
            WriteRabbitBase(w, own.Level, own.NowAvatar);
            WriteRabbitLv(w, own.Level);
            WriteBless(w, p);
            WriteGlobalInfo(w, p);
            return WithAssets(new Packet(cmdId, w), p);
        }

        // RabbitBase (MessagePackFactory.SyncRabbitBase): i32 level, i32 avatar, PropList at the top level.
        private void WriteRabbitBase(PacketWriter w, int level, int avatar)
        {
            w.Int(level).Int(avatar).PropList(RabbitProps(world.Seed.rabbitMaxLevel));
        }

        // RabbitLv (MessagePackFactory.SyncRabbitLv): PropList now, b not at max, then the next level and its gold;
        // the one-key upgrade is the package of the seed.
        private void WriteRabbitLv(PacketWriter w, int level)
        {
            w.PropList(RabbitProps(level));
            bool notMax = level < world.Seed.rabbitMaxLevel;
            w.Bool(notMax);
            if (notMax)
            {
                List<KeyValuePair<int, int>> mats = new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1001, RabbitUpgradeCost(level)) };
                w.Int(level + 1).PropList(RabbitProps(level + 1)).Pairs(mats).Int(level + 1).Pairs(mats);
                w.Int(world.Seed.oneKeyMoney).Int(world.Seed.oneKeyPackage).Short(0);   // the one-key upgrade, for real money
            }
        }

        private static int RabbitTotalLevel(Player p)
        {
            int total = 0;
            foreach (RabbitState rs in p.Rabbits.Values)
                total += rs.Level;
            return total;
        }

        // The best wish grows with the owned rabbits' total level: max HP, race gold and score additions.
        private static List<KeyValuePair<int, float>> BlessProps(int totalLevel)
        {
            return new List<KeyValuePair<int, float>>
            {
                new KeyValuePair<int, float>(10001, 10 * totalLevel),
                new KeyValuePair<int, float>(10173, 100 * totalLevel),
                new KeyValuePair<int, float>(10183, 100 * totalLevel),
            };
        }

        // Bless (MessagePackFactory.SynceRabbitBlessInfo): i32 total level, PropList, i32 next, PropList, PropList max.
        private void WriteBless(PacketWriter w, Player p)
        {
            int total = RabbitTotalLevel(p);
            w.Int(total).PropList(BlessProps(total)).Int(total + 1).PropList(BlessProps(total + 1))
             .PropList(BlessProps(world.Seed.rabbits.Count * world.Seed.rabbitMaxLevel));
        }

        // GlobalInfo (MessagePackFactory.SyncGlobalInfo): the final multiple, a tenth a rabbit level past the first.
        private void WriteGlobalInfo(PacketWriter w, Player p)
        {
            float multiple = (RabbitTotalLevel(p) - 1) / 10f;
            w.PropList(new List<KeyValuePair<int, float>> { new KeyValuePair<int, float>(10250, multiple) });
        }
    }
}
