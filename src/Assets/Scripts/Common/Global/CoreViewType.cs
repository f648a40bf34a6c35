/// <summary>
/// Two core view modes, OnUpgrade being zero and OnUpstar one.
/// </summary>
public enum CoreViewType
{
    OnUpgrade,
    OnUpstar
}
