// Stands in for the game's server: the store area's commands (store, diamond list, mall, packages). Real-money
// purchases (PayOrder 10000 and the pay results) stay in Commands.cs: never paid.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        // BpRewardType of a reward list (5000): Gold, Diamond, ActionPoint (stamina), Item.

        partial void RegisterStore()
        {
            handlers[6200] = StorePurchase;
            handlers[2001] = DiamondStore;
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
    }
}
