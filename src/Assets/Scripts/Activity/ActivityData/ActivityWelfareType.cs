public enum ActivityWelfareType
{
    /// <summary>
    /// None is -1 so CheckIn starts at 0 and indexes from zero.
    /// </summary>
    None = -1,

    CheckIn,    // 签到
    DailyQuest,    // 每日任务
    DailyVit,    // 每日体力
    AchievementQuest,    // 成就任务   
    WeekVip,    // 周卡
    MonthVip,    // 月卡
    SuperVip,    // 至尊卡
    Package,    // 礼包

    /// <summary>
    /// Count is 8, the number of members from CheckIn to Package; keep it last.
    /// </summary>
    Count
}
