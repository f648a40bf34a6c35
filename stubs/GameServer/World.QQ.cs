// Stands in for the game's server: the QQ hall's part of a player (Blue VIP check-in, privilege gifts, play time) and
// its seed (the hall's Blue VIP status of the signed-in account, the reward rows of vipTencentRewardData and
// tencentPrivilegeData, the anti-addiction alert times).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        public class QQBlueVipSeed
        {
            public int level { get; set; }      // 0: not a Blue VIP
            public bool year { get; set; }
            public bool luxe { get; set; }
        }

        public class QQRewardSeed
        {
            public int id { get; set; }
            public int type { get; set; }
            public int level { get; set; }      // vip level of a daily row; level asked by a grow-up gift
            public string reward { get; set; }
        }

        public QQBlueVipSeed qqBlueVip { get; set; } = new QQBlueVipSeed();
        public List<QQRewardSeed> qqVipRewards { get; set; } = new List<QQRewardSeed>();
        public List<QQRewardSeed> qqPrivileges { get; set; } = new List<QQRewardSeed>();
        public List<int> qqAlertMinutes { get; set; } = new List<int>();
    }

    public partial class Player
    {
        public HashSet<int> QQVipTaken = new HashSet<int>();         // once-only check-in rows
        public DateTime QQVipDailyDay = DateTime.MinValue;
        public HashSet<int> QQGiftTaken = new HashSet<int>();        // register and grow-up gifts
        public DateTime QQGiftDailyDay = DateTime.MinValue;
        public long QQOnlineSinceMs;
        public int QQAlertsSent;
    }
}
