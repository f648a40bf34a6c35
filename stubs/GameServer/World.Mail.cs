// Stands in for the game's server: each player's mailbox (friend requests, stamina gifts, system mails, star requests).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        public class MailSeed
        {
            public string to { get; set; }
            public int type { get; set; }
            public string from { get; set; }
            public int give { get; set; }
            public int sys { get; set; }
            public string title { get; set; }
            public string content { get; set; }
            // [reward type (BpRewardType), id, amount]
            public List<List<int>> rewards { get; set; } = new List<List<int>>();
            public int level { get; set; }
            public bool ask { get; set; }
        }

        public List<MailSeed> mails { get; set; } = new List<MailSeed>();
        public int mailGiftStamina { get; set; }
        public int mailGiftsPerDay { get; set; }
    }

    public class MailState
    {
        public const int APPLY = 1, GIFT = 2, SYSTEM = 3, UNLOCK = 4;   // MailListType
        public string Id;
        public int Type;
        public string From;             // the sender's player id (not for system mails)
        public long SendMs;
        public bool Read;
        public int Give;                // gift: 0 stamina to take, 1 a friend asks for stamina
        public int SysType;             // system: 1 notice, 2 with rewards
        public string Title;
        public string Content;
        public List<List<int>> Rewards = new List<List<int>>();
        public int LevelId;             // unlock: the level
        public bool Ask;                // unlock: a friend asks for a star (else: news of a star given)
    }

    public partial class Player
    {
        public List<MailState> Mails = new List<MailState>();
        public DateTime MailGiftDay = DateTime.MinValue;
        public int MailGiftsTaken;
        // Level id -> friends who gave a star for it.
        public Dictionary<int, HashSet<string>> LevelHelpers = new Dictionary<int, HashSet<string>>();
    }

    public partial class World
    {
        private int nextMail = 1;

        public MailState AddMail(Player to, MailState m)
        {
            m.Id = "m" + nextMail++;
            if (m.SendMs == 0)
                m.SendMs = NowMs() - 60000L * nextMail;
            to.Mails.Add(m);
            return m;
        }

        public int MailGiftsLeft(Player p)
        {
            if (p.MailGiftDay != DateTime.UtcNow.Date)
            {
                p.MailGiftDay = DateTime.UtcNow.Date;
                p.MailGiftsTaken = 0;
            }
            return Seed.mailGiftsPerDay - p.MailGiftsTaken;
        }

        public void AddStamina(Player p, int n)
        {
            long now = NowMs(), remain;
            p.StaminaAt = Stamina(p, now, out remain) + n;
            p.StaminaStampMs = now;
        }
    }
}
