// Sent as comparaType; the classic points ranking is the endless score (RankSystemInfo, PlayerRankInfo read it as such).
public enum RankMode
{
    ClassicPoint,
    Classic = ClassicPoint,
    EndlessScore = ClassicPoint,
    ClassicCombo,
    ClassicPerfact,
    RacePoint,
    RaceComno,
    RacePerfact,
    Count
}
