// Stands in for the game's server: the race's seed values (a racer's stats, its skills, the level's AI opponents) and a
// player's race in progress.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        public class OpponentSeed
        {
            public string name { get; set; }
            public int rabbit { get; set; }
            public int avatar { get; set; }
            // The recorded run the client's PlayerAI replays (PlayerReplay.InitWithStr).
            public string replay { get; set; }
        }

        // RacePlayerInfo.InitDataWithBm's stats by name (raceStats), each rabbit's skills as [skill id, level].
        public Dictionary<string, float> raceStats { get; set; } = new Dictionary<string, float>();
        public Dictionary<string, List<List<int>>> raceSkills { get; set; } = new Dictionary<string, List<List<int>>>();
        public List<OpponentSeed> raceOpponents { get; set; } = new List<OpponentSeed>();
        // Each level's three targets as LevelData writes them ("id_value"): the result's stars.
        public Dictionary<string, List<string>> raceTargets { get; set; } = new Dictionary<string, List<string>>();
    }

    public partial class Player
    {
        // The race the last LevelEnter started (its level and race id); 0 when none runs.
        public int RaceLevel;
        public int RaceId;
        public int RaceStarts;
        public int RaceRuns;
    }
}
