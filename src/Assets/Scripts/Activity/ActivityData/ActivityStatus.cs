/// <summary>
/// Lists four activity states, with None as the default zero value.
/// </summary>
public enum ActivityStatus
{
    None,
    Uncompleted,
    Completed,
    Already,
}
