// The store's storeType; GameHomeland.OnStoreEnter is called with these numbers.
public enum StorePageType
{
    Stamina = 1,
    Gold = 2,
    Diamond = 3,
    Energy = 4,
    Badge = 5
}
