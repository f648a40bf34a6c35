// Stands in for the game's server: the homeland's seed values.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        // Diamonds of seeded players (login id -> amount) that do not start with startAssets' diamonds.
        public Dictionary<string, int> homelandDiamonds { get; set; } = new Dictionary<string, int>();
    }
}
