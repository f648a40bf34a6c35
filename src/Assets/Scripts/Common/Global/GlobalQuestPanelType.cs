/// <summary>
/// Three quest panel contexts, Normal being the default zero.
/// </summary>
public enum GlobalQuestPanelType
{
    Normal,
    Pause,
    Race,
}
