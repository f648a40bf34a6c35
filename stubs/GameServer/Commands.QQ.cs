// Stands in for the game's server: the QQ hall's commands (user info, on-line state, Blue VIP check-in, privilege
// gifts, the anti-addiction alert). The hall's user info is the account the hall signed in.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Commands
    {
        const int QQ_DAILY = 1, QQ_LUXE = 2, QQ_ANNUAL = 3, QQ_ONCE = 4;                 // vipTencentRewardData types
        const int QQ_GIFT_REGIS = 0, QQ_GIFT_GROW = 1, QQ_GIFT_DAILY = 2;               // tencentPrivilegeData types

        partial void RegisterQQ()
        {
            handlers[1012] = QQUserInfo;
            handlers[1013] = QQIsLogin;
            handlers[1015] = QQCheckIn;
            handlers[1016] = QQCheckInReward;
            handlers[1018] = QQGift;
        }

        // QQBP.OnQQUserInfoRcv: nickname, figure url, Blue VIP flag and QQBlueVipInfo.
        private List<Packet> QQUserInfo(Request r)
        {
            string openId = Need(r, "OPENID");
            Need(r, "OPENKEY");
            PacketWriter w = new PacketWriter().Byte(1).Str(openId).Str(string.Empty);
            Seed.QQBlueVipSeed vip = world.Seed.qqBlueVip;
            w.Bool(vip.level > 0);
            BlueVipInfo(w);
            return One(1012, w);
        }

        private void BlueVipInfo(PacketWriter w)
        {
            Seed.QQBlueVipSeed vip = world.Seed.qqBlueVip;
            w.Bool(vip.level > 0);
            if (vip.level > 0)
                w.Bool(vip.year).Bool(vip.luxe).Int(vip.level);
        }

        // The hall's on-line state, sent with the server time of a sign-in: the play time counts from it.
        private List<Packet> QQIsLogin(Request r)
        {
            Player p = NeedPlayer(r);
            p.QQOnlineSinceMs = World.NowMs();
            p.QQAlertsSent = 0;
            return new List<Packet>();
        }

        // The hall's anti-addiction rule: once the play time passes an alert time, the next reply carries the alert
        // (Message_QQError.OnQQErrorTip).
        partial void AfterCommand(Request r, List<Packet> replies)
        {
            Player p = r.Form == null ? null : world.FindById(r.Str("userId"));
            if (p == null || p.LoginType != 3 || p.QQOnlineSinceMs == 0)
                return;
            long minutes = (World.NowMs() - p.QQOnlineSinceMs) / 60000;
            List<int> alerts = world.Seed.qqAlertMinutes;
            if (p.QQAlertsSent >= alerts.Count || minutes < alerts[p.QQAlertsSent])
                return;
            while (p.QQAlertsSent < alerts.Count && minutes >= alerts[p.QQAlertsSent])
                p.QQAlertsSent++;
            replies.Add(new Packet(1030, new PacketWriter().Byte(1).Byte(p.QQAlertsSent).Short(0).Short(0)));
        }

        private Seed.QQRewardSeed QQRow(List<Seed.QQRewardSeed> rows, int id)
        {
            foreach (Seed.QQRewardSeed row in rows)
                if (row.id == id)
                    return row;
            throw new BadRequest();
        }

        // Message_QQCheckIn.RcvSendQQCheckIn: what a Blue VIP has taken (first, annual, luxe, today's daily).
        private List<Packet> QQCheckIn(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.QQBlueVipSeed vip = world.Seed.qqBlueVip;
            PacketWriter w = new PacketWriter().Byte(1).Bool(vip.level > 0);
            if (vip.level > 0)
            {
                w.Bool(TakenOnce(p, QQ_ONCE));
                w.Bool(vip.year);
                if (vip.year)
                    w.Bool(TakenOnce(p, QQ_ANNUAL));
                w.Bool(vip.luxe);
                if (vip.luxe)
                    w.Bool(TakenOnce(p, QQ_LUXE));
                w.Int(vip.level).Bool(p.QQVipDailyDay == DateTime.UtcNow.Date);
            }
            return One(1015, w);
        }

        private bool TakenOnce(Player p, int type)
        {
            foreach (Seed.QQRewardSeed row in world.Seed.qqVipRewards)
                if (row.type == type)
                    return p.QQVipTaken.Contains(row.id);
            return false;
        }

        // Message_QQCheckIn.RcvPullRwd: a check-in reward the player's Blue VIP status allows and that is not taken.
        private List<Packet> QQCheckInReward(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.QQRewardSeed row = QQRow(world.Seed.qqVipRewards, r.Int("id"));
            Seed.QQBlueVipSeed vip = world.Seed.qqBlueVip;
            bool allowed;
            if (row.type == QQ_DAILY)
                allowed = row.level == vip.level && p.QQVipDailyDay != DateTime.UtcNow.Date;
            else
                allowed = vip.level > 0 && !p.QQVipTaken.Contains(row.id)
                    && (row.type == QQ_ONCE || (row.type == QQ_ANNUAL && vip.year) || (row.type == QQ_LUXE && vip.luxe));
            return QQTake(p, 1016, row, allowed, row.type == QQ_DAILY, ref p.QQVipDailyDay, p.QQVipTaken);
        }

        // Message_QQGift.RcvSendGetGift: the register gift once, the daily gift once a day, a grow-up gift once the
        // player's level reaches it.
        private List<Packet> QQGift(Request r)
        {
            Player p = NeedPlayer(r);
            Seed.QQRewardSeed row = QQRow(world.Seed.qqPrivileges, r.Int("id"));
            bool allowed = row.type == QQ_GIFT_DAILY ? p.QQGiftDailyDay != DateTime.UtcNow.Date
                : !p.QQGiftTaken.Contains(row.id) && (row.type == QQ_GIFT_REGIS || p.Level >= row.level);
            return QQTake(p, 1018, row, allowed, row.type == QQ_GIFT_DAILY, ref p.QQGiftDailyDay, p.QQGiftTaken);
        }

        // A QQ reward row taken: a daily one marks today, another is kept as taken; ok, its id, then its rewards.
        private List<Packet> QQTake(Player p, short cmd, Seed.QQRewardSeed row, bool allowed, bool daily, ref DateTime day, HashSet<int> taken)
        {
            if (!allowed)
                return One(cmd, new PacketWriter().Byte(0));
            if (daily)
                day = DateTime.UtcNow.Date;
            else
                taken.Add(row.id);
            List<Packet> list = One(cmd, new PacketWriter().Byte(1).Int(row.id));
            list.AddRange(GiveRewards(p, row.reward));
            return list;
        }

        // Message_Login.RcvLoginExtend for the QQ hall: register and daily gifts taken, the grow-up gifts that can be
        // taken now, the ones taken.
        private PacketWriter QQGiftStates(Player p)
        {
            PacketWriter w = new PacketWriter();
            List<int> ready = new List<int>(), taken = new List<int>();
            bool regisTaken = false;
            foreach (Seed.QQRewardSeed row in world.Seed.qqPrivileges)
            {
                if (row.type == QQ_GIFT_REGIS)
                    regisTaken = p.QQGiftTaken.Contains(row.id);
                else if (row.type == QQ_GIFT_GROW && p.QQGiftTaken.Contains(row.id))
                    taken.Add(row.id);
                else if (row.type == QQ_GIFT_GROW && p.Level >= row.level)
                    ready.Add(row.id);
            }
            w.Bool(regisTaken).Bool(p.QQGiftDailyDay == DateTime.UtcNow.Date);
            w.Short(ready.Count);
            foreach (int id in ready) w.Int(id);
            w.Short(taken.Count);
            foreach (int id in taken) w.Int(id);
            return w;
        }
    }
}
