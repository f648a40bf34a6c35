// Stands in for the game's server: the activities (Message_SystemActivity, Message_Quest): welfare tabs, check-in,
// daily stamina, VIP cards, notices, targets, quests and global quests, computed from what the player holds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Commands
    {
        // QuestState of the client (VIP cards, daily stamina).
        const byte QS_CANNOT = 1, QS_WAITING = 2, QS_GAIN = 3, QS_ALREADY = 4;

        partial void RegisterActivities()
        {
            handlers[1515] = WelfareTab;
            handlers[1520] = CheckIn;
            handlers[1525] = CheckInGain;
            handlers[1530] = DailyVit;
            handlers[1535] = DailyVitGain;
            handlers[1540] = VipInfo;
            handlers[1545] = VipGain;
            handlers[1503] = ActivityNotice;
            handlers[1502] = ActivityTab;
            handlers[1500] = ActivityTargets;
            handlers[1510] = TargetGain;
            handlers[1529] = ChapterPackageGain;
            handlers[4003] = AchieveReceive;
            handlers[1550] = GlobalQuestList;
            if (!handlers.ContainsKey(2005))
                handlers[2005] = BuyResPacket;
        }

        static DateTime Today { get { return DateTime.UtcNow.Date; } }

        static bool CheckedInToday(Player p)
        {
            return p.LastCheckIn == Today;
        }

        // The check-in byte of 1507 and 1520 (BpCheckInRewardState): 0 today's reward waits, 1 taken.
        static byte CheckInState(Player p)
        {
            return (byte)(CheckedInToday(p) ? 1 : 0);
        }

        // Grants [type, id, count] rewards and pushes them (5000 RewardList: b type, i32 id, i32 count each).
        Packet GiveRewards(Player p, IEnumerable<List<int>> rewards)
        {
            List<List<int>> list = new List<List<int>>(rewards);
            foreach (List<int> r in list)
            {
                if (r[0] == RWD_ACTION_POINT)
                {
                    long now = World.NowMs(), remain;
                    p.StaminaAt = world.Stamina(p, now, out remain) + r[2];
                    p.StaminaStampMs = now;
                }
                else if (r[0] == RWD_ITEM)
                    p.Items[r[1]] = (p.Items.TryGetValue(r[1], out int n) ? n : 0) + r[2];
                else
                    p.Assets[r[1]] = world.Asset(p, r[1]) + r[2];
            }
            return new Packet(5000, RewardArr(new PacketWriter(), list));
        }

        static PacketWriter RewardArr(PacketWriter w, List<List<int>> rewards)
        {
            w.Short(rewards.Count);
            foreach (List<int> r in rewards)
                w.Byte(r[0]).Int(r[1]).Int(r[2]);
            return w;
        }

        static void WriteWelfareTab(PacketWriter w, Seed.WelfareTabSeed t, bool bought)
        {
            w.Int(t.id).Int(t.type).Str(t.name).Int(t.packageId).Int(t.order).Bool(bought).Bool(t.alwaysShow).Byte(0);
        }

        // A VIP card tab counts as bought while the card has days left.
        static bool TabBought(Player p, Seed.WelfareTabSeed t)
        {
            return t.type >= 4 && t.type <= 6 && p.VipDays.ContainsKey(t.type - 3);
        }

        #region welfare

        List<Packet> WelfareTab(Request r)
        {
            Player p = NeedPlayer(r);
            PacketWriter w = new PacketWriter().Byte(1).Short(world.Seed.welfareTabs.Count);
            foreach (Seed.WelfareTabSeed t in world.Seed.welfareTabs)
                WriteWelfareTab(w, t, TabBought(p, t));
            return One(1515, w);
        }

        List<Packet> CheckIn(Request r)
        {
            Player p = NeedPlayer(r);
            List<List<int>> days = world.Seed.checkInRewards;
            // A round of 7 days starts again after its last day has been taken.
            int signed = !CheckedInToday(p) && p.CheckInDays >= days.Count ? 0 : p.CheckInDays;
            PacketWriter w = new PacketWriter().Byte(1).Short(signed).Byte(CheckInState(p)).Short(days.Count);
            for (int i = 0; i < days.Count; i++)
                RewardArr(w.Int(i + 1).Int(i + 1).Str(string.Empty), new List<List<int>> { days[i] });
            return One(1520, w);
        }

        List<Packet> CheckInGain(Request r)
        {
            Player p = NeedPlayer(r);
            if (CheckedInToday(p))
                return One(1525, new PacketWriter().Byte(0));
            List<List<int>> days = world.Seed.checkInRewards;
            p.CheckInDays = p.CheckInDays >= days.Count ? 1 : p.CheckInDays + 1;
            p.CheckInTotal++;
            p.LastCheckIn = Today;
            List<Packet> list = One(1525, new PacketWriter().Byte(1));
            list.Add(GiveRewards(p, new[] { days[p.CheckInDays - 1] }));
            // The daily check-in quest is done (4001 QuestProcessPush: id, status 2 finished, progress).
            int q = world.Seed.checkInQuest;
            if (q != 0 && !QuestTaken(p, q))
                list.Add(new Packet(4001, new PacketWriter().Short(1).Int(q).Byte(2).Int(1)));
            return list;
        }

        // Daily stamina: the meal whose end hour is the first still ahead can be taken; earlier ones are missed.
        byte VitState(Player p, int index)
        {
            if (p.VitDay == Today && p.VitTaken.Contains(index + 1))
                return QS_ALREADY;
            int hour = DateTime.UtcNow.Hour;
            List<int> ends = world.Seed.dailyVitEndHours;
            if (hour >= ends[index])
                return QS_CANNOT;
            return index == 0 || hour >= ends[index - 1] ? QS_GAIN : QS_WAITING;
        }

        List<Packet> DailyVit(Request r)
        {
            Player p = NeedPlayer(r);
            PacketWriter w = new PacketWriter().Byte(1);
            for (int i = 0; i < 3; i++)
                w.Byte(VitState(p, i));
            return One(1530, w);
        }

        List<Packet> DailyVitGain(Request r)
        {
            Player p = NeedPlayer(r);
            int id = r.Int("id");
            if (id < 1 || id > 3 || VitState(p, id - 1) != QS_GAIN)
                return One(1535, new PacketWriter().Byte(0));
            if (p.VitDay != Today)
                p.VitTaken.Clear();
            p.VitDay = Today;
            p.VitTaken.Add(id);
            List<Packet> list = One(1535, new PacketWriter().Byte(1));
            list.Add(GiveRewards(p, new[] { new List<int> { RWD_ACTION_POINT, World.STAMINA, world.Seed.dailyVitStamina } }));
            return list;
        }

        #endregion

        #region VIP cards

        Seed.VipCardSeed NeedCard(Request r)
        {
            Seed.VipCardSeed c = world.Seed.vipCards.Find(v => v.id == r.Int("productId"));
            if (c == null)
                throw new BadRequest();
            return c;
        }

        List<Packet> VipInfo(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.VipCardSeed c = NeedCard(r);
            int days;
            p.VipDays.TryGetValue(c.id, out days);
            PacketWriter w = new PacketWriter().Byte(1).Byte(0)          // no check-in to make up
                .Int(c.id).Str(c.productCode).Str(string.Empty).Int(days).Int(c.diamond).Int(c.packageId);
            return One(1540, w);
        }

        // A card's state (QuestState): not bought, today's reward to take, or taken.
        static byte VipState(Player p, int id)
        {
            if (!p.VipDays.ContainsKey(id))
                return QS_CANNOT;
            DateTime day;
            return p.VipGainDay.TryGetValue(id, out day) && day == Today ? QS_ALREADY : QS_GAIN;
        }

        List<Packet> VipGain(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.VipCardSeed c = NeedCard(r);
            if (VipState(p, c.id) != QS_GAIN)
                return One(1545, new PacketWriter().Byte(0));
            p.VipGainDay[c.id] = Today;
            List<Packet> list = One(1545, new PacketWriter().Byte(1));
            list.Add(GiveRewards(p, new[] { c.daily }));
            return list;
        }

        #endregion

        #region activities

        List<Packet> ActivityNotice(Request r)
        {
            NeedPlayer(r);
            List<Seed.NoticeSeed> notices = world.Seed.notices;
            PacketWriter w = new PacketWriter().Byte(1).Short(notices.Count);
            for (int i = 0; i < notices.Count; i++)
            {
                Seed.NoticeSeed n = notices[i];
                w.Int(n.id).Str(n.title).Str(n.desc).Str(n.picUrl).Str(n.link).Int(i + 1);
            }
            return One(1503, w);
        }

        // ActivityStatus of a target: 1 not reached, 2 reached, 3 gained.
        static byte TargetStatus(Player p, Seed.TargetSeed t)
        {
            return (byte)(p.TargetsGained.Contains(t.id) ? 3 : p.CheckInTotal >= t.value ? 2 : 1);
        }

        List<Packet> ActivityTab(Request r)
        {
            Player p = NeedPlayer(r);
            Seed s = world.Seed;
            PacketWriter w = new PacketWriter().Byte(1).Short(s.targetTabs.Count);
            for (int i = 0; i < s.targetTabs.Count; i++)
            {
                Seed.TargetTabSeed t = s.targetTabs[i];
                bool done = t.targets.Exists(x => TargetStatus(p, x) == 2);
                w.Int(t.id).Str(t.name).Str(t.desc).Str(t.start).Str(t.end).Int(i + 1).Bool(done);
            }
            w.Short(s.activityPackages.Count);
            foreach (Seed.WelfareTabSeed t in s.activityPackages)
                WriteWelfareTab(w, t, TabBought(p, t));
            return One(1502, w);
        }

        Seed.TargetTabSeed NeedTargetTab(int id)
        {
            Seed.TargetTabSeed t = world.Seed.targetTabs.Find(x => x.id == id);
            if (t == null)
                throw new BadRequest();
            return t;
        }

        List<Packet> ActivityTargets(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.TargetTabSeed tab = NeedTargetTab(r.Int("titleGroup"));
            PacketWriter w = new PacketWriter().Byte(1).Short(tab.targets.Count);
            for (int i = 0; i < tab.targets.Count; i++)
            {
                Seed.TargetSeed t = tab.targets[i];
                w.Int(t.id).Int(i + 1).Int(tab.season).Str(t.name).Str(string.Empty).Int(t.value)
                 .Byte(TargetStatus(p, t)).Int(Math.Min(p.CheckInTotal, t.value));
                RewardArr(w, t.rewards);
            }
            return One(1500, w);
        }

        List<Packet> TargetGain(Request r)
        {
            Player p = NeedPlayer(r);
            int id = r.Int("activeId");
            foreach (Seed.TargetTabSeed tab in world.Seed.targetTabs)
            {
                Seed.TargetSeed t = tab.targets.Find(x => x.id == id);
                if (t == null)
                    continue;
                if (TargetStatus(p, t) != 2)
                    break;
                p.TargetsGained.Add(id);
                List<Packet> list = One(1510, new PacketWriter().Byte(1));
                list.Add(GiveRewards(p, t.rewards));
                return list;
            }
            return One(1510, new PacketWriter().Byte(0));
        }

        // A chapter's gift (seed chapterGifts) once the chapter is open, taken once.
        List<Packet> ChapterPackageGain(Request r)
        {
            Player p = NeedPlayer(r);
            int id = r.Int("chapterId");
            List<int> gift;
            if (!p.OpenChapters.Contains(id) || !world.Seed.chapterGifts.TryGetValue(id.ToString(), out gift) || !p.ChapterGifts.Add(id))
                return One(1529, new PacketWriter().Byte(0));
            List<Packet> list = One(1529, new PacketWriter().Byte(1));
            list.Add(GiveRewards(p, new[] { gift }));
            return list;
        }

        #endregion

        #region quests

        bool QuestTaken(Player p, int id)
        {
            DateTime day;
            List<int> q;
            if (!p.QuestReceived.TryGetValue(id, out day) || !world.Seed.questData.TryGetValue(id.ToString(), out q))
                return false;
            return q[0] != 2 || day == Today;           // daily quests (type 2) come back the next day
        }

        // The progress the server counts, by what the quest counts (seed questCounts, from its type and condition in
        // taskData): levels passed, rabbits owned, the best rabbit's level, levels won today; the daily check-in quest
        // is done by today's check-in.
        int QuestProgress(Player p, int id)
        {
            if (id == world.Seed.checkInQuest)
                return CheckedInToday(p) ? 1 : 0;
            string count;
            world.Seed.questCounts.TryGetValue(id.ToString(), out count);
            switch (count)
            {
                case "levelsPassed": return p.Levels.Values.Count(l => l.Star > 0);
                case "rabbits": return p.Rabbits.Count;
                case "rabbitLevel": return p.Rabbits.Values.Select(x => x.Level).DefaultIfEmpty(0).Max();
                case "levelsWonToday": return p.LevelWinDay == Today ? p.LevelWinsToday : 0;
            }
            return 0;
        }

        // A quest of the login's quest list: id, status (1 not finished, 2 finished, 3 reward taken [+ i64 when]), progress.
        void QuestEntry(PacketWriter w, Player p, int id)
        {
            List<int> q;
            int progress = QuestProgress(p, id);
            bool done = world.Seed.questData.TryGetValue(id.ToString(), out q) && progress >= q[1];
            bool taken = QuestTaken(p, id);
            w.Int(id).Byte(taken ? 3 : done ? 2 : 1).Int(progress);
            if (taken)
                w.Long(new DateTimeOffset(p.QuestReceived[id]).ToUnixTimeMilliseconds());
        }

        List<Packet> AchieveReceive(Request r)
        {
            Player p = NeedPlayer(r);
            int id = r.Int("taskCode");
            List<int> q;
            if (!world.Seed.questData.TryGetValue(id.ToString(), out q) || QuestTaken(p, id) || QuestProgress(p, id) < q[1])
                return One(4003, new PacketWriter().Byte(0));
            p.QuestReceived[id] = Today;
            List<Packet> list = One(4003, new PacketWriter().Byte(1));
            list.Add(GiveRewards(p, new[] { q.GetRange(2, 3) }));
            return list;
        }

        // Global quests: each counts the player's check-ins, or the levels won (a "race" quest); the level follows the
        // exp of the quests finished.
        static int GlobalQuestCount(Player p, Seed.GlobalQuestSeed g)
        {
            return g.race ? p.GlobalQuestRaceWins : p.CheckInTotal;
        }

        int GlobalQuestLv(Player p, out int exp)
        {
            Seed s = world.Seed;
            int lv = 1;
            exp = s.globalQuestLevelExp[0];
            foreach (Seed.GlobalQuestSeed g in s.globalQuests)
                if (GlobalQuestCount(p, g) >= g.max)
                    exp += g.exp;
            while (lv < s.globalQuestLevelExp.Count && exp >= s.globalQuestLevelExp[lv])
                lv++;
            return lv;
        }

        static void WriteGlobalQuest(PacketWriter w, Seed.GlobalQuestSeed g, int state, int value, int lastValue)
        {
            w.Int(g.id).Byte(state).Long(Math.Min(value, g.max)).Long(Math.Min(lastValue, g.max)).Int(g.max)
             .Str(g.icon).Str(g.name).Str(g.desc).Str(g.reward);
        }

        List<Packet> GlobalQuestList(Request r)
        {
            Player p = NeedPlayer(r);
            Seed s = world.Seed;
            int exp, lv = GlobalQuestLv(p, out exp);
            PacketWriter w = new PacketWriter().Byte(1).Int(lv).Int(exp).Short(s.globalQuests.Count);
            foreach (Seed.GlobalQuestSeed g in s.globalQuests)
            {
                int n = GlobalQuestCount(p, g);
                WriteGlobalQuest(w, g, n >= g.max ? 2 : 1, n, n);
            }
            return One(1550, w);
        }

        // GlobalTargetQuestPush 1552 after a level's result (Commands.Race.cs): a won level counts for the race quests;
        // the quests not finished before the race, with their progress before and after it, and the level and exp
        // with what the race added (Message_Quest.RcvGlobalQuestPush: lv, lv added, exp, exp added, quests, rate).
        Packet GlobalQuestRacePush(Player p, bool won)
        {
            int lastExp, lastLv = GlobalQuestLv(p, out lastExp);
            int before = p.GlobalQuestRaceWins;
            if (won)
            {
                p.GlobalQuestRaceWins++;
                p.LevelWinsToday = p.LevelWinDay == Today ? p.LevelWinsToday + 1 : 1;
                p.LevelWinDay = Today;
            }
            int exp, lv = GlobalQuestLv(p, out exp);
            List<Seed.GlobalQuestSeed> open = world.Seed.globalQuests.FindAll(g => (g.race ? before : p.CheckInTotal) < g.max);
            PacketWriter w = new PacketWriter().Byte(1).Int(lv).Int(lv - lastLv).Int(exp).Int(exp - lastExp).Short(open.Count);
            foreach (Seed.GlobalQuestSeed g in open)
            {
                int n = GlobalQuestCount(p, g);
                WriteGlobalQuest(w, g, n >= g.max ? 2 : 1, n, g.race ? before : n);
            }
            return new Packet(1552, w.Float(1f));
        }

        // QuestProcessPush 4001 after a level's result (Commands.Race.cs): the quests whose progress the server counts and
        // are not taken yet, each as the login's list writes it.
        Packet QuestRacePush(Player p)
        {
            List<int> ids = world.Seed.questCounts.Keys.Select(int.Parse).Where(id => !QuestTaken(p, id)).ToList();
            PacketWriter w = new PacketWriter().Short(ids.Count);
            foreach (int id in ids)
                QuestEntry(w, p, id);
            return new Packet(4001, w);
        }

        #endregion

        // A package bought with in-game currency: its price is spent, its reward given; too little of the price's
        // currency is refused with the client's own words for it (GameAlert).
        List<Packet> BuyResPacket(Request r)
        {
            Player p = NeedPlayer(r);
            List<int> pk;
            if (!world.Seed.resPackets.TryGetValue(r.Int("packageId").ToString(), out pk))
                return One(2005, new PacketWriter().Byte(0));
            if (world.Asset(p, pk[0]) < pk[1])
                return Error(2005, pk[0] == 1001 ? "tip_need_gold" : "tip_need_diamond");
            p.Assets[pk[0]] -= pk[1];
            List<Packet> list = One(2005, new PacketWriter().Byte(1));
            list.Add(GiveRewards(p, new[] { pk.GetRange(2, 3) }));
            list.Add(new Packet(2000, PlayerAsset(p, World.NowMs())));
            return list;
        }
    }
}
