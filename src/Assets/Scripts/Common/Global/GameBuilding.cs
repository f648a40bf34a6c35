/// <summary>
/// Two building states, Normal being the default zero.
/// </summary>
public enum GameBuildingState
{
    Normal,
    Upgrade
}
