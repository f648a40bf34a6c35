// CakeView shows tab (value - 1): League first, Friend second.
public enum RaceMatchType
{
    None = 0,
    League = 1,
    Friend = 2,
    Facebook = 3
}
