// Stands in for the game's server: the level map's per-player state (level scores, chapter treasures, star requests
// to friends) and its seed (seeded level progress of the seed's players, sweep and treasure rewards).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        // loginId -> [levelId, star, eva, score] of each unlocked level.
        public Dictionary<string, List<List<int>>> levelProgress { get; set; } = new Dictionary<string, List<List<int>>>();
        // chapterId -> [levels with the S grade needed, reward type, id, amount] of its treasure (ChapterData's
        // reward_rank_s_count and chapter_ui_reward).
        public Dictionary<string, List<int>> chapterTreasures { get; set; } = new Dictionary<string, List<int>>();
        // What one sweep of a level gives: [reward type, id, amount] (gold per star is added).
        public List<List<int>> sweepRewards { get; set; } = new List<List<int>>();
        // loginId -> the loginIds of the friends it starts with.
        public Dictionary<string, List<string>> levelFriends { get; set; } = new Dictionary<string, List<string>>();
    }

    public partial class Player
    {
        public Dictionary<int, int> LevelScores = new Dictionary<int, int>();
        public HashSet<int> ChapterTreasures = new HashSet<int>();
        // levelId -> sweeps done.
        public Dictionary<int, int> LevelSweeps = new Dictionary<int, int>();
        // Friends asked for a star for the region's lock (5016); those who gave it are World.Mail's LevelHelpers.
        public HashSet<string> StarAsked = new HashSet<string>();
        public bool LevelSeeded;
    }
}
