/// <summary>
/// Notice is 0; inserting a member shifts every later member's value.
/// </summary>
public enum ActivityNoticeType
{
    //通知
    Notice,
    //活动
    Activity,
    //礼包
    Package,
    //周卡
    WeekVip,
    //月卡
    MonthVip,
    //至尊卡
    SuperVip,
}
