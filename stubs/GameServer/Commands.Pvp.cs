// Stands in for the game's server: the ladder (PVP) arena's match (7000 over HTTP, 7001 over TCP), answered from the
// player's assets with the seeded rival as the opponent.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        // GameAlert word: not enough of the entry price.
        public const string ALERT_PVP_PRICE = "tip_need_gold";

        partial void RegisterPvp()
        {
            handlers[7000] = PvpMatchInit;
            handlers[7001] = PvpMatchEnter;
            foreach (KeyValuePair<string, int> g in world.Seed.pvpGold)
            {
                Player p = world.FindByLogin(0, g.Key);
                if (p != null)
                    p.Assets[1001] = g.Value;
            }
        }

        // Message_Pvp.OnPVPMatchInit: ok.
        private List<Packet> PvpMatchInit(Request r)
        {
            NeedPlayer(r);
            return One(7000, new PacketWriter().Byte(1));
        }

        // Message_Pvp.SendPvpMatchMessage: s playerId, i32 price code, arr<i32> race items, f energy, f sp. The price of
        // that code is spent; then 7001 (ok, s address), the assets (2000) and the match with the rival (7003).
        private List<Packet> PvpMatchEnter(Request r)
        {
            PacketReader b = r.Body;
            Player p = world.FindById(b.Str());
            int code = b.Int();
            if (p == null)
                throw new BadRequest();
            KeyValuePair<int, int> price = world.Seed.PvpPrices().Find(x => x.Key == code);
            if (price.Key == 0 || !Spend(p, price.Key, price.Value))
                return Error(7001, ALERT_PVP_PRICE);
            Player rival = PvpRival(p);
            p.PvpMatches++;
            p.PvpRoom = p.PlayerId + "-" + p.PvpMatches;
            string address = r.SocketHost + ":" + r.TcpPort;

            List<Packet> list = WithAssets(new Packet(7001, new PacketWriter().Byte(1).Str(address)), p);
            // Message_Pvp.OnPVPMatchSuccess: i32 level, s room, i32 race id, arr<RacePlayerInfo> (the player first),
            // arr<PvpRivalInfo>, arr<rabbit props>.
            PacketWriter w = new PacketWriter().Int(world.Seed.pvpLevel).Str(p.PvpRoom).Int(p.PvpMatches);
            w.Short(2);
            Racer(w, p, 0);
            Racer(w, rival, 0);
            w.Short(1).Str(rival.PlayerId).Str(rival.Name).Str(rival.Icon).Int(rival.VipLevel).Str(address);
            w.Short(2);
            foreach (Player x in new[] { p, rival })
                w.Int(x.OnRaceRabbit).PropList(RabbitProps(x.Rabbits[x.OnRaceRabbit].Level));
            list.Add(new Packet(7003, w));
            return list;
        }

        private Player PvpRival(Player p)
        {
            foreach (Player x in world.PlayersById.Values)
                if (x.LoginId == world.Seed.pvpRival && x != p)
                    return x;
            foreach (Player x in world.PlayersById.Values)
                if (x != p)
                    return x;
            throw new BadRequest();
        }
    }
}
