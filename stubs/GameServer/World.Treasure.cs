// Stands in for the game's server: the treasure spaces and rabbit pieces: their seed (the three spaces and the pieces,
// the levels that unlock them, the rabbit and core each recommends) and each player's choices, runs and best scores.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        public class TreasureSeed
        {
            public int type { get; set; }       // TreasureSpaceType: 1 gold, 2 energy, 3 box
            public int rabbit { get; set; }     // a piece's rabbit (0 for a space)
            public int sysId { get; set; }
            public int level { get; set; }      // passed (a star or more): unlocked; 0: open from the start
            public int recRabbit { get; set; }  // recommended rabbit and core
            public int recCore { get; set; }
        }

        public List<TreasureSeed> treasures { get; set; } = new List<TreasureSeed>();
        public List<TreasureSeed> pieces { get; set; } = new List<TreasureSeed>();
        public int treasureStamina { get; set; }
        // Runs a day: of each space; of all the pieces together.
        public int treasureRuns { get; set; }
        public int pieceRuns { get; set; }
        public int treasureLevel { get; set; }  // the track a treasure race runs on (LevelData)
    }

    public class TreasureState
    {
        public int Runs;
        public int LastRabbit;
        public int LastCore;
        public int Best;
    }

    public partial class Player
    {
        // Treasure space type -> the rabbit and core chosen for it (its pieces too), its runs and best score.
        public Dictionary<int, TreasureState> Treasures = new Dictionary<int, TreasureState>();
        public int PieceRunsUsed;
    }
}
