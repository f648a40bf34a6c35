// Stands in for the game's server: the rank area's commands (RankList 3003).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        // RankMode and RankType values the client sends.
        const int RANK_CLASSIC_POINT = 0, RANK_RACE_POINT = 3;
        const int RANK_FRIEND = 1;

        partial void RegisterRank()
        {
            handlers[3003] = RankList;
        }

        // Message_Rank.OnRankRcv -> PlayerManager.RefreshRankInfo -> PlayerRankInfo.Refresh / RankSystemInfo.Construct.
        private List<Packet> RankList(Request r)
        {
            Player p = NeedPlayer(r);
            int mode = r.Int("comparaType", -1);
            if (mode < 0 || mode >= World.RANK_DIVISION)
                throw new BadRequest();
            List<Player> ranked = world.Ranking(p, mode, r.Int("type") == RANK_FRIEND);
            int start = System.Math.Max(0, r.Int("start")), end = r.Int("end");
            int own = ranked.IndexOf(p) + 1;

            PacketWriter w = new PacketWriter().Byte(1);
            w.Byte(0);                              // the ranking was not reset
            w.Long(world.Seed.rankMinutesLeft).Short(own);
            RankValues(w, p, mode);
            int count = System.Math.Max(0, System.Math.Min(ranked.Count - 1, end) - start + 1);
            w.Short(count);
            for (int i = start; i < start + count; i++)
            {
                Player x = ranked[i];
                w.Short(i + 1).Byte(0).Str(x.PlayerId).Str(x.Name).Str(x.Icon).Int(x.VipLevel).Byte(0);
                RankValues(w, x, mode);
            }
            return One(3003, w);
        }

        // The values of a row in a mode: the endless score with the rabbit and core it ran with; race points with
        // the division; else the one number.
        private void RankValues(PacketWriter w, Player x, int mode)
        {
            long[] s = world.RankScores(x);
            if (mode == RANK_CLASSIC_POINT)
            {
                RabbitState rs;
                x.Rabbits.TryGetValue(x.OnRaceRabbit, out rs);
                // The core it runs with: the one worn, else the first core every player starts with.
                int core = x.WornCore > 0 ? x.WornCore : world.Seed.cores[0].id;
                w.Long(s[0]).Int(x.OnRaceRabbit).Int(rs != null ? rs.Level : 1).Int(core).Int(1);
            }
            else if (mode == RANK_RACE_POINT)
                w.Int((int)s[mode]).Int((int)s[World.RANK_DIVISION]);
            else
                w.Int((int)s[mode]);
        }
    }
}
