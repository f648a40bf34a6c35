// What the player's vip ship grants; all zero without a ship.
public class DataVip
{
    public int ShipId;
    public int LevelRestNumMax;
    // percent off the race items
    public int RaceItemSale;
    public int EndlessRecoverNumAdd;
    public int CoreEnergyAdd;
    public int CoreDurableAdd;

    // price factor of the race items
    public float RaceItemSaleFloat
    {
        get { return (100 - RaceItemSale) / 100f; }
    }
}
