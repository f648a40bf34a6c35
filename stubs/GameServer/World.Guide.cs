// Stands in for the game's server: the rookie guide's state of a player.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Player
    {
        public HashSet<int> GuideSeenSystems = new HashSet<int>();   // systems whose unlock effect was shown (8001)
        public HashSet<int> GuideWeakStages = new HashSet<int>();    // weak guide steps done (8013)
    }
}
