/// <summary>
/// Core purchase options Gold, Diamond and Origin, numbered zero to two.
/// </summary>
public enum CoreBuyType
{
    Gold,
    Diamond,
    Origin,
}
