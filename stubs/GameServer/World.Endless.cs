// Stands in for the game's server: the endless run's seed (the start items' prices).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        // Start item id -> [asset code, price] (startItemData's item_price: 1 gold, 2 diamonds).
        public Dictionary<string, List<int>> raceItemPrices { get; set; } = new Dictionary<string, List<int>>();
    }

    public partial class Player
    {
        // The diamonds the endless race's next respawn costs.
        public int EndlessRespawnDiamond;
        // The best endless score of this week (-1: no run yet).
        public long EndlessWeekScore = -1;
        // The best combo and perfects of the endless runs.
        public int EndlessBestCombo, EndlessBestPerfect;
    }
}
