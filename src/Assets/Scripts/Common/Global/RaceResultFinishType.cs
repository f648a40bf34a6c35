// The race's star count.
public enum RaceResultFinishType
{
    Lose = 0,
    Buzzer = 1,
    Good = 2,
    Perfecct = 3
}
