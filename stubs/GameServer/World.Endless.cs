// Stands in for the game's server: the endless run's seed (the start items' prices) and the cake event's state.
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
        // Endless runs entered (each is one cake of the cake event).
        public int EndlessRuns;
    }
}
