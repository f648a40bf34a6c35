// Stands in for the game's server: the store area's commands (store, diamond list, mall, packages). Real-money
// purchases (PayOrder 10000 and the pay results) stay in Commands.cs: never paid.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        // BpRewardType.StartItem (the others: RWD_* in Commands.cs).
        const int RWD_START_ITEM = 10;
        // MallGoodTipType and MallGoodLimitType.
        const byte MALL_HOT = 1, MALL_DISCOUNT = 2, MALL_DAILY_LIMIT = 1;

        partial void RegisterStore()
        {
            handlers[6200] = StorePurchase;
            handlers[2001] = DiamondStore;
            handlers[2002] = MallTabInfo;
            handlers[2003] = MallPurchase;
        }

        // Message_Game.OnStorePurchaseReceive reads ok and then waits for the reward list (5000); the balances follow
        // in the asset push (2000).
        private List<Packet> StorePurchase(Request r)
        {
            Player p = NeedPlayer(r);
            int id = r.Int("storeCode");
            Seed.StoreSeed s = world.Seed.store.Find(x => x.id == id);
            if (s == null || !world.CanPay(p, s.price[0], s.price[1]))
                return One(6200, new PacketWriter().Byte(0));
            world.Pay(p, s.price[0], s.price[1]);
            world.Grant(p, s.goods[0], s.goods[1]);
            List<Packet> list = One(6200, new PacketWriter().Byte(1));
            list.Add(new Packet(5000, Rewards(s.goods[0], s.goods[1])));
            list.Add(new Packet(2000, PlayerAsset(p, World.NowMs())));
            return list;
        }

        // Message_Item.OnRewardListRcv -> ResourceManager.HanlderRewardContentFromSrv: one reward.
        private static PacketWriter Rewards(int code, int amount)
        {
            int type = code == 1001 ? RWD_GOLD : code == 1002 ? RWD_DIAMOND : code == World.STAMINA ? RWD_ACTION_POINT : RWD_ITEM;
            return new PacketWriter().Short(1).Byte(type).Int(code).Int(amount);
        }

        // Message_Game.OnDimaondListRcv -> PlayerManager.InitDiamondStoreList: arr<(i32 id, DataRMBStore)>.
        private List<Packet> DiamondStore(Request r)
        {
            NeedPlayer(r);
            PacketWriter w = new PacketWriter().Byte(1).Short(world.Seed.rmbStore.Count);
            foreach (Seed.RmbSeed s in world.Seed.rmbStore)
                w.Int(s.id).Int(s.diamonds).Int(s.diamondsFree).Int(s.badges).Int(s.badgesFree).Float(s.rmb)
                 .Str(s.code).Str(s.name).Str(s.icon).Int(s.package).Byte(0);
            return One(2001, w);
        }
    
        // Message_Mall.OnMallTabQuery: arr<MallServerInfo> of the tab.
        private List<Packet> MallTabInfo(Request r)
        {
            Player p = NeedPlayer(r);
            int tab = r.Int("tabCode");
            List<Seed.MallSeed> goods = world.Seed.mall.FindAll(m => m.tab == tab);
            long now = World.NowMs();
            PacketWriter w = new PacketWriter().Byte(1).Short(goods.Count);
            foreach (Seed.MallSeed m in goods)
            {
                w.Int(m.id);
                if (m.discount > 0)
                    w.Byte(MALL_DISCOUNT).Long(m.discountDays * 86400000L).Long(now).Float(m.discount).Int(m.price[0]).Int(World.MallPrice(m));
                else
                    w.Byte(m.hot ? MALL_HOT : 0);
                if (m.dailyLimit > 0)
                    w.Byte(MALL_DAILY_LIMIT).Int(world.MallBought(p, m.id)).Int(m.dailyLimit);
                else
                    w.Byte(0);
            }
            return One(2002, w);
        }

        // Message_Mall.OnMallPurchase reads ok, refreshes the tab and waits for the reward list; balances in 2000.
        private List<Packet> MallPurchase(Request r)
        {
            Player p = NeedPlayer(r);
            int id = r.Int("shopId");
            Seed.MallSeed m = world.Seed.mall.Find(x => x.id == id && x.tab == r.Int("tabCode"));
            if (m == null || (m.dailyLimit > 0 && world.MallBought(p, id) >= m.dailyLimit)
                || !world.CanPay(p, m.price[0], World.MallPrice(m)) || !CanGrantReward(m.goods[0]))
                return One(2003, new PacketWriter().Byte(0));
            world.Pay(p, m.price[0], World.MallPrice(m));
            p.MallBoughtToday[id] = world.MallBought(p, id) + 1;
            List<Packet> list = One(2003, new PacketWriter().Byte(1));
            list.Add(new Packet(5000, GrantReward(p, m.goods[0], m.goods[1], m.goods[2])));
            list.Add(new Packet(2000, PlayerAsset(p, World.NowMs())));
            return list;
        }

        // Rewards of types whose reward-list entry is (i32 id, i32 amount): gold, diamonds, items, start items.
        private static bool CanGrantReward(int type)
        {
            return type == RWD_GOLD || type == RWD_DIAMOND || type == RWD_ITEM || type == RWD_START_ITEM;
        }

        private PacketWriter GrantReward(Player p, int type, int id, int amount)
        {
            if (type == RWD_START_ITEM)
            {
                int n;
                p.StartItems.TryGetValue(id, out n);
                p.StartItems[id] = n + amount;
            }
            else if (type == RWD_ITEM)
            {
                int n;
                p.Items.TryGetValue(id, out n);
                p.Items[id] = n + amount;
            }
            else
                world.Grant(p, id, amount);
            return new PacketWriter().Short(1).Byte(type).Int(id).Int(amount);
        }
    }
}
