// ui_type of the package table: how the package screen dresses the rabbit.
public enum PackageUIType
{
    Normal = 0,
    FirstPay = 1,
    Reborn = 2,
    RewardAndAv = 3,
    WeekVip = 4,
    MonthVip = 5,
    SuperVip = 6,
    Small = 7
}
