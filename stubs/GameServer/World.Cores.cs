// Stands in for the game's server: the nitro cores' seed values and a player's core levels.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        // The core a new player owns and wears.
        public int startCore { get; set; }
        public int coreMaxLevel { get; set; }
    }

    public partial class Player
    {
        // Owned core id -> level (ownership and durability are CoreFatigue's).
        public Dictionary<int, int> CoreLevels = new Dictionary<int, int>();
    }
}
