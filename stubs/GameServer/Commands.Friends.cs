// Stands in for the game's server: friends (Message_FriendNew), invitations (Message_InvitationFriend), gift codes
// (InvtCode) and the share reward (Message_Share).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        // Word ids (languageData) of the status-4 replies to a friend request.
        public const int ALERT_NO_PLAYER = 10502, ALERT_IS_FRIEND = 10503, ALERT_SELF = 10504;
        // Word id of an invite or gift code already used.
        public const int ALERT_CODE_USED = 10079;
        public const int RECOMMEND_MAX = 10;
        private const int VIT_ASK = 1, VIT_GIVE = 2;    // FriendVitOrder

        partial void RegisterFriends()
        {
            handlers[5001] = FriendList;
            handlers[5002] = FriendRecommend;
            handlers[5003] = FriendAdd;
            handlers[5004] = FriendDel;
            handlers[5013] = FriendVit;
            handlers[6300] = InviteList;
            handlers[6301] = InviteBox;
            handlers[6302] = InviteRepay;
            handlers[6304] = InviteRepayRewards;
            handlers[8200] = GiftCode;
            handlers[6305] = ShareOk;
            foreach (List<string> pair in world.Seed.friends)
                world.MakeFriends(world.FindByLogin(0, pair[0]), world.FindByLogin(0, pair[1]));
            foreach (Seed.InviteSeed i in world.Seed.invites)
            {
                Player to = world.FindByLogin(0, i.to);
                to.InvitedBy = world.FindByLogin(0, i.from).PlayerId;
                foreach (List<int> ls in i.stars)
                    to.Levels[ls[0]] = new LevelState { Unlocked = true, Star = ls[1] };
            }
        }

        // FriendInfoBase: str id, str shortId, str name, str icon, i32 vip, blue VIP, i32 rabbit, i32 rabbit level.
        private static void WriteFriendBase(PacketWriter w, Player f)
        {
            RabbitState r;
            f.Rabbits.TryGetValue(f.OnRaceRabbit, out r);
            w.Str(f.PlayerId).Str(f.ShortId).Str(f.Name).Str(f.Icon).Int(f.VipLevel).Byte(0)
             .Int(f.OnRaceRabbit).Int(r != null ? r.Level : 1);
        }

        // 5001: ok, s16 n x (FriendInfoBase, b I asked him, b he asked me, b I may give unasked, b I gave as asked).
        private List<Packet> FriendList(Request r)
        {
            Player p = world.VitToday(NeedPlayer(r));
            PacketWriter w = new PacketWriter().Byte(1).Short(p.Friends.Count);
            foreach (string id in p.Friends)
            {
                Player f = world.VitToday(world.FindById(id));
                bool askMe = f.AskedToday.Contains(p.PlayerId), given = p.GivenToday.Contains(id);
                WriteFriendBase(w, f);
                w.Bool(p.AskedToday.Contains(id)).Bool(askMe).Bool(!given && !askMe).Bool(given && askMe);
            }
            return One(5001, w);
        }

        // 5002: ok, s16 n x FriendInfoBase: players who are not yet friends.
        private List<Packet> FriendRecommend(Request r)
        {
            Player p = NeedPlayer(r);
            List<Player> list = new List<Player>();
            foreach (Player o in world.PlayersById.Values)
                if (o != p && !p.Friends.Contains(o.PlayerId) && list.Count < RECOMMEND_MAX)
                    list.Add(o);
            PacketWriter w = new PacketWriter().Byte(1).Short(list.Count);
            foreach (Player o in list)
                WriteFriendBase(w, o);
            return One(5002, w);
        }

        // 5003 userShortId (an id or a name): a friend request reaches his mailbox. Status 1, or 4 + word id.
        private List<Packet> FriendAdd(Request r)
        {
            Player p = NeedPlayer(r);
            string key = (r.Str("userShortId") ?? string.Empty).Trim();
            Player to = world.FindByShortId(key);
            if (to == null)
                foreach (Player o in world.PlayersById.Values)
                    if (o.Name == key)
                        to = o;
            int alert = to == null ? ALERT_NO_PLAYER : to == p ? ALERT_SELF : p.Friends.Contains(to.PlayerId) ? ALERT_IS_FRIEND : 0;
            if (alert != 0)
                return One(5003, new PacketWriter().Byte(4).Int(alert));
            if (!to.Mails.Exists(m => m.Type == MailState.APPLY && m.From == p.PlayerId))
                world.AddMail(to, new MailState { Type = MailState.APPLY, From = p.PlayerId, SendMs = World.NowMs() });
            return One(5003, new PacketWriter().Byte(1));
        }

        // 5004 delUserId.
        private List<Packet> FriendDel(Request r)
        {
            Player p = NeedPlayer(r);
            Player f = world.FindById(r.Str("delUserId"));
            if (f == null || !p.Friends.Contains(f.PlayerId))
                return One(5004, new PacketWriter().Byte(0));
            world.Unfriend(p, f);
            return One(5004, new PacketWriter().Byte(1));
        }

        // 5013 operateType (1 ask, 2 give), applyNumber, applyUserId0..: each friend gets a gift mail (an ask or stamina).
        private List<Packet> FriendVit(Request r)
        {
            Player p = world.VitToday(NeedPlayer(r));
            int op = r.Int("operateType");
            for (int i = 0; i < r.Int("applyNumber"); i++)
            {
                string id = r.Str("applyUserId" + i);
                Player f = world.FindById(id);
                if (f == null || !p.Friends.Contains(id))
                    continue;
                HashSet<string> done = op == VIT_ASK ? p.AskedToday : p.GivenToday;
                if (done.Add(id))
                    world.AddMail(f, new MailState { Type = MailState.GIFT, From = p.PlayerId, Give = op == VIT_ASK ? 1 : 0, SendMs = World.NowMs() });
            }
            return One(5013, new PacketWriter().Byte(1));
        }

        // The boxes an invited friend has earned with his stars (box ids from 1).
        private List<int> InviteBoxesGot(Player invitee)
        {
            List<int> got = new List<int>();
            List<int> need = world.Seed.inviteBoxStars;
            for (int i = 0; i < need.Count; i++)
                if (world.Stars(invitee) >= need[i])
                    got.Add(i + 1);
            return got;
        }

        private List<Player> Invitees(Player p)
        {
            List<Player> list = new List<Player>();
            foreach (Player o in world.PlayersById.Values)
                if (o.InvitedBy == p.PlayerId)
                    list.Add(o);
            return list;
        }

        // Message_Login.OnRoleLogin: b an earned invite box waits, b shared, b shared today.
        private void WriteInviteShare(PacketWriter w, Player p)
        {
            bool box = false;
            foreach (Player o in Invitees(p))
                foreach (int b in InviteBoxesGot(o))
                    box |= !p.InviteBoxesTaken.Contains(o.PlayerId + ":" + b);
            w.Bool(box).Bool(p.Shared).Bool(p.ShareDay == System.DateTime.UtcNow.Date);
        }

        // 6300: ok, b I entered a code, s16 n x (str id, str icon, i32 vip, blue VIP, str name, s16 m x (i32 box, b taken)).
        private List<Packet> InviteList(Request r)
        {
            Player p = NeedPlayer(r);
            List<Player> invitees = Invitees(p);
            PacketWriter w = new PacketWriter().Byte(1).Bool(p.InvitedBy != null).Short(invitees.Count);
            foreach (Player o in invitees)
            {
                w.Str(o.PlayerId).Str(o.Icon).Int(o.VipLevel).Byte(0).Str(o.Name);
                List<int> got = InviteBoxesGot(o);
                w.Short(got.Count);
                foreach (int box in got)
                    w.Int(box).Bool(p.InviteBoxesTaken.Contains(o.PlayerId + ":" + box));
            }
            return One(6300, w);
        }

        // 6301 reciveBoxCode, reciveFriendId: an earned box's rewards, then the reward list.
        private List<Packet> InviteBox(Request r)
        {
            Player p = NeedPlayer(r);
            int box = r.Int("reciveBoxCode");
            Player o = world.FindById(r.Str("reciveFriendId"));
            if (o == null || o.InvitedBy != p.PlayerId || !InviteBoxesGot(o).Contains(box) || !p.InviteBoxesTaken.Add(o.PlayerId + ":" + box))
                return One(6301, new PacketWriter().Byte(0));
            List<List<int>> rewards = world.Seed.inviteBoxRewards[box - 1];
            world.Give(p, rewards);
            return new List<Packet> { new Packet(6301, new PacketWriter().Byte(1)), RewardPush(rewards) };
        }

        // 6302 userShortId: the inviter's code, once. Status 1 and the repay rewards, or 4 + word id.
        private List<Packet> InviteRepay(Request r)
        {
            Player p = NeedPlayer(r);
            Player from = world.FindByShortId((r.Str("userShortId") ?? string.Empty).Trim());
            int alert = p.InvitedBy != null ? ALERT_CODE_USED : from == null ? ALERT_NO_PLAYER : from == p ? ALERT_SELF : 0;
            if (alert != 0)
                return One(6302, new PacketWriter().Byte(4).Int(alert));
            p.InvitedBy = from.PlayerId;
            world.Give(p, world.Seed.inviteRepay);
            return new List<Packet> { new Packet(6302, new PacketWriter().Byte(1)), RewardPush(world.Seed.inviteRepay) };
        }

        // 6304: ok, s16 n x Reward: what entering a code gives.
        private List<Packet> InviteRepayRewards(Request r)
        {
            NeedPlayer(r);
            PacketWriter w = new PacketWriter().Byte(1).Short(world.Seed.inviteRepay.Count);
            foreach (List<int> rw in world.Seed.inviteRepay)
                w.Byte(rw[0]).Int(rw[1]).Int(rw[2]);
            return One(6304, w);
        }

        // 8200 exchangeCode: a gift code's rewards once a player; else 0 + word id.
        private List<Packet> GiftCode(Request r)
        {
            Player p = NeedPlayer(r);
            string code = (r.Str("exchangeCode") ?? string.Empty).Trim();
            List<List<int>> rewards;
            if (!world.Seed.giftCodes.TryGetValue(code, out rewards))
                return One(8200, new PacketWriter().Byte(0).Int(int.Parse(ALERT_BAD_REQUEST)));
            if (!p.GiftCodesUsed.Add(code))
                return One(8200, new PacketWriter().Byte(0).Int(ALERT_CODE_USED));
            world.Give(p, rewards);
            return new List<Packet> { new Packet(8200, new PacketWriter().Byte(1)), RewardPush(rewards) };
        }

        // 6305: the first share ever, else the first of the day, gives its reward; later shares give nothing.
        private List<Packet> ShareOk(Request r)
        {
            Player p = NeedPlayer(r);
            List<List<int>> rewards = !p.Shared ? world.Seed.shareFirst : p.ShareDay != System.DateTime.UtcNow.Date ? world.Seed.shareDaily : null;
            if (rewards == null)
                return One(6305, new PacketWriter().Byte(0));
            p.Shared = true;
            p.ShareDay = System.DateTime.UtcNow.Date;
            world.Give(p, rewards);
            return new List<Packet> { RewardPush(rewards), new Packet(6305, new PacketWriter().Byte(1)) };
        }
    }
}
