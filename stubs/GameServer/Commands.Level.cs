// Stands in for the game's server: the level map (Message_Level): open the map, chapter friends, unlock a region,
// chapter treasure, friends' stars, a level's friend rank, entering a level, sweeping it, resetting its challenges.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Commands
    {
        public const byte LEVEL_UNLOCK_TYPE = 3;    // UnlockServerType.Level
        public const int LEVEL_SWEEP_MANY = 5;      // sweepType 2: five sweeps (Cav_PopSweep's five rows)
        public const int LEVEL_EVA_S = 4;           // ChapterInfo.EVA_S, a level's best grade

        partial void RegisterLevel()
        {
            handlers[3010] = LevelListOpen;
            handlers[3033] = ChapterFriend;
            handlers[3012] = LevelUnlockRegion;
            handlers[3011] = LevelTreasure;
            handlers[3009] = FriendLevelUnlock;
            handlers[5016] = LevelStarFriendRequest;
            handlers[3007] = LevelFriendRank;
            handlers[3001] = LevelEnter;
            handlers[3008] = LevelSweep;
            handlers[3013] = LevelChallengeReset;
            // The seed's level progress goes to its players before their first login reply (which lists the levels).
            Func<Request, List<Packet>> login = handlers[1000];
            handlers[1000] = r => { SeedLevels(); return login(r); };
        }

        private void SeedLevels()
        {
            foreach (Player p in world.PlayersById.Values)
            {
                List<List<int>> progress;
                if (p.LoginType != 0)
                    continue;
                if (!p.LevelSeeded && world.Seed.levelProgress.TryGetValue(p.LoginId, out progress))
                    foreach (List<int> l in progress)
                    {
                        p.Levels[l[0]] = new LevelState { Unlocked = true, Star = l[1], Eva = l[2] };
                        p.LevelScores[l[0]] = l[3];
                        p.OpenChapters.Add(LevelChapterOf(l[0]).id);
                    }
                p.LevelSeeded = true;
                List<string> friends;
                if (world.Seed.levelFriends.TryGetValue(p.LoginId, out friends))
                    foreach (string f in friends)
                        world.MakeFriends(p, world.FindByLogin(0, f));
            }
        }

        private Seed.ChapterSeed LevelChapterOf(int levelId)
        {
            return world.Seed.chapters.Find(c => c.levels.Contains(levelId));
        }

        private static LevelState LevelStateOf(Player p, int levelId)
        {
            LevelState ls;
            return p.Levels.TryGetValue(levelId, out ls) ? ls : new LevelState();
        }

        private static int LevelTotalStars(Player p)
        {
            return p.Levels.Values.Sum(l => l.Star);
        }

        private IEnumerable<Player> LevelFriends(Player p)
        {
            return p.Friends.Select(world.FindById).Where(f => f != null);
        }

        // The level the player's region lock holds: the last level of the first chapter whose last level is locked and
        // the one before it passed; 0 when there is none.
        private int LevelRegionLast(Player p)
        {
            foreach (Seed.ChapterSeed c in world.Seed.chapters)
            {
                int last = c.levels[c.levels.Count - 1];
                if (!LevelStateOf(p, last).Unlocked && (c.levels.Count < 2 || LevelStateOf(p, c.levels[c.levels.Count - 2]).Star > 0))
                    return last;
            }
            return 0;
        }

        // The friends who gave a star for that lock (they agreed to the star request mail, World.Mail's LevelHelpers).
        private List<Player> LevelStarHelpers(Player p)
        {
            HashSet<string> ids;
            p.LevelHelpers.TryGetValue(LevelRegionLast(p), out ids);
            return LevelFriends(p).Where(f => ids != null && ids.Contains(f.PlayerId)).ToList();
        }

        // FriendBriefInfo without/with its id: [str id], str name, str icon, i32 vip, QQBlueVip (not blue).
        private static void LevelFriendBrief(PacketWriter w, Player f, bool withId)
        {
            if (withId)
                w.Str(f.PlayerId);
            w.Str(f.Name).Str(f.Icon).Int(f.VipLevel).Byte(0);
        }

        // Message_Level.ProcessLevelListOpenData: i32 stars (0: nothing follows), i32 total stars, the friends who gave stars.
        private List<Packet> LevelListOpen(Request r)
        {
            Player p = NeedPlayer(r);
            int total = LevelTotalStars(p);
            PacketWriter w = new PacketWriter().Byte(1).Int(total);
            if (total > 0)
            {
                List<Player> helpers = LevelStarHelpers(p);
                w.Int(total).Short(helpers.Count);
                foreach (Player f in helpers)
                    LevelFriendBrief(w, f, false);
            }
            return One(3010, w);
        }

        // Message_Level.OnChapterFriendListRcv: the friends whose furthest level lies in the chapter (PlayerSimpleInfo).
        private List<Packet> ChapterFriend(Request r)
        {
            Player p = NeedPlayer(r);
            int chapterId = r.Int("chapterId");
            Seed.ChapterSeed c = world.Seed.chapters.Find(x => x.id == chapterId);
            if (c == null)
                throw new BadRequest();
            List<KeyValuePair<Player, int>> here = new List<KeyValuePair<Player, int>>();
            foreach (Player f in LevelFriends(p))
            {
                int last = world.Seed.chapters.SelectMany(x => x.levels).LastOrDefault(id => LevelStateOf(f, id).Unlocked);
                if (c.levels.Contains(last))
                    here.Add(new KeyValuePair<Player, int>(f, last));
            }
            PacketWriter w = new PacketWriter().Byte(1).Int(chapterId).Short(here.Count);
            foreach (KeyValuePair<Player, int> f in here)
                w.Str(f.Key.PlayerId).Str(f.Key.Name).Str(f.Key.Icon).Int(f.Value).Int(f.Key.VipLevel).Byte(0);
            return One(3033, w);
        }

        // Unlocks the region's last level when the player's stars (or the friends who gave theirs) reach the region's
        // need: 8000 GameUnlock with the level (flagged just unlocked), then ok, i32 regionId (the map plays the unlock).
        private List<Packet> LevelUnlockRegion(Request r)
        {
            Player p = NeedPlayer(r);
            int last = LevelRegionLast(p);
            Seed.ChapterSeed c = LevelChapterOf(last);
            if (c == null || LevelTotalStars(p) < c.regionLevelStar && LevelStarHelpers(p).Count < c.regionFriendStar)
                return One(3012, new PacketWriter().Byte(0));
            p.Levels[last] = new LevelState { Unlocked = true };
            p.LevelHelpers.Remove(last);
            p.StarAsked.Clear();
            int ap = world.Seed.levelStamina;
            return new List<Packet>
            {
                new Packet(8000, new PacketWriter().Short(1).Byte(LEVEL_UNLOCK_TYPE).Short(1).Int(last).Int(ap).Int(ap)),
                new Packet(3012, new PacketWriter().Byte(1).Int(c.id)),
            };
        }

        // A chapter's treasure, once, when enough of its levels have the S grade: ok; then 5000 RewardList.
        private List<Packet> LevelTreasure(Request r)
        {
            Player p = NeedPlayer(r);
            int chapterId = r.Int("chapterId");
            Seed.ChapterSeed c = world.Seed.chapters.Find(x => x.id == chapterId);
            List<int> t;
            if (c == null || p.ChapterTreasures.Contains(chapterId) || !world.Seed.chapterTreasures.TryGetValue(chapterId.ToString(), out t)
                || c.levels.Count(id => LevelStateOf(p, id).Eva == LEVEL_EVA_S) < t[0])
                return One(3011, new PacketWriter().Byte(0));
            p.ChapterTreasures.Add(chapterId);
            List<List<int>> rewards = new List<List<int>> { t.GetRange(1, 3) };
            GiveLevelRewards(p, rewards);
            return new List<Packet> { new Packet(3011, new PacketWriter().Byte(1)), new Packet(5000, LevelRewardList(rewards)) };
        }

        // Message_Level.OnLevelFriendUnlockRcv: how many friends gave stars, then the friends still to ask (with ids).
        private List<Packet> FriendLevelUnlock(Request r)
        {
            Player p = NeedPlayer(r);
            List<Player> helpers = LevelStarHelpers(p);
            List<Player> toAsk = LevelFriends(p).Where(f => !p.StarAsked.Contains(f.PlayerId) && !helpers.Contains(f)).ToList();
            PacketWriter w = new PacketWriter().Byte(1).Int(helpers.Count).Short(toAsk.Count);
            foreach (Player f in toAsk)
                LevelFriendBrief(w, f, true);
            return One(3009, w);
        }

        // The friends asked for a star for the region's lock: each gets a star request mail (the mail area's unlock
        // mail; agreeing there makes the friend a helper) and is asked once.
        private List<Packet> LevelStarFriendRequest(Request r)
        {
            Player p = NeedPlayer(r);
            int n = r.Int("applyNumber");
            int last = LevelRegionLast(p);
            for (int i = 0; i < n; i++)
            {
                Player f = world.FindById(r.Str("applyUserId" + i));
                if (f == null || !p.Friends.Contains(f.PlayerId) || last == 0)
                    throw new BadRequest();
                if (p.StarAsked.Add(f.PlayerId))
                    world.AddMail(f, new MailState { Type = MailState.UNLOCK, From = p.PlayerId, LevelId = last, Ask = true });
            }
            return One(5016, new PacketWriter().Byte(1));
        }

        // Message_Level.OnLevelEnterRequestRcv (PlayerLevelRankInfo.RefreshFromSrv): the player's and friends' best
        // scores on the level, best first: s16 own rank (0: no score), arr<(s16 no, str id, str name, i32 rabbit,
        // i32 rabbit level, str icon, i32 vip, QQBlueVip, f32 score)>.
        private List<Packet> LevelFriendRank(Request r)
        {
            Player p = NeedPlayer(r);
            int levelId = r.Int("levelId");
            List<Player> ranked = LevelFriends(p).Concat(new[] { p }).Where(f => f.LevelScores.ContainsKey(levelId))
                .OrderByDescending(f => f.LevelScores[levelId]).ToList();
            PacketWriter w = new PacketWriter().Byte(1).Short(ranked.IndexOf(p) + 1).Short(ranked.Count);
            for (int i = 0; i < ranked.Count; i++)
            {
                Player f = ranked[i];
                RabbitState rs;
                f.Rabbits.TryGetValue(f.OnRaceRabbit, out rs);
                w.Short(i + 1).Str(f.PlayerId).Str(f.Name).Int(f.OnRaceRabbit).Int(rs != null ? rs.Level : 1).Str(f.Icon)
                 .Int(f.VipLevel).Byte(0).Float(f.LevelScores[levelId]);
            }
            return One(3007, w);
        }

        // A level of the map (PVE): it costs its stamina and a challenge, and starts the race that LevelResult (3002)
        // ends. Message_Level.OnLevelEnterRcv then FillRaceData: ok, i32 raceId, arr<RacePlayerInfo> (the player, then
        // the level's AI racers of the race seed), b ad respawn, i32 x2 respawn diamonds (Commands.Hud.cs), arr<rabbit props>.
        private List<Packet> LevelEnter(Request r)
        {
            Player p = NeedPlayer(r);
            int levelId = r.Int("levelId");
            LevelState ls;
            if (LevelChapterOf(levelId) == null || !p.Levels.TryGetValue(levelId, out ls) || !ls.Unlocked)
                throw new BadRequest();
            long now = World.NowMs(), remain;
            int stamina = world.Stamina(p, now, out remain);
            if (stamina < world.Seed.levelStamina || ls.ChallengesUsed >= world.Seed.levelChallenges)
                return One(3001, new PacketWriter().Byte(0));
            LevelSpendStamina(p, stamina - world.Seed.levelStamina, now);
            ls.ChallengesUsed++;
            RabbitState rs = p.Rabbits[p.OnRaceRabbit];
            PacketWriter w = new PacketWriter();
            StartRace(p, levelId, w, rs);
            HudRespawnOffer(p, levelId, w);
            w.Short(1).Int(rs.Id).PropList(RabbitProps(rs.Level));
            return One(3001, w);
        }

        private void LevelSpendStamina(Player p, int left, long now)
        {
            if (p.StaminaAt >= world.Seed.staminaMax)
                p.StaminaStampMs = now;
            else
                p.StaminaStampMs = now - (now - p.StaminaStampMs) % (world.Seed.staminaSecPerPoint * 1000L);
            p.StaminaAt = left;
        }

        // A passed level done again without a race, once (sweepType 1) or five times (2), as its sweeps left and the
        // stamina allow: ok, arr<arr<Reward>> one list a sweep; the rewards go to the player (and come as 5000 RewardList).
        private List<Packet> LevelSweep(Request r)
        {
            Player p = NeedPlayer(r);
            int levelId = r.Int("levelId");
            LevelState ls = LevelStateOf(p, levelId);
            long now = World.NowMs(), remain;
            int stamina = world.Stamina(p, now, out remain);
            int times = Math.Min(r.Int("sweepType") == 2 ? LEVEL_SWEEP_MANY : 1, LevelSweepsLeft(p, levelId));
            if (LevelChapterOf(levelId) == null || ls.Star == 0 || times <= 0 || stamina < times * world.Seed.levelStamina)
                return One(3008, new PacketWriter().Byte(0));
            LevelSpendStamina(p, stamina - times * world.Seed.levelStamina, now);
            p.LevelSweeps[levelId] = world.Seed.wipeOutMax - LevelSweepsLeft(p, levelId) + times;   // sweeps done
            List<List<int>> once = new List<List<int>> { new List<int> { RWD_GOLD, 1001, 20 * ls.Star } };
            once.AddRange(world.Seed.sweepRewards);
            PacketWriter w = new PacketWriter().Byte(1).Short(times);
            List<List<int>> all = new List<List<int>>();
            for (int i = 0; i < times; i++)
            {
                w.Short(once.Count);
                foreach (List<int> rw in once)
                    w.Byte(rw[0]).Int(rw[1]).Int(rw[2]);
                all.AddRange(once);
            }
            GiveLevelRewards(p, all);
            return new List<Packet> { new Packet(3008, w), new Packet(5000, LevelRewardList(all)) };
        }

        // Sweeps of the level left (the level list's wipe-out count).
        private int LevelSweepsLeft(Player p, int levelId)
        {
            int used;
            p.LevelSweeps.TryGetValue(levelId, out used);
            return world.Seed.wipeOutMax - used;
        }

        // A level's challenges anew for diamonds (the client checks the VIP resets left and the diamonds first).
        private List<Packet> LevelChallengeReset(Request r)
        {
            Player p = NeedPlayer(r);
            LevelState ls = LevelStateOf(p, r.Int("levelCode"));
            int cost = world.Seed.levelResetCost;
            if (!ls.Unlocked || world.Asset(p, 1002) < cost)
                return One(3013, new PacketWriter().Byte(0));
            p.Assets[1002] -= cost;
            ls.ChallengesUsed = 0;
            return One(3013, new PacketWriter().Byte(1));
        }

        // Rewards of type gold/diamond/item (the id is the asset or item code).
        private static void GiveLevelRewards(Player p, List<List<int>> rewards)
        {
            foreach (List<int> rw in rewards)
            {
                Dictionary<int, int> bag = p.Assets.ContainsKey(rw[1]) || rw[0] <= 2 ? p.Assets : p.Items;
                int have;
                bag.TryGetValue(rw[1], out have);
                bag[rw[1]] = have + rw[2];
            }
        }

        // Message_Item.OnRewardListRcv: arr<(b type, i32 id, i32 amount)>.
        private static PacketWriter LevelRewardList(List<List<int>> rewards)
        {
            PacketWriter w = new PacketWriter().Short(rewards.Count);
            foreach (List<int> rw in rewards)
                w.Byte(rw[0]).Int(rw[1]).Int(rw[2]);
            return w;
        }
    }
}
