// Stands in for the game's server: the rabbits' seed values.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        // Avatar id -> [asset code, amount], as the avatar table's prices say.
        public Dictionary<string, List<int>> avatarPrices { get; set; } = new Dictionary<string, List<int>>();
        // The real-money package of a one-key upgrade (packageAndroidData) and its price.
        public int oneKeyPackage { get; set; }
        public int oneKeyMoney { get; set; }
    }
}
