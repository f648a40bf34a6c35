// Stands in for the game's server: rewards (the 5000 RewardList push and the assets after it) and the not-enough-
// resources package (2004 ResPacketGet).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        partial void RegisterTips()
        {
            handlers[2004] = ResPacketGet;
        }

        // Message_Item.RcvNotEnoughResGetPacket: the package that offers the missing item (the seed's itemResPackets).
        private List<Packet> ResPacketGet(Request r)
        {
            NeedPlayer(r);
            int itemId = r.Int("itemId");
            int pkgId;
            if (r.Int("itemNum") <= 0 || !world.Seed.itemResPackets.TryGetValue(itemId.ToString(), out pkgId))
                return Error(2004, ALERT_BAD_REQUEST);
            return One(2004, new PacketWriter().Byte(1).Int(pkgId));
        }

        // Gives rewards written as the tables write them ("type_id_num,..."); returns the pushes that tell the client: the
        // reward list (Message_Item.OnRewardListRcv) and the assets after it. They go after the reply that asked, whose
        // handler registers the reward panel (GameManager.RegisterRwdPanel) that the reward list then opens.
        private List<Packet> GiveRewards(Player p, string rewards)
        {
            long now = World.NowMs();
            string[] parts = rewards.Split(',');
            PacketWriter w = new PacketWriter().Short(parts.Length);
            foreach (string part in parts)
            {
                string[] f = part.Split('_');
                int type = int.Parse(f[0]), id = int.Parse(f[1]), num = int.Parse(f[2]);
                if (type == RWD_ACTION_POINT)
                {
                    long remain;
                    p.StaminaAt = world.Stamina(p, now, out remain) + num;
                    p.StaminaStampMs = now;
                }
                else if (type == RWD_ITEM)
                {
                    int had;
                    p.Items.TryGetValue(id, out had);
                    p.Items[id] = had + num;
                }
                else if (type == RWD_GOLD || type == RWD_DIAMOND || type == RWD_CARROT || type == RWD_STONE)
                    p.Assets[id] = world.Asset(p, id) + num;
                else
                    throw new BadRequest();
                w.Byte(type).Int(id).Int(num);
            }
            return new List<Packet> { new Packet(5000, w), new Packet(2000, PlayerAsset(p, now)) };
        }
    }
}
