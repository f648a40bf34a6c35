// Stands in for the game's server: seed values of the tips area.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        // Item or asset id -> the package (packageAndroidData) offered when the player lacks it (2004).
        public Dictionary<string, int> itemResPackets { get; set; } = new Dictionary<string, int>();
    }
}
