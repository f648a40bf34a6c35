/// <summary>
/// Shadow modes: None (0) or Project (1).
/// </summary>
public enum ShadowType
{
    None,
    Project
}
