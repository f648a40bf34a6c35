/*
 * Holds one store row: initWithXml reads the ids and icon, and turns the price and good_info
 * strings into SpawnBase pairs.
 */
using System.Security;

public class DataStore
{
    // resource type and amount paid
    public SpawnBase price;
    // item id and amount bought
    public SpawnBase goodInfo;

    public int storeId { get; set; }

    // StorePageType
    public int storeType { get; set; }

    public string storeUiIcon { get; set; }

    public void initWithXml(SecurityElement child)
    {
        // int.Parse throws when store_id or store_type is absent or not a number.
        storeId = int.Parse(child.Attribute("store_id"));
        storeType = int.Parse(child.Attribute("store_type"));
        price = new SpawnBase(child.Attribute("price"));
        goodInfo = new SpawnBase(child.Attribute("good_info"));
        storeUiIcon = child.Attribute("store_ui_icon");
    }
}
