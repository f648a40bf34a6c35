// Stands in for the game's server: the ladder (PVP) arena's state, the room of a player's match and the seeded rival.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        // The seeded player the stand-in matches against, and the level whose track the ladder race runs on.
        public string pvpRival { get; set; }
        public int pvpLevel { get; set; }
    }

    public partial class Player
    {
        public string PvpRoom;
        public int PvpMatches;
        public int PvpCode;
    }
}
