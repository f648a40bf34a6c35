/// <summary>
/// Whose info is shown; Self and Own are both 0, so they compare equal.
/// </summary>
public enum PlayerInfoType
{
    Self = 0,
    Own = Self,
    Friend = 1,
    Stranger = 2,
    Rank = 3
}
