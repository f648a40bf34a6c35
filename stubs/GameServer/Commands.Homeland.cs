// Stands in for the game's server: the homeland's commands (player profile, player icon, nitro-core energy purchase).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        // PlayerInfoType of the client (Message_Player.OnPlayerInfoRcv).
        public const byte PLAYER_INFO_SELF = 0;
        public const byte PLAYER_INFO_FRIEND = 1;
        public const byte PLAYER_INFO_STRANGER = 2;

        partial void RegisterHomeland()
        {
            handlers[1008] = PlayerInfo;
            handlers[1009] = PlayerIcon;
            handlers[8104] = CoreEnergyPurchase;
        }

        // Message_Player.OnPlayerInfoRcv: the type, then PlayerOtherRaceInfo.UnpackBaseInfo of the player looked at; for a
        // friend also its rabbits and 3v3 record (PlayerOtherRaceInfo.Refresh).
        private List<Packet> PlayerInfo(Request r)
        {
            Player p = NeedPlayer(r);
            Player look = world.FindById(r.Str("lookUserId"));
            if (look == null)
                throw new BadRequest();
            RabbitState rabbit;
            look.Rabbits.TryGetValue(look.OnRaceRabbit, out rabbit);
            int stars = 0, sGrades = 0;
            foreach (LevelState l in look.Levels.Values)
            {
                stars += l.Star;
                if (l.Eva >= 3)
                    sGrades++;
            }
            bool friend = look != p && p.Friends.Contains(look.PlayerId);
            PacketWriter w = new PacketWriter().Byte(1)
                .Byte(look == p ? PLAYER_INFO_SELF : friend ? PLAYER_INFO_FRIEND : PLAYER_INFO_STRANGER)
                .Str(look.Name).Str(look.Icon).Int(look.VipLevel).Str(look.PlayerId).Str(look.ShortId).Str(look.Nation)
                .Int(rabbit != null ? rabbit.NowAvatar : 0).Int(look.OnRaceRabbit).Int(rabbit != null ? rabbit.Level : 1)
                .Int(look.WornCore).Int(1).Int(0)   // core, its level and stars
                .Byte(0)                            // no QQ blue VIP
                .Int(stars).Int(sGrades).Int((int)look.EndlessScore).Int(0).Int(0);   // perfects, best combo: not kept
            if (friend)
            {
                w.Short(look.Rabbits.Count);
                foreach (RabbitState rs in look.Rabbits.Values)
                    w.Int(rs.Id).Int(rs.Level);
                w.Int(0).Int(0).Int(0).Int(0).Int(0);   // division, best division, MVPs, perfects, combos: not kept
            }
            return One(1008, w);
        }

        // Message_Player.OnPlayerIconRcv: the client keeps the address it sent.
        private List<Packet> PlayerIcon(Request r)
        {
            Player p = NeedPlayer(r);
            p.Icon = Need(r, "iconAdd");
            return One(1009, new PacketWriter().Byte(1));
        }

        // Message_Core.OnNitroEnergyPurchaseRcv fills today's energy; the asset push (2000) then carries the diamonds.
        private List<Packet> CoreEnergyPurchase(Request r)
        {
            Player p = NeedPlayer(r);
            Seed s = world.Seed;
            int points = Math.Max(0, s.energyDailyMax - p.EnergyToday);
            int cost = points * s.energyDiamondPerPoint;
            if (world.Asset(p, 1002) < cost)
                return One(8104, new PacketWriter().Byte(0));
            p.Assets[1002] = world.Asset(p, 1002) - cost;
            p.Energy += points;
            p.EnergyToday += points;
            List<Packet> list = One(8104, new PacketWriter().Byte(1));
            list.Add(new Packet(2000, PlayerAsset(p, World.NowMs())));
            return list;
        }
    }
}
