/// <summary>
/// Confirm-button wordings, Confirm being the default zero.
/// </summary>
public enum ConfirmWordType
{
    Confirm,
    Origin,
    Fix
}
