/*
 * A sync stores a server time together with the local realtime clock, and each query adds the real
 * time passed since then. GetEndTime and GetTimeLeft turn remaining milliseconds into a date and
 * back.
 */
using System;
using UnityEngine;

namespace NitroGameEngine.Util.Timer
{
    /// <summary>
    /// 服务器时间（GameManager._Timer）
    /// 时间都是1970年起的毫秒数，同步后按本地走过的时间推算当前服务器时间
    /// </summary>
    public class GameTimer
    {
        private bool isSynced = false;
        private long syncServerTime;        //同步时的服务器时间
        private float syncRealtime;         //同步时的本地时间（秒）

        /// <summary>
        /// 校对服务器时间
        /// </summary>
        public void SyncServerLongTime(long serverTime)
        {
            syncServerTime = serverTime;
            // Local seconds at the sync; later times are measured from here.
            syncRealtime = Time.realtimeSinceStartup;
            isSynced = true;
        }

        /// <summary>
        /// 当前服务器时间，未同步前用本机时间
        /// </summary>
        public long GetCurrTimeBaseOnServer()
        {
            if (!isSynced)
            {
                return BpUtil.CurrentTimeMilli();
            }
            // Synced at 1,000,000 ms with realtime 10 s, a call at 12.5 s gives 1,002,500.
            // realtimeSinceStartup ignores Time.timeScale.
            return syncServerTime + (long)((Time.realtimeSinceStartup - syncRealtime) * 1000f);
        }

        /// <summary>
        /// 剩余毫秒数 => 结束时间
        /// </summary>
        public DateTime GetEndTime(long timeLeft)
        {
            // timeLeft is added in milliseconds before the conversion.
            return (GetCurrTimeBaseOnServer() + timeLeft).ToDateTime();
        }

        /// <summary>
        /// 距结束时间还剩多久，已过期为负
        /// </summary>
        public TimeSpan GetTimeLeft(DateTime endTime)
        {
            return endTime - GetCurrTimeBaseOnServer().ToDateTime();
        }

        /// <summary>
        /// 服务器时间 => 年月日
        /// </summary>
        public string GetServerDataToStr_Year(long serverTime)
        {
            return serverTime.ToDateTime().ToString("yyyy-MM-dd");
        }

        public string GetNowLongDateTime()
        {
            return GetServerDataToStr_Year(GetCurrTimeBaseOnServer());
        }
    }
}
