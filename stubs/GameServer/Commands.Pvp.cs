// Stands in for the game's server: the ladder (PVP) arena's match (7000 over HTTP, 7001 over TCP), answered from the
// player's assets with the seeded rival as the opponent; the race over TCP and UDP (7002, 7005, 7011) where the rival
// replays the player's moves, and its result (7008).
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
            handlers[7002] = PvpSceneLoaded;
            handlers[7005] = PvpSyncAct;
            handlers[7011] = PvpSyncUpdate;
            handlers[7008] = PvpMatchResult;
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
            p.PvpCode = code;
            p.PvpRoom = p.PlayerId + "-" + p.PvpMatches;
            string address = r.SocketHost + ":" + r.TcpPort;

            List<Packet> list = WithAssets(new Packet(7001, new PacketWriter().Byte(1).Str(address)), p);
            // Message_Pvp.OnPVPMatchSuccess: i32 level, s room, i32 race id, arr<RacePlayerInfo> (the player first),
            // arr<PvpRivalInfo>, arr<rabbit props>.
            PacketWriter w = new PacketWriter().Int(world.Seed.pvpLevel).Str(p.PvpRoom).Int(p.PvpMatches);
            w.Short(2);
            Racer(w, p, 1);
            Racer(w, rival, 2);
            w.Short(1).Str(rival.PlayerId).Str(rival.Name).Str(rival.Icon).Int(rival.VipLevel).Str(address);
            w.Short(2);
            foreach (Player x in new[] { p, rival })
                w.Int(x.OnRaceRabbit).PropList(RabbitProps(x.Rabbits[x.OnRaceRabbit].Level));
            list.Add(new Packet(7003, w));
            return list;
        }

        // RaceManager.RaceSceneLoaded: s room. The rival is loaded too: 7002 (read nothing), then the start (7004).
        private List<Packet> PvpSceneLoaded(Request r)
        {
            PvpPlayer(r.Body.Str());
            return new List<Packet> { new Packet(7002, new byte[0]), new Packet(7004, new byte[0]) };
        }

        // PlayerActionInfo.MakeActBm: s room, f distance, i32 waypoint, s16 loop, i32 act, s playerId, i32 qte, s genId.
        // The act comes back (InitWithActBm: i64 ms first; the client skips its own) and the rival replays it.
        private List<Packet> PvpSyncAct(Request r)
        {
            PacketReader b = r.Body;
            Player p = PvpPlayer(b.Str());
            float distance = b.Float();
            int wp = b.Int();
            short loop = b.Short();
            int act = b.Int();
            string id = b.Str();
            int qte = b.Int();
            string gen = b.Str();
            List<Packet> list = new List<Packet>();
            foreach (string who in new[] { id, PvpRival(p).PlayerId })
                list.Add(new Packet(7005, new PacketWriter().Long(World.NowMs()).Float(distance).Int(wp).Short(loop)
                    .Int(act).Str(who).Int(qte).Str(gen)));
            return list;
        }

        // PlayerActionInfo.MakeUpdateBm over UDP: s room, s playerId, then the position and animation frames. The rival
        // runs the same way: InitWithUpdateBm reads i64 ms, s playerId (the rival's), then the rest as sent.
        private List<Packet> PvpSyncUpdate(Request r)
        {
            PacketReader b = r.Body;
            Player p = PvpPlayer(b.Str());
            b.Str();
            PacketWriter w = new PacketWriter().Long(World.NowMs()).Str(PvpRival(p).PlayerId);
            while (b.Remaining > 0)
                w.Byte(b.Byte());
            return One(7011, w);
        }

        // Message_Level.SendLevelResultMessage (PVP): s room, i32 race id, f run time, f hp, arr<(s, i32)> eaten. The
        // rival replays the player a second behind: a player who finishes alive wins the entry's reward.
        // OnPVPMatchResult: ok, s16 n x (s id, b rank, f time), b win, arr<(b kind, i32 id, i32 n)> rewards.
        private List<Packet> PvpMatchResult(Request r)
        {
            PacketReader b = r.Body;
            Player p = PvpPlayer(b.Str());
            b.Int();
            float time = b.Float();
            bool win = b.Float() > 0;
            Player rival = PvpRival(p);
            PacketWriter w = new PacketWriter().Byte(1).Short(2);
            w.Str(p.PlayerId).Byte(win ? 1 : 2).Float(time);
            w.Str(rival.PlayerId).Byte(win ? 2 : 1).Float(time + 1);
            w.Byte(win ? 1 : 0);
            KeyValuePair<int, int> reward = world.Seed.PvpRewards().Find(x => x.Key == p.PvpCode);
            if (win && reward.Value > 0)
            {
                p.Assets[reward.Key] = p.Assets.GetValueOrDefault(reward.Key) + reward.Value;
                w.Short(1).Byte(RWD_GOLD).Int(reward.Key).Int(reward.Value);
            }
            else
                w.Short(0);
            return WithAssets(new Packet(7008, w), p);
        }

        // The player of a match room ("playerId-n").
        private Player PvpPlayer(string room)
        {
            int dash = room.LastIndexOf('-');
            Player p = dash > 0 ? world.FindById(room.Substring(0, dash)) : null;
            if (p == null || p.PvpRoom != room)
                throw new BadRequest();
            return p;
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
