// Stands in for the game's server: the store area's seed (the store, the real-money price list, the mall, the packages)
// and how a purchase spends and grants.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Seed
    {
        // A store entry (storeData.xml): price and goods as [asset code, amount].
        public class StoreSeed
        {
            public int id { get; set; }
            public List<int> price { get; set; } = new List<int>();
            public List<int> goods { get; set; } = new List<int>();
        }

        // A real-money entry of the diamond and badge pages (DataRMBStore); never paid here.
        public class RmbSeed
        {
            public int id { get; set; }
            public int diamonds { get; set; }
            public int diamondsFree { get; set; }
            public int badges { get; set; }
            public int badgesFree { get; set; }
            public float rmb { get; set; }
            public string code { get; set; }
            public string name { get; set; }
            public string icon { get; set; }
            public int package { get; set; }
        }

        // A good of the mall (shopData.xml): its tab (MallGoodType), price [asset code, amount] and goods
        // [BpRewardType, id, amount]; a discount (0 = none) for some days, a daily limit (0 = none), a hot mark.
        public class MallSeed
        {
            public int id { get; set; }
            public int tab { get; set; }
            public List<int> price { get; set; } = new List<int>();
            public List<int> goods { get; set; } = new List<int>();
            public float discount { get; set; }
            public int discountDays { get; set; }
            public int dailyLimit { get; set; }
            public bool hot { get; set; }
        }

        // The first recharge package (packageAndroidData.xml) the login offers, and the package recommended on the
        // way into the homeland by login id (the recommend pop-ups are on for those players).
        public int firstRechargePackage { get; set; }
        public Dictionary<string, int> loginPackages { get; set; } = new Dictionary<string, int>();
        public List<StoreSeed> store { get; set; } = new List<StoreSeed>();
        public List<MallSeed> mall { get; set; } = new List<MallSeed>();
        public List<RmbSeed> rmbStore { get; set; } = new List<RmbSeed>();
    }

    public partial class Player
    {
        // Mall goods bought today (shop id -> count) and the day they count for.
        public Dictionary<int, int> MallBoughtToday = new Dictionary<int, int>();
        public System.DateTime MallDay;
        // Start items (startItemData.xml id -> count) for the race's prepare list.
        public Dictionary<int, int> StartItems = new Dictionary<int, int>();
    }

    public partial class World
    {
        // Asset codes that are not kept in Player.Assets: stamina and core energy.
        public const int STAMINA = 1003, CORE_ENERGY = 1013;

        public int LoginPackage(Player p)
        {
            int id;
            return Seed.loginPackages.TryGetValue(p.LoginId, out id) ? id : 0;
        }

        public int MallBought(Player p, int shopId)
        {
            if (p.MallDay != System.DateTime.UtcNow.Date)
            {
                p.MallDay = System.DateTime.UtcNow.Date;
                p.MallBoughtToday.Clear();
            }
            int n;
            p.MallBoughtToday.TryGetValue(shopId, out n);
            return n;
        }

        // A mall good's price now: the discounted price while its discount runs.
        public static int MallPrice(Seed.MallSeed m)
        {
            return m.discount > 0 ? (int)System.Math.Ceiling(m.discount * m.price[1]) : m.price[1];
        }

        public bool CanPay(Player p, int code, int amount)
        {
            return Asset(p, code) >= amount;
        }

        public void Pay(Player p, int code, int amount)
        {
            p.Assets[code] = Asset(p, code) - amount;
        }

        // Adds goods; stamina first catches up with the time that passed.
        public void Grant(Player p, int code, int amount)
        {
            if (code == STAMINA)
            {
                long now = NowMs(), remain;
                p.StaminaAt = Stamina(p, now, out remain) + amount;
                p.StaminaStampMs = now;
            }
            else if (code == CORE_ENERGY)
                p.Energy += amount;
            else
                p.Assets[code] = Asset(p, code) + amount;
        }
    }
}
