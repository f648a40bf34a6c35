/// <summary>
/// Why a run was lost, if at all: none, hit points or remaining time.
/// </summary>
public enum LoseType
{
    None,
    Hp,
    RemainTime
}
