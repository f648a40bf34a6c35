// Stands in for the game's server: the rank area's state (each player's scores in the six rank modes) and its ranking.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        // Scores by login id, in RankMode order: classic points (the endless score), classic combo, classic perfect,
        // race points, race combo, race perfect; then the race points' division level.
        public Dictionary<string, List<long>> rankScores { get; set; } = new Dictionary<string, List<long>>();
        // Minutes until the rank season ends.
        public long rankMinutesLeft { get; set; }
    }

    public partial class Player
    {
        // RankMode -> score (index 0 stands for EndlessScore); [6] the race division level. Null until seeded.
        public long[] RankScores;
    }

    public partial class World
    {
        public const int RANK_DIVISION = 6;

        public long[] RankScores(Player p)
        {
            if (p.RankScores == null)
            {
                p.RankScores = new long[RANK_DIVISION + 1];
                List<long> s;
                if (Seed.rankScores.TryGetValue(p.LoginId, out s))
                {
                    for (int i = 0; i < s.Count && i < p.RankScores.Length; i++)
                        p.RankScores[i] = s[i];
                    if (p.EndlessScore == 0)
                        p.EndlessScore = s[0];
                }
            }
            p.RankScores[0] = p.EndlessScore;
            return p.RankScores;
        }

        // The players of a ranking with a score in that mode, best first (ties: the earlier player first).
        public List<Player> Ranking(Player p, int mode, bool friends)
        {
            List<Player> pool = new List<Player>();
            if (friends)
            {
                pool.Add(p);
                RankFriends(p, pool);
            }
            else
                pool.AddRange(PlayersById.Values);
            List<Player> ranked = pool.FindAll(x => RankScores(x)[mode] > 0);
            ranked.Sort((a, b) => RankScores(b)[mode] != RankScores(a)[mode]
                ? RankScores(b)[mode].CompareTo(RankScores(a)[mode]) : string.CompareOrdinal(a.PlayerId, b.PlayerId));
            return ranked;
        }

        // Adds the player's friends to a friend ranking.
        private void RankFriends(Player p, List<Player> into)
        {
            foreach (string id in p.Friends)
            {
                Player f = FindById(id);
                if (f != null)
                    into.Add(f);
            }
        }
    }
}
