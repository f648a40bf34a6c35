// What the race UI is showing: the normal buttons or one of the QTE prompts.
public enum RaceUIType
{
    /// <summary>
    /// No QTE prompt; the normal race buttons show.
    /// </summary>
    Default,
    QTE_StartRun,
    QTE_Curve
}
