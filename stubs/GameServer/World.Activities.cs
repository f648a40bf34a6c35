// Stands in for the game's server: the activities' seed (welfare tabs, check-in rewards, daily stamina, VIP cards,
// notices, targets, global quests) and what each player holds of them.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        // A welfare or activity-package tab: ActivityWelfareType, its name (a word id), package, order.
        public class WelfareTabSeed
        {
            public int id { get; set; }
            public int type { get; set; }
            public string name { get; set; }
            public int packageId { get; set; }
            public int order { get; set; }
            public bool alwaysShow { get; set; }
        }

        // A week (1), month (2) or super (3) VIP card: its pay code, package (packageAndroidData) and daily reward.
        public class VipCardSeed
        {
            public int id { get; set; }
            public string productCode { get; set; }
            public int packageId { get; set; }
            public int diamond { get; set; }
            public List<int> daily { get; set; } = new List<int>();
        }

        public class NoticeSeed
        {
            public int id { get; set; }
            public string title { get; set; }
            public string desc { get; set; }
            public string picUrl { get; set; }
            public string link { get; set; }
        }

        // A target of an activity tab: reached when the player has checked in on `value` days.
        public class TargetSeed
        {
            public int id { get; set; }
            public string name { get; set; }
            public int value { get; set; }
            public List<List<int>> rewards { get; set; } = new List<List<int>>();
        }

        public class TargetTabSeed
        {
            public int id { get; set; }
            public string name { get; set; }
            public string desc { get; set; }
            public string start { get; set; }
            public string end { get; set; }
            public int season { get; set; }
            public List<TargetSeed> targets { get; set; } = new List<TargetSeed>();
        }

        public class GlobalQuestSeed
        {
            public int id { get; set; }
            public string icon { get; set; }
            public string name { get; set; }
            public string desc { get; set; }
            public string reward { get; set; }
            public int max { get; set; }
            public int exp { get; set; }
            public bool race { get; set; }
        }

        public List<WelfareTabSeed> welfareTabs { get; set; } = new List<WelfareTabSeed>();
        public List<WelfareTabSeed> activityPackages { get; set; } = new List<WelfareTabSeed>();
        // [reward type, id, count] of each check-in day (signData), 7 days a round.
        public List<List<int>> checkInRewards { get; set; } = new List<List<int>>();
        // Daily stamina: the hour each of the three meals ends (dailyRewardData gain_time) and its stamina.
        public List<int> dailyVitEndHours { get; set; } = new List<int>();
        public int dailyVitStamina { get; set; }
        // The daily quest that a check-in completes.
        public int checkInQuest { get; set; }
        // Global quest levels: the exp each level starts at (expData).
        public List<int> globalQuestLevelExp { get; set; } = new List<int>();
        public List<VipCardSeed> vipCards { get; set; } = new List<VipCardSeed>();
        public List<NoticeSeed> notices { get; set; } = new List<NoticeSeed>();
        public List<TargetTabSeed> targetTabs { get; set; } = new List<TargetTabSeed>();
        // Quest id -> [task type (1 achievement, 2 daily), max value, reward type, id, count] (taskData).
        public Dictionary<string, List<int>> questData { get; set; } = new Dictionary<string, List<int>>();
        // Quest id -> what its progress counts: levelsPassed, rabbits, rabbitLevel, levelsWonToday (taskData's conditions).
        public Dictionary<string, string> questCounts { get; set; } = new Dictionary<string, string>();
        public List<GlobalQuestSeed> globalQuests { get; set; } = new List<GlobalQuestSeed>();
        // Chapter id -> [reward type, id, count] of its chapter gift.
        public Dictionary<string, List<int>> chapterGifts { get; set; } = new Dictionary<string, List<int>>();
        // Packages bought with in-game currency (BuyResPacket): package id -> [price asset, amount, reward type, id, count].
        public Dictionary<string, List<int>> resPackets { get; set; } = new Dictionary<string, List<int>>();
    }

    public partial class Player
    {
        // Check-in: days signed in this round of 7, and the last day signed.
        public int CheckInDays;
        public int CheckInTotal;
        public int GlobalQuestRaceWins;                 // levels won, for the global "race" quests
        public DateTime LevelWinDay = DateTime.MinValue;  // levels won on that day, for the daily quests
        public int LevelWinsToday;
        public DateTime LastCheckIn = DateTime.MinValue;
        // Daily stamina meals taken (1..3) on VitDay.
        public DateTime VitDay = DateTime.MinValue;
        public HashSet<int> VitTaken = new HashSet<int>();
        // VIP card id -> days left; the day its daily reward was last taken.
        public Dictionary<int, int> VipDays = new Dictionary<int, int>();
        public Dictionary<int, DateTime> VipGainDay = new Dictionary<int, DateTime>();
        // Activity targets gained; quest id -> the day its reward was taken; global quests finished.
        public HashSet<int> TargetsGained = new HashSet<int>();
        public Dictionary<int, DateTime> QuestReceived = new Dictionary<int, DateTime>();
        public HashSet<int> ChapterGifts = new HashSet<int>();
    }
}
