// Stands in for the game's server: answers each command from the request and the world's state, with the fields the
// client's Message_* handlers read, in the order they read them.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
    public class Request
    {
        public short CmdId;
        // Form fields of a demo.do post; null for a binary (level.lt, TCP, UDP) request.
        public Dictionary<string, string> Form;
        // Binary request body after the command id.
        public PacketReader Body;
        // This server's base URL (scheme, host and port), for the server list; its socket address for PVP and 3v3.
        public string BaseUrl;
        public string SocketHost = "127.0.0.1";
        public int TcpPort;
        public int UdpPort;
        // The socket connection a TCP request came on (null otherwise), for commands that name no player.
        public object Conn;

        public string Str(string key)
        {
            string v;
            return Form != null && Form.TryGetValue(key, out v) ? v : null;
        }

        public int Int(string key, int def = 0)
        {
            int v;
            string s = Str(key);
            return s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : def;
        }
    }

    // One file a game area (Commands.<Area>.cs) fills its Register<Area> hook with that area's handlers.
    public partial class Commands
    {
        // Alert ids (GameAlert 9000, words of the client's language table) for requests the server cannot serve.
        public const string ALERT_UNKNOWN_CMD = "10000";
        public const string ALERT_BAD_REQUEST = "10001";

        // BpRewardType: the kinds of a reward row (type, id, amount) that the client's reward pop-ups read.
        public const int RWD_GOLD = 1, RWD_DIAMOND = 2, RWD_ACTION_POINT = 4, RWD_ITEM = 5, RWD_CARROT = 9, RWD_STONE = 14;

        public const byte LOGIN_OK = 1;
        public const byte LOGIN_NEW_PLAYER = 2;
        // The rookieGuideData group whose first step opens the name dialog (GuideShowType.CreatePlayer).
        public const int ROOKIE_GUIDE_STAGE = 1;

        private readonly World world;
        private readonly Dictionary<short, Func<Request, List<Packet>>> handlers = new Dictionary<short, Func<Request, List<Packet>>>();
        private int nextOrder = 1;

        public Commands(World world)
        {
            this.world = world;
            handlers[9994] = Prewarm;
            handlers[1000] = Login;
            handlers[1001] = CreatePlayer;
            handlers[1002] = RandomName;
            handlers[1014] = ChangeName;
            handlers[1507] = RedPointList;
            handlers[1517] = LoginPackagePop;
            handlers[7009] = PvpPrice;
            handlers[9001] = GameException;
            // Replies the client does not read: heartbeat, app pause/resume/quit, race start/run, cheat record.
            foreach (short id in new short[] { 9999, 3017, 3018, 3019, 3020, 3021, 3022, 9993 })
                handlers[id] = r => new List<Packet>();
            // Real-money purchases: an order can be made, but it is never paid.
            handlers[10000] = PayOrder;
            handlers[10001] = r => One(10001, new PacketWriter().Byte(0));
            handlers[10008] = r => One(10008, new PacketWriter().Byte(0));
            handlers[10005] = r => One(10005, new PacketWriter().Byte(0));
            handlers[10002] = r => One(10002, new PacketWriter());
            handlers[10003] = r => One(10003, new PacketWriter());
            handlers[10007] = r => One(10007, new PacketWriter());
            RegisterHomeland(); RegisterMail(); RegisterRank(); RegisterStore(); RegisterFriends(); RegisterMultiplayer();
            RegisterPvp(); RegisterEndless(); RegisterLevel(); RegisterRace(); RegisterRabbits(); RegisterCores();
            RegisterTreasure(); RegisterActivities(); RegisterQQ(); RegisterGuide(); RegisterTips();
            RegisterHud();
        }

        partial void RegisterHomeland(); partial void RegisterMail(); partial void RegisterRank(); partial void RegisterStore();
        partial void RegisterFriends(); partial void RegisterMultiplayer(); partial void RegisterPvp(); partial void RegisterEndless();
        partial void RegisterLevel(); partial void RegisterRace(); partial void RegisterRabbits(); partial void RegisterCores();
        partial void RegisterTreasure(); partial void RegisterActivities(); partial void RegisterQQ(); partial void RegisterGuide();
        partial void RegisterTips(); partial void RegisterHud();
        // Pushes that ride on any reply (an area's timers).
        partial void AfterCommand(Request r, List<Packet> replies);

        public bool Knows(short cmdId)
        {
            return handlers.ContainsKey(cmdId);
        }

        public List<Packet> Handle(Request r)
        {
            lock (world)
            {
                Func<Request, List<Packet>> h;
                if (!handlers.TryGetValue(r.CmdId, out h))
                    return Error(r.CmdId, ALERT_UNKNOWN_CMD);
                try
                {
                    List<Packet> replies = h(r);
                    AfterCommand(r, replies);
                    return replies;
                }
                catch (BadRequest)
                {
                    return Error(r.CmdId, ALERT_BAD_REQUEST);
                }
                catch (FormatException)
                {
                    return Error(r.CmdId, ALERT_BAD_REQUEST);
                }
            }
        }

        private class BadRequest : Exception
        {
        }

        // The client's own error path: a GameAlert it shows, then a failed reply with the request's id so that its
        // loading overlay closes (handlers read the first byte as ok/fail).
        public static List<Packet> Error(short cmdId, string alertId)
        {
            List<Packet> list = new List<Packet>();
            list.Add(new Packet(9000, new PacketWriter().Str(alertId)));
            if (cmdId != 0)
                list.Add(new Packet(cmdId, new PacketWriter().Byte(0)));
            return list;
        }

        private static List<Packet> One(short cmdId, PacketWriter w)
        {
            return new List<Packet> { new Packet(cmdId, w) };
        }

        private Player NeedPlayer(Request r)
        {
            Player p = world.FindById(r.Str("userId"));
            if (p == null)
                throw new BadRequest();
            return p;
        }

        private static string Need(Request r, string key)
        {
            string v = r.Str(key);
            if (string.IsNullOrEmpty(v))
                throw new BadRequest();
            return v;
        }

        #region login

        private List<Packet> Prewarm(Request r)
        {
            Seed s = world.Seed;
            PacketWriter w = new PacketWriter()
                .Byte(1)
                .Int(new Random().Next(1, int.MaxValue))
                .Int(s.lowVer)
                .Str(string.IsNullOrEmpty(s.updateUrl) ? r.BaseUrl + "/update" : s.updateUrl)
                .Short(1)
                .Int(s.serverId).Str(s.serverName).Str(r.BaseUrl).Str(r.BaseUrl).Byte(0).Byte(1).Byte(1)
                .Byte(0);
            return One(9994, w);
        }

        private List<Packet> Login(Request r)
        {
            string loginId = Need(r, "loginId");
            Player p = world.FindByLogin(r.Int("loginType"), loginId);
            if (p == null)
                return One(1000, new PacketWriter().Byte(LOGIN_NEW_PLAYER).Str(world.RandomName()));
            return LoginBundle(p, r.Int("loginType"));
        }

        private List<Packet> CreatePlayer(Request r)
        {
            int loginType = r.Int("loginType");
            string loginId = Need(r, "loginId");
            string name = (r.Str("userName") ?? string.Empty).Trim();
            if (world.FindByLogin(loginType, loginId) != null || !ValidName(name))
                return One(1001, new PacketWriter().Byte(0));
            Player p = world.CreatePlayer(loginType, loginId, name);
            p.NamePending = true;
            return One(1001, new PacketWriter().Byte(1).Str(p.Nation));
        }

        private List<Packet> RandomName(Request r)
        {
            return One(1002, new PacketWriter().Byte(1).Str(world.RandomName()));
        }

        private List<Packet> ChangeName(Request r)
        {
            Player p = NeedPlayer(r);
            string name = (r.Str("newUserName") ?? string.Empty).Trim();
            if (name != p.Name && !ValidName(name))
                return One(1014, new PacketWriter().Byte(0));
            p.Name = name;
            p.NamePending = false;
            return One(1014, new PacketWriter().Byte(1));
        }

        private bool ValidName(string name)
        {
            return name.Length > 0 && name.Length <= 16 && !world.NameTaken(name);
        }

        // The login reply and the pushes it carries; 6201 near the end, which takes the client to the homeland.
        private List<Packet> LoginBundle(Player p, int loginType)
        {
            long now = World.NowMs();
            DateTime today = DateTime.UtcNow.Date;
            bool firstToday = p.LastLoginDay != today;
            p.LastLoginDay = today;

            List<Packet> list = new List<Packet>();
            list.Add(new Packet(1000, LoginRecord(p, firstToday)));
            list.Add(new Packet(9992, new PacketWriter().Str(p.EncKey).Str(p.EncIV)));
            list.Add(new Packet(1021, SpecialMenu(p)));
            list.Add(new Packet(2020, ItemList(p)));
            list.Add(new Packet(8100, CoreList(p)));
            list.Add(new Packet(2000, PlayerAsset(p, now)));
            list.Add(new Packet(9998, new PacketWriter().Long(now)));
            list.Add(new Packet(3000, LevelList(p)));
            list.Add(new Packet(4000, QuestList(p)));
            list.Add(new Packet(1017, LoginExtend(p, loginType)));
            list.Add(new Packet(6201, SystemUnlock(p)));
            list.Add(new Packet(1560, GvgUnlock(p)));             // after 6201, which clears it; Commands.Multiplayer
            return list;
        }

        // Message_Login.OnRoleLogin, LOGIN_OK branch.
        private PacketWriter LoginRecord(Player p, bool firstToday)
        {
            Seed s = world.Seed;
            PacketWriter w = new PacketWriter()
                .Byte(LOGIN_OK)
                .Int(p.Level).Str(p.Name).Str(p.PlayerId).Str(p.ShortId).Str(p.Nation)
                .Byte(0)                            // first recharge done
                .Byte(0).Byte(0).Byte(0)            // first recharge pop-ups (mall, shop, not enough diamonds)
                .Int(world.Seed.firstRechargePackage) // first recharge package
                .Bool(firstToday)
                .Str(world.RandomName())
                .Str(p.Icon)                        // read as the player's icon
                .Byte(0)                            // downgrade
                .Int(p.VipLevel);
            if (p.VipLevel > 0)
                w.Int(p.VipExp);
            // Rookie guide (RookieGuideManager): stage ROOKIE_GUIDE_STAGE, not completed, while the name is pending.
            if (p.NamePending)
                w.Byte(1).Int(ROOKIE_GUIDE_STAGE).Byte(0);
            else
                w.Byte(0);
            WriteMailCounts(w, p);                  // unread mail counts by type
            w.Byte(0);                              // blue VIP reward
            WriteInviteShare(w, p);                 // invite box, shared, shared today
            w.Int(world.Asset(p, ASSET_ENDLESS_KEY)).Byte(0);    // endless key, endless double-score event
            // System constants, then the final property list.
            w.Float(s.staminaSecPerPoint).Int(s.staminaMax).Int(s.endlessStaminaCost).Int(s.wipeOutMax)
             .Float(s.coreFatigueSecPerPoint).Int(s.levelResetCost)
             .PropList(new List<KeyValuePair<int, float>>());
            w.Int(p.OnRaceRabbit);
            WriteBless(w, p);
            WriteGlobalInfo(w, p);
            w.Long(p.EndlessScore);
            w.Short(s.rabbits.Count);
            foreach (Seed.RabbitSeed rs in s.rabbits)
                WriteRabbit(w, p, rs);
            w.Byte(0);                              // festival
            return w;
        }

        private static List<KeyValuePair<int, float>> RabbitProps(int level)
        {
            return new List<KeyValuePair<int, float>>
            {
                new KeyValuePair<int, float>(10001, 100 + 10 * level),   // max HP
                new KeyValuePair<int, float>(10031, 10 + level),         // acceleration
                new KeyValuePair<int, float>(10041, 20 + level),         // max speed
            };
        }

        // Message_Login.AnalyzeRabits.
        private void WriteRabbit(PacketWriter w, Player p, Seed.RabbitSeed rs)
        {
            RabbitState own;
            p.Rabbits.TryGetValue(rs.id, out own);
            w.Int(rs.id);
            w.Short(rs.avatars.Count);
            foreach (int av in rs.avatars)
            {
                w.Int(av);
                bool has = own != null && own.Avatars.Contains(av);
                w.Bool(has);
                if (has)
                    w.Byte(0);                      // not time-limited
                else
                    w.Byte(0).Byte(1).Byte(0);      // no time limit, unlocked, no discount
            }
            w.Bool(own != null);
            int level = own != null ? own.Level : 1;
            if (own == null)
            {
                w.Byte(1);                          // unlocked
                MoneyPackage(w, rs.gold);
                w.Int(-1);                          // days until free: never
                w.Byte(0);                          // no discount
            }
            WriteRabbitBase(w, level, own != null ? own.NowAvatar : rs.avatars[0]);
            WriteRabbitLv(w, level);
            w.Ints(rs.skills);
        }

        // i32 money, i32 packageId, arr<(i32 resType, i32 amount)>: the price in gold.
        private static void MoneyPackage(PacketWriter w, int gold)
        {
            w.Int(0).Int(0);
            if (gold > 0)
                w.Short(1).Int(1).Int(gold);
            else
                w.Short(0);
        }

        // Message_Game.OnSpecialMenuItem: feature switches.
        private PacketWriter SpecialMenu(Player p)
        {
            PacketWriter w = new PacketWriter();
            // wechat login, week/month/permanent card, rank, survey, pack 1, pack 2, forum, coupon, share
            w.Bool(false).Bool(false).Bool(false).Bool(false).Bool(true).Bool(false).Bool(false).Bool(false).Bool(false).Bool(false).Bool(false);
            w.Byte(0);                              // home card type
            w.Bool(false).Bool(false).Bool(world.LoginPackage(p) != 0).Bool(false);   // recommend pop-ups: for a player with a package
            return w;
        }

        // Message_Item.OnItemListRcv.
        private static PacketWriter ItemList(Player p)
        {
            return new PacketWriter().Pairs(new List<KeyValuePair<int, int>>(p.Items));
        }

        private static List<KeyValuePair<int, float>> CoreProps(int level)
        {
            return new List<KeyValuePair<int, float>>
            {
                new KeyValuePair<int, float>(10071, 100 + 10 * level),   // max nitro
                new KeyValuePair<int, float>(10211, 50),                 // nitro consume speed
            };
        }

        // Message_Core.OnNitroCoreListRcv -> NitroCoreInfoController.ConstrucstCoreData.
        private PacketWriter CoreList(Player p)
        {
            PacketWriter w = new PacketWriter();
            w.Int(p.WornCore);
            WriteBlackTec(w, p);
            w.Short(world.Seed.cores.Count);
            foreach (Seed.CoreSeed cs in world.Seed.cores)
            {
                bool has = p.CoreFatigue.ContainsKey(cs.id);
                w.Int(cs.id).Bool(has);
                if (!has)
                {
                    MoneyPackage(w, cs.gold);
                    w.Byte(0);                      // bought with gold
                }
                w.PropList(CoreProps(world.Seed.coreMaxLevel));
                WriteCoreLv(w, CoreLevel(p, cs.id));
            }
            return w;
        }

        // Message_Login.OnPlayerAssetReflesh: currencies, stamina, core durability, core energy.
        private PacketWriter PlayerAsset(Player p, long now)
        {
            Seed s = world.Seed;
            PacketWriter w = new PacketWriter();
            w.Pairs(new List<KeyValuePair<int, int>>(p.Assets));
            long remain;
            int stamina = world.Stamina(p, now, out remain);
            w.Int(stamina).Long(remain).Long(now);
            w.Short(p.CoreFatigue.Count);
            foreach (KeyValuePair<int, int> f in p.CoreFatigue)
                w.Int(f.Key).Int(f.Value).Int(s.coreFatigueMax);
            w.Int(p.Energy).Int(p.EnergyToday).Int(s.energyDailyMax).Int(s.energyDiamondPerPoint);
            return w;
        }

        // Message_Login.OnLevelListRefresh -> ChapterInfo.FillWithBm.
        private PacketWriter LevelList(Player p)
        {
            Seed s = world.Seed;
            PacketWriter w = new PacketWriter();
            // The chapters the player has opened; the client takes the last one as its current chapter.
            List<Seed.ChapterSeed> open = s.chapters.FindAll(c => p.OpenChapters.Contains(c.id));
            w.Short(open.Count);
            foreach (Seed.ChapterSeed c in open)
            {
                w.Int(c.id).Bool(p.OpenChapters.Contains(c.id)).Bool(p.ChapterTreasures.Contains(c.id)).Int(c.regionLevelStar).Int(c.regionFriendStar);
                w.Short(c.levels.Count);
                foreach (int levelId in c.levels)
                {
                    LevelState ls;
                    p.Levels.TryGetValue(levelId, out ls);
                    ls = ls ?? new LevelState();
                    w.Int(levelId).Bool(ls.Unlocked).Int(ls.Star).Int(ls.Eva)
                     .Int(s.levelStamina).Int(s.levelStamina).Int(s.levelChallenges - ls.ChallengesUsed).Int(0).Int(LevelSweepsLeft(p, levelId));
                }
            }
            return w;
        }

        // Message_Login.OnQuestListRcv: arr<(i32 id, b status 1 = not finished, i32 progress)>, b refresh hours, b new daily, b new achievement.
        private PacketWriter QuestList(Player p)
        {
            PacketWriter w = new PacketWriter();
            w.Short(world.Seed.quests.Count);
            foreach (int q in world.Seed.quests)
                QuestEntry(w, p, q);                // Commands.Activities
            w.Byte(24).Byte(0).Byte(0);
            return w;
        }

        // Message_Login.RcvLoginExtend: the QQ hall's gift states; other publishers read nothing.
        private PacketWriter LoginExtend(Player p, int loginType)
        {
            return loginType == 3 ? QQGiftStates(p) : new PacketWriter();   // Publisher.QQClient
        }

        // Message_Game.OnSystemUnlockRcv: unlocked systems, daily sign ids.
        private static PacketWriter SystemUnlock(Player p)
        {
            List<int> systems = new List<int>(p.Systems);
            systems.Sort();
            return new PacketWriter().Ints(systems).Short(0);
        }

        #endregion

        #region homeland

        // Message_SystemActivity.RcvRedPointList: ok, then 16 state bytes.
        private List<Packet> RedPointList(Request r)
        {
            Player p = NeedPlayer(r);
            PacketWriter w = new PacketWriter().Byte(1);
            w.Byte(CheckInState(p));                // today's check-in (Commands.Activities)
            for (int i = 0; i < 15; i++)
                w.Byte(0);
            return One(1507, w);
        }

        // Message_SystemActivity.RcvLoginPackagePop: ok, package to recommend (0 = none).
        private List<Packet> LoginPackagePop(Request r)
        {
            Player p = NeedPlayer(r);
            return One(1517, new PacketWriter().Byte(1).Int(world.LoginPackage(p)));
        }

        // Message_Rank.OnPvpPriceRcv: the ladder's entry prices and rewards, then this server's socket address.
        private List<Packet> PvpPrice(Request r)
        {
            NeedPlayer(r);
            Seed s = world.Seed;
            PacketWriter w = new PacketWriter();
            w.Pairs(s.PvpPrices()).Pairs(s.PvpRewards());
            w.Str(r.SocketHost).Int(r.TcpPort).Int(r.UdpPort);
            return One(7009, w);
        }

        #endregion

        private List<Packet> GameException(Request r)
        {
            world.ClientExceptions.Add(r.Str("exception") ?? string.Empty);
            Console.Error.WriteLine("client exception: " + r.Str("exception"));
            return new List<Packet>();
        }

        private List<Packet> PayOrder(Request r)
        {
            Player p = NeedPlayer(r);
            string order = p.PlayerId + "-" + (nextOrder++);
            return One(10000, new PacketWriter().Byte(1).Str(order));
        }
    }
}
