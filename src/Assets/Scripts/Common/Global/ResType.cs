// Numbers of ResourceManager.GetResTypeId/GetResCode (item 1001 is 1, 1002 is 2, ...).
public enum ResType
{
    Gold = 1,
    /// <summary>
    /// Coin is another name for Gold, so both equal 1.
    /// </summary>
    Coin = Gold,
    Diamond = 2,
    /// <summary>
    /// Diamon is another name for Diamond, so both equal 2.
    /// </summary>
    Diamon = Diamond,
    Stamina = 3,
    Carrot = 4,
    CoreEnergy = 5,
    EquipStone = 6,
    ExchangeTicket = 7,
    RMB = 8,
    EndlessKey = 9,
    DalsarexBadge = 10
}
