// Stands in for the game's server: the mailbox (Message_Mail): lists, friend requests, stamina gifts, system mails with
// rewards, star requests, read marks.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        // MailOpType, as the client posts operateType.
        private const int MAIL_AGREE = 0, MAIL_IGNORE = 1, MAIL_ALL_AGREE = 2, MAIL_ALL_IGNORE = 3;
        // Word id (languageData) of the status-4 reply when today's gifts are all taken.
        public const int ALERT_MAIL_GIFTS_USED = 10501;

        partial void RegisterMail()
        {
            handlers[5005] = MailList;
            handlers[5006] = r => MailOperate(r, 5006, MailState.APPLY);
            handlers[5007] = r => MailOperate(r, 5007, MailState.GIFT);
            handlers[5017] = r => MailOperate(r, 5017, MailState.UNLOCK);
            handlers[5008] = MailReward;
            handlers[5022] = MailAllReward;
            handlers[5012] = MailRead;
            foreach (Seed.MailSeed m in world.Seed.mails)
            {
                Player to = world.FindByLogin(0, m.to), from = world.FindByLogin(0, m.from ?? string.Empty);
                if (to != null)
                    world.AddMail(to, new MailState
                    {
                        Type = m.type, From = from != null ? from.PlayerId : null, Give = m.give, SysType = m.sys,
                        Title = m.title, Content = m.content, Rewards = m.rewards, LevelId = m.level, Ask = m.ask,
                    });
            }
        }

        // Message_Login.RcvDataMail: arr<(b mailType, i32 unread)>.
        private static void WriteMailCounts(PacketWriter w, Player p)
        {
            w.Short(4);
            for (int type = MailState.APPLY; type <= MailState.UNLOCK; type++)
                w.Byte(type).Int(p.Mails.FindAll(m => m.Type == type && (type != MailState.SYSTEM || !m.Read || m.SysType == 2)).Count);
        }

        // Message_Mail.RcvMaillList: b listType, s16 n x mail (the gift list adds i32 gifts left today, i32 free gain time).
        private List<Packet> MailList(Request r)
        {
            Player p = NeedPlayer(r);
            int type = r.Int("mailType");
            List<MailState> list = p.Mails.FindAll(m => m.Type == type);
            PacketWriter w = new PacketWriter().Byte(type).Short(list.Count);
            foreach (MailState m in list)
                WriteMail(w, m);
            if (type == MailState.GIFT)
                w.Int(world.MailGiftsLeft(p)).Int(0);
            return One(5005, w);
        }

        // Message_Mail.readMail*Data.
        private void WriteMail(PacketWriter w, MailState m)
        {
            w.Str(m.Id);
            if (m.Type == MailState.SYSTEM)
            {
                w.Byte(m.SysType).Bool(m.Read).Str(m.Title).Str(m.Content).Short(0);
                if (m.SysType == 2)
                {
                    w.Short(m.Rewards.Count);
                    foreach (List<int> rw in m.Rewards)
                        w.Byte(rw[0]).Short(1).Int(rw[1]).Int(rw[2]);
                }
                w.Long(m.SendMs);
                return;
            }
            Player from = world.FindById(m.From);
            w.Str(m.From).Str(from != null ? from.Name : string.Empty).Str(from != null ? from.Icon : string.Empty);
            w.Int(from != null ? from.VipLevel : 0).Byte(0);    // vip, no blue VIP
            w.Int(0);                                           // table code
            if (m.Type == MailState.GIFT)
                w.Byte(m.Give);
            if (m.Type == MailState.UNLOCK)
                w.Int(m.LevelId).Byte(m.Ask ? 0 : 1);
            w.Long(m.SendMs);
        }

        // The mails an operation names: the one of operateMailId, or every mail of the list.
        private List<MailState> MailTargets(Request r, Player p, int type, out int op)
        {
            op = r.Int("operateType");
            if (op == MAIL_ALL_AGREE || op == MAIL_ALL_IGNORE)
                return p.Mails.FindAll(m => m.Type == type);
            string id = Need(r, "operateMailId");
            MailState one = p.Mails.Find(m => m.Id == id && m.Type == type);
            if (one == null)
                throw new BadRequest();
            return new List<MailState> { one };
        }

        // 5006 / 5007 / 5017 (Message_Mail.ReadMailOp): status 1 all done, 2 + the ids done, 4 + word id.
        private List<Packet> MailOperate(Request r, short cmd, int type)
        {
            Player p = NeedPlayer(r);
            int op;
            List<MailState> targets = MailTargets(r, p, type, out op);
            List<Packet> list = new List<Packet>();
            List<MailState> done = new List<MailState>();
            int stamina = 0;
            foreach (MailState m in targets)
            {
                Player from = world.FindById(m.From);
                if (op == MAIL_AGREE || op == MAIL_ALL_AGREE)
                {
                    if (type == MailState.APPLY && from != null)
                        world.MakeFriends(p, from);
                    else if (type == MailState.GIFT && m.Give == 0)
                    {
                        if (world.MailGiftsLeft(p) <= 0)
                            break;
                        p.MailGiftsTaken++;
                        stamina += world.Seed.mailGiftStamina;
                    }
                    else if (type == MailState.GIFT && from != null)
                        world.AddStamina(from, world.Seed.mailGiftStamina);
                    else if (type == MailState.UNLOCK && m.Ask && from != null)
                    {
                        if (!from.LevelHelpers.ContainsKey(m.LevelId))
                            from.LevelHelpers[m.LevelId] = new HashSet<string>();
                        from.LevelHelpers[m.LevelId].Add(p.PlayerId);
                    }
                }
                p.Mails.Remove(m);
                done.Add(m);
            }
            if (stamina > 0)
            {
                world.AddStamina(p, stamina);
                list.Add(RewardPush(new List<List<int>> { new List<int> { RWD_ACTION_POINT, 1010, stamina } }));
            }
            PacketWriter w = new PacketWriter();
            if (done.Count == targets.Count)
                w.Byte(1);
            else if (done.Count == 0)
                w.Byte(4).Int(ALERT_MAIL_GIFTS_USED);
            else
            {
                w.Byte(2).Short(done.Count);
                foreach (MailState m in done)
                    w.Str(m.Id);
            }
            list.Add(new Packet(cmd, w));
            return list;
        }

        // 5008: a system mail's rewards reach the player; then the reward list (5000) the client adds and shows.
        private List<Packet> MailReward(Request r)
        {
            Player p = NeedPlayer(r);
            string id = Need(r, "mailId");
            MailState m = p.Mails.Find(x => x.Id == id && x.Type == MailState.SYSTEM && x.SysType == 2);
            if (m == null)
                return One(5008, new PacketWriter().Byte(0));
            return TakeMailRewards(p, new List<MailState> { m }, 5008);
        }

        // 5022: every system mail's rewards.
        private List<Packet> MailAllReward(Request r)
        {
            Player p = NeedPlayer(r);
            return TakeMailRewards(p, p.Mails.FindAll(x => x.Type == MailState.SYSTEM && x.SysType == 2), 5022);
        }

        private List<Packet> TakeMailRewards(Player p, List<MailState> mails, short cmd)
        {
            List<List<int>> all = new List<List<int>>();
            foreach (MailState m in mails)
            {
                all.AddRange(m.Rewards);
                p.Mails.Remove(m);
            }
            world.Give(p, all);
            return new List<Packet> { new Packet(cmd, new PacketWriter().Byte(1)), RewardPush(all) };
        }

        // Message_Item.OnRewardListRcv (5000): arr<(b type, i32 id, i32 amount)>, the rewards the client adds and shows.
        private static Packet RewardPush(List<List<int>> rewards)
        {
            PacketWriter w = new PacketWriter().Short(rewards.Count);
            foreach (List<int> rw in rewards)
                w.Byte(rw[0]).Int(rw[1]).Int(rw[2]);
            return new Packet(5000, w);
        }

        // 5012: mailNumber, mailId0.. are read.
        private List<Packet> MailRead(Request r)
        {
            Player p = NeedPlayer(r);
            int n = r.Int("mailNumber");
            for (int i = 0; i < n; i++)
            {
                MailState m = p.Mails.Find(x => x.Id == r.Str("mailId" + i));
                if (m != null)
                    m.Read = true;
            }
            return One(5012, new PacketWriter().Byte(1));
        }
    }
}
