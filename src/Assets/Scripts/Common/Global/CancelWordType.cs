/// <summary>
/// Two cancel-button wordings, Cancel being the default zero.
/// </summary>
public enum CancelWordType
{
   Cancel,
   Ignore
}
