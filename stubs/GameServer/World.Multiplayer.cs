// Stands in for the game's server: the 3v3 (GVG) state of a player (division, points, races, records' rewards taken)
// and its seed values.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        public class GvgRecordSeed
        {
            public string logId { get; set; }
            public int score { get; set; }
            public int combo { get; set; }
            public int perfect { get; set; }
            public int integral { get; set; }
            public bool win { get; set; }
            public int mvp { get; set; }
            public string reward { get; set; }
            public List<int> scores { get; set; }     // a played match's six racers' scores (seats 1-6)
        }

        // The global quest level that opens 3v3 (SystemOpenEventType.GVG = 9), its season and track, the races a
        // player has run (more than 2: past the 3v3 guide), the weekly caps, the records every player starts with,
        // and the friends who are online for a team.
        public int gvgUnlockLevel { get; set; }
        public int gvgSeason { get; set; }
        public int gvgTrack { get; set; }
        public int gvgLevel { get; set; }         // the level of the gvg track (gvgTrackData track_level_id)
        public int gvgRaceTimes { get; set; }
        public List<int> gvgWeekMax { get; set; } = new List<int>();
        public List<int> gvgDanMin { get; set; } = new List<int>();     // the points each division starts at
        public List<GvgRecordSeed> gvgRecords { get; set; } = new List<GvgRecordSeed>();
        public List<string> gvgOnline { get; set; } = new List<string>();
        public Dictionary<string, List<string>> gvgFriends { get; set; } = new Dictionary<string, List<string>>();
    }

    public partial class Player
    {
        public int GvgDivision = 1;
        public int GvgIntegral;
        public int GvgWeekDiamonds;
        public HashSet<string> GvgRewardsTaken = new HashSet<string>();
        // The 3v3 race under way and the score and distance the player last sent (11012); the matches it played.
        public bool GvgInRace;
        public int GvgScore;
        public float GvgDistance;
        public List<Seed.GvgRecordSeed> GvgPlayed = new List<Seed.GvgRecordSeed>();
    }
}
