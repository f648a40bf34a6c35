public enum CoreBuyType
{
    Gold,
    Diamond,
}
