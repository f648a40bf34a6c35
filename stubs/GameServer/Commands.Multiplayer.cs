// Stands in for the game's server: 3v3 (GVG) entry, records and their rewards over HTTP, the friends' team list and
// invitations over TCP, answered from the player's 3v3 state.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        public const int GVG_SYSTEM = 9;                        // SystemOpenEventType.GVG
        const short GVG_OFFLINE = 1;                            // MultiplayerAskFriendResult.Offline

        partial void RegisterMultiplayer()
        {
            handlers[11001] = GvgEnter;
            handlers[11017] = GvgRecordList;
            handlers[11018] = GvgRecordDetail;
            handlers[11019] = GvgGainReward;
            handlers[11004] = GvgFriendInfo;
            handlers[11005] = GvgAskFriend;
            handlers[11009] = GvgAgreeFriend;
            handlers[11002] = GvgSingleMatch;
            handlers[11011] = GvgStartGame;
            handlers[11012] = GvgSync;
            handlers[11013] = GvgFinish;
            foreach (KeyValuePair<string, List<string>> f in world.Seed.gvgFriends)
                foreach (string login in f.Value)
                    world.MakeFriends(world.FindByLogin(0, f.Key), world.FindByLogin(0, login));
        }

        // Message_Game.RcvSystemLockFromQuest: the global quest level (as 1550 counts it), then (system, level) that opens it.
        private PacketWriter GvgUnlock(Player p)
        {
            Seed s = world.Seed;
            int exp = s.globalQuestLevelExp.Count > 0 ? s.globalQuestLevelExp[0] : 0, lv = 1;
            foreach (Seed.GlobalQuestSeed g in s.globalQuests)
                if (p.CheckInTotal >= g.max)
                    exp += g.exp;
            while (lv < s.globalQuestLevelExp.Count && exp >= s.globalQuestLevelExp[lv])
                lv++;
            return new PacketWriter().Int(lv).Short(1).Int(GVG_SYSTEM).Int(s.gvgUnlockLevel);
        }

        private bool GvgHasReward(Player p)
        {
            return GvgRecords(p).Exists(x => !string.IsNullOrEmpty(x.reward) && !p.GvgRewardsTaken.Contains(x.logId));
        }

        // The player's records: the matches it played (the last first), then the seed's.
        private List<Seed.GvgRecordSeed> GvgRecords(Player p)
        {
            List<Seed.GvgRecordSeed> list = new List<Seed.GvgRecordSeed>(p.GvgPlayed);
            list.Reverse();
            list.AddRange(world.Seed.gvgRecords);
            return list;
        }

        // 11000 (ok, s ip, i32 port: the 3v3 socket), then 11001: ok, division, star, points, b reward waiting,
        // b no division change, season, track, races run.
        private List<Packet> GvgEnter(Request r)
        {
            Player p = NeedPlayer(r);
            Seed s = world.Seed;
            List<Packet> list = One(11000, new PacketWriter().Byte(1).Str(r.SocketHost).Int(r.TcpPort));
            list.Add(new Packet(11001, new PacketWriter().Byte(1).Int(p.GvgDivision).Int(0).Int(p.GvgIntegral)
                .Bool(GvgHasReward(p)).Byte(0).Int(s.gvgSeason).Int(s.gvgTrack).Int(s.gvgRaceTimes)));
            return list;
        }

        // MultiplayerRecordInfo: s logId, score, combo, perfect, points, b win, mvp, combo best, perfect best, b reward.
        private List<Packet> GvgRecordList(Request r)
        {
            Player p = NeedPlayer(r);
            List<Seed.GvgRecordSeed> records = GvgRecords(p);
            PacketWriter w = new PacketWriter().Byte(1).Short(records.Count);
            foreach (Seed.GvgRecordSeed g in records)
                w.Str(g.logId).Int(g.score).Int(g.combo).Int(g.perfect).Int(g.integral).Bool(g.win).Int(g.mvp).Int(0).Int(0)
                 .Bool(!string.IsNullOrEmpty(g.reward) && !p.GvgRewardsTaken.Contains(g.logId));
            return One(11017, w);
        }

        private Seed.GvgRecordSeed GvgRecord(Request r, Player p)
        {
            Seed.GvgRecordSeed g = GvgRecords(p).Find(x => x.logId == r.Str("logId"));
            if (g == null)
                throw new BadRequest();
            return g;
        }

        // MultiplayerRecordInfo.UnpackPlayerInfo: the six racers (the player and the first other players, seats 1-6):
        // s uid, s name, i32 avatar, score, combo, perfect, b seat, b mvp, combo best, perfect best, team mvp, win.
        private List<Packet> GvgRecordDetail(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.GvgRecordSeed g = GvgRecord(r, p);
            List<Player> racers = GvgRacers(p);
            PacketWriter w = new PacketWriter().Byte(1).Short(racers.Count);
            for (int i = 0; i < racers.Count; i++)
            {
                Player x = racers[i];
                bool blue = i < 3;
                int score = g.scores != null ? g.scores[i] : x == p ? g.score : g.score - 300 * i;
                w.Str(x.PlayerId).Str(x.Name).Int(x.Rabbits[x.OnRaceRabbit].NowAvatar).Int(score).Int(x == p ? g.combo : 10).Int(x == p ? g.perfect : 5)
                 .Byte(i + 1).Bool(x == p && g.mvp > 0).Byte(0).Byte(0).Byte(0).Bool(blue == g.win);
            }
            return One(11018, w);
        }

        // 11019: ok, this week's diamonds and cap, badges and cap; then the reward (5000) and the assets (2000).
        private List<Packet> GvgGainReward(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.GvgRecordSeed g = GvgRecord(r, p);
            if (string.IsNullOrEmpty(g.reward) || !p.GvgRewardsTaken.Add(g.logId))
                return One(11019, new PacketWriter().Byte(0));
            List<Packet> pushes = GiveRewards(p, g.reward);
            p.GvgWeekDiamonds += int.Parse(g.reward.Split('_')[2]);
            List<Packet> list = One(11019, new PacketWriter().Byte(1).Int(p.GvgWeekDiamonds).Int(world.Seed.gvgWeekMax[0]).Int(0).Int(world.Seed.gvgWeekMax[1]));
            list.AddRange(pushes);
            return list;
        }

        // Over TCP, s playerId: ok, arr<MultiplayerFriendInfo> (id, name, icon, vip, blue VIP none, rabbit, b online,
        // division, b can ask).
        private List<Packet> GvgFriendInfo(Request r)
        {
            Player p = world.FindById(r.Body.Str());
            if (p == null)
                throw new BadRequest();
            PacketWriter w = new PacketWriter().Byte(1).Short(p.Friends.Count);
            foreach (string id in p.Friends)
            {
                Player f = world.FindById(id);
                bool online = world.Seed.gvgOnline.Contains(f.LoginId);
                w.Str(f.PlayerId).Str(f.Name).Str(f.Icon).Int(f.VipLevel).Byte(0).Int(f.OnRaceRabbit).Bool(online).Int(f.GvgDivision).Bool(online);
            }
            return One(11004, w);
        }

        // Over TCP, s friend's id: ok, s16 result (0: asked; else the result and the friend's name). An online friend,
        // played by the stand-in, asks back at once (11006: s from id, s from name).
        private List<Packet> GvgAskFriend(Request r)
        {
            Player f = world.FindById(r.Body.Str());
            if (f == null)
                throw new BadRequest();
            if (!world.Seed.gvgOnline.Contains(f.LoginId))
                return One(11005, new PacketWriter().Byte(1).Short(GVG_OFFLINE).Str(f.Name));
            List<Packet> list = One(11005, new PacketWriter().Byte(1).Short(0));
            list.Add(new Packet(11006, new PacketWriter().Str(f.PlayerId).Str(f.Name)));
            return list;
        }

        // Over TCP, s inviter's id, b agree: ok; agreed, the inviter is in a team and can no longer be asked (11007).
        private List<Packet> GvgAgreeFriend(Request r)
        {
            string from = r.Body.Str();
            bool agree = r.Body.Bool();
            List<Packet> list = One(11009, new PacketWriter().Byte(1));
            if (agree)
                list.Add(new Packet(11007, new PacketWriter().Short(1).Str(from).Byte(0)));
            return list;
        }
    
        // The six racers of a match: the player first (seat 1, blue), then the first other players.
        private List<Player> GvgRacers(Player p)
        {
            List<Player> racers = new List<Player> { p };
            foreach (Player x in world.PlayersById.Values)
                if (x != p && racers.Count < 6)
                    racers.Add(x);
            return racers;
        }

        // Over TCP, s playerId: ok, i64 room start (s); the racers join (11003: arr<s uid, s name, i32 avatar, b seat>),
        // then the room's group moves to its race socket (11010: s ip, i32 port, s group), here this same one.
        private List<Packet> GvgSingleMatch(Request r)
        {
            Player p = world.FindById(r.Body.Str());
            if (p == null)
                throw new BadRequest();
            List<Player> racers = GvgRacers(p);
            List<Packet> list = One(11002, new PacketWriter().Byte(1).Long(World.NowMs() / 1000));
            PacketWriter w = new PacketWriter().Short(racers.Count);
            for (int i = 0; i < racers.Count; i++)
                w.Str(racers[i].PlayerId).Str(racers[i].Name).Int(racers[i].Rabbits[racers[i].OnRaceRabbit].NowAvatar).Byte(i + 1);
            list.Add(new Packet(11003, w));
            list.Add(new Packet(11010, new PacketWriter().Str(r.SocketHost).Int(r.TcpPort).Str("g-" + p.PlayerId)));
            return list;
        }

        // Over TCP, s playerId, s group: ok, i32 race id, i32 room type, i32 level (Message_Multiplayer.RcvStartGame
        // passes them on as InitRaceData(raceId, levelId)), the player's RacePlayerInfo and team seat, the others'
        // RacePlayerSimpleInfo (s id, b seat, s icon, s name, b robot, b finished, b lost), b ad respawn, i32 diamonds.
        private List<Packet> GvgStartGame(Request r)
        {
            Player p = world.FindById(r.Body.Str());
            if (p == null)
                throw new BadRequest();
            List<Player> racers = GvgRacers(p);
            p.RaceId = nextRaceId++;
            p.RaceLevel = world.Seed.gvgLevel;
            gvgRacing[r.Conn ?? p] = p;
            p.GvgInRace = true;
            p.GvgScore = 0;
            p.GvgDistance = 0;
            PacketWriter w = new PacketWriter().Byte(1).Int(p.RaceId).Int(1).Int(world.Seed.gvgLevel);
            Racer(w, p, 0);
            w.Byte(1).Short(racers.Count - 1);
            for (int i = 1; i < racers.Count; i++)
                w.Str(racers[i].PlayerId).Byte(i + 1).Str(racers[i].Icon).Str(racers[i].Name).Bool(false).Bool(false).Bool(false);
            w.Bool(false).Int(-1);             // no paid respawn (-1): at the finish line the race sends its result (11013)
            return One(11011, w);
        }
    
        // The player racing 3v3 on each socket connection (11012 names no player).
        readonly Dictionary<object, Player> gvgRacing = new Dictionary<object, Player>();
        const int GVG_PACE = 4;                                 // points a metre the stand-in's racers score

        // The score of seat i (0: the player, as last sent) now: the stand-in runs the others beside the player, as far
        // as the player's race reports it has run, at a steady pace.
        private int GvgSeatScore(Player p, int i)
        {
            return i == 0 ? p.GvgScore : (int)(p.GvgDistance * GVG_PACE);
        }

        // Over TCP, i32 score, f32 distance, i32 best combo, i32 perfects: arr<(s id, i32 score, b finished, b lost)>.
        private List<Packet> GvgSync(Request r)
        {
            Player p;
            if (r.Conn == null || !gvgRacing.TryGetValue(r.Conn, out p))
                throw new BadRequest();
            p.GvgScore = r.Body.Int();
            p.GvgDistance = r.Body.Float();
            List<Player> racers = GvgRacers(p);
            PacketWriter w = new PacketWriter().Short(racers.Count);
            for (int i = 0; i < racers.Count; i++)
                w.Str(racers[i].PlayerId).Int(GvgSeatScore(p, i)).Bool(false).Bool(false);
            return One(11012, w);
        }

        // Over TCP, the player's race (Message_Multiplayer.SendFinishGame): ok, b win, f32 distance, i32 fruits x3,
        // cakes, best combo, perfects, score, gold, arr<Reward>; then every racer's line (11015) and the match's end
        // (11014): b team won, i32 winners' and losers' totals, the MVP (top score), the new division, badges, points,
        // s record id (the match joins the player's records), races, track. The blue team (seats 1-3) wins on the higher total: win_add_score,
        // else fail_lost_score; the points set the division (gvgDanMin).
        private List<Packet> GvgFinish(Request r)
        {
            Player p = world.FindById(r.Body.Str());
            if (p == null || !p.GvgInRace)
                throw new BadRequest();
            r.Body.Str();
            float dist = p.GvgDistance = r.Body.Float();
            int[] fruits = { r.Body.Int(), r.Body.Int(), r.Body.Int() };
            for (int n = r.Body.Short(); n > 0; n--) { r.Body.Str(); r.Body.Int(); }
            int maxCombo = r.Body.Int(), totalCombo = r.Body.Int(), perfect = r.Body.Int();
            p.GvgScore = r.Body.Int();
            int gold = r.Body.Int();
            List<Player> racers = GvgRacers(p);
            int[] scores = new int[racers.Count];
            int blue = 0, red = 0, top = 0;
            for (int i = 0; i < racers.Count; i++)
            {
                scores[i] = GvgSeatScore(p, i);
                if (i < 3) blue += scores[i]; else red += scores[i];
                if (scores[i] > scores[top]) top = i;
            }
            bool win = blue > red;
            p.GvgIntegral = Math.Max(0, p.GvgIntegral + (win ? 20 : -10));
            p.GvgDivision = world.Seed.gvgDanMin.FindLastIndex(m => p.GvgIntegral >= m) + 1;
            p.Assets[1001] = (p.Assets.TryGetValue(1001, out int g) ? g : 0) + gold;
            p.GvgInRace = false;
            gvgRacing.Remove(r.Conn ?? p);
            string logId = "m" + p.RaceId;
            p.GvgPlayed.Add(new Seed.GvgRecordSeed { logId = logId, score = p.GvgScore, combo = maxCombo, perfect = perfect,
                integral = win ? 20 : -10, win = win, mvp = top == 0 ? 1 : 0, reward = "", scores = new List<int>(scores) });
            List<Packet> list = One(11013, new PacketWriter().Byte(1).Bool(win).Float(dist).Int(fruits[0]).Int(fruits[1]).Int(fruits[2])
                .Int(0).Int(maxCombo).Int(perfect).Int(p.GvgScore).Int(gold).Short(0));
            PacketWriter lines = new PacketWriter().Short(racers.Count);
            for (int i = 0; i < racers.Count; i++)
                lines.Str(racers[i].PlayerId).Byte(1).Byte(1).Int(scores[i]).Int(i == 0 ? maxCombo : 0).Int(i == 0 ? perfect : 0);
            list.Add(new Packet(11015, lines));
            list.Add(new Packet(11014, new PacketWriter().Bool(win).Int(Math.Max(blue, red)).Int(Math.Min(blue, red))
                .Byte(1).Str(racers[top].PlayerId).Byte(0).Byte(0).Byte(0)
                .Int(p.GvgDivision).Int(0).Int(p.GvgIntegral).Str(logId).Int(world.Seed.gvgRaceTimes).Int(world.Seed.gvgTrack)));
            return list;
        }
    }
}
