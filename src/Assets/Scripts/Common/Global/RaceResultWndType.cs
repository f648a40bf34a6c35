/// <summary>
/// Result windows numbered from 0; EndLessRaceWin has no matching lose entry.
/// </summary>
public enum RaceResultWndType
{
    RaceWin,
    RaceLose,
    TimeRaceWin,
    TimeRaceLose,
    SpeedRaceWin,
    SpeedRaceLose,
    EndLessRaceWin,
    LadderRaceWin,
    LadderRaceLose,
    PvpRaceWin,
    PvpRaceLose,
    GVG
}
