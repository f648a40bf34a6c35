// A level's race targets (targetData.xml target_id). The id is also the number the race posts as
// CmdConstant.RACE_TARGET_PREFIX + id when the value behind the target changes (RaceTargetManager listens on it).
public enum RaceTargetType
{
    Time = 1,
    DurationNitro = 2,
    CountCurveStops = 3,
    CountSlides = 4,
    Score = 5,
    Rank = 6,
    MaxCombo = 7,
    CountPerfectStops = 8,
    CountPowerPerfectStops = 9,
    Hp = 10,
    Splice = 11,
    CountJumpShoes = 17,
    SuperMario = 18,
    MaxSpeed = 19,
    FireCircle = 20,
    RemainTime = 21
}
