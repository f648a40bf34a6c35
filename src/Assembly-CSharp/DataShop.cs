/*
 * Holds one shop entry read from an XML element: initWithXml copies each attribute into a
 * property, converting the numeric ones, and then builds three helper objects from the item and
 * price strings. DeepClone makes a new instance by copying every property and the three helper
 * members from an existing one. Most values, including every time and limit, stay as the raw
 * attribute text; only the id, sale, weight and special flag are parsed to numbers. Because the
 * helper objects come from shopItem and shopItemPrice, those two must be set before they are
 * built.
 */
using System.Security;
using System.Globalization;

public class DataShop
{
  /// <summary>
  /// Each property below reads and writes one of these fields directly, with no checks, so
  /// assigning a property does not rebuild rewardItem, itemBase or priceItem.
  /// </summary>
  private int _ShopId;
  private string _ShopItem;
  private string _ShopItemPrice;
  private float _ShopItemSale;
  /// <summary>
  /// The four time strings are stored as given; nothing in this class parses or compares them.
  /// </summary>
  private string _ShopSaleStartTime;
  private string _ShopSaleEndTime;
  private string _ShopItemStartTime;
  private string _ShopItemEndTime;
  private string _ShopItemLimit;
  private string _ShopItemShipLimit;
  private string _ShopItemTag;
  private string _ShopTab;
  private int _ShopWeight;
  private int _ShopItemIsSpecial;
  private string _ShopName;
  /// <summary>
  /// These three are set only by initWithXml or DeepClone and are not refreshed if shopItem or
  /// shopItemPrice change later.
  /// </summary>
  public RewardLocalBase itemBase;
  public RewardItem rewardItem;
  public SpawnBase priceItem;
  public int shopId
  {
    get
    {
      return this._ShopId;
    }
    set
    {
      this._ShopId = value;
    }
  }
  public string shopItem
  {
    get
    {
      return this._ShopItem;
    }
    set
    {
      this._ShopItem = value;
    }
  }
  public string shopItemPrice
  {
    get
    {
      return this._ShopItemPrice;
    }
    set
    {
      this._ShopItemPrice = value;
    }
  }
  public float shopItemSale
  {
    get
    {
      return this._ShopItemSale;
    }
    set
    {
      this._ShopItemSale = value;
    }
  }
  public string shopSaleStartTime
  {
    get
    {
      return this._ShopSaleStartTime;
    }
    set
    {
      this._ShopSaleStartTime = value;
    }
  }
  public string shopSaleEndTime
  {
    get
    {
      return this._ShopSaleEndTime;
    }
    set
    {
      this._ShopSaleEndTime = value;
    }
  }
  public string shopItemStartTime
  {
    get
    {
      return this._ShopItemStartTime;
    }
    set
    {
      this._ShopItemStartTime = value;
    }
  }
  public string shopItemEndTime
  {
    get
    {
      return this._ShopItemEndTime;
    }
    set
    {
      this._ShopItemEndTime = value;
    }
  }
  public string shopItemLimit
  {
    get
    {
      return this._ShopItemLimit;
    }
    set
    {
      this._ShopItemLimit = value;
    }
  }
  public string shopItemShipLimit
  {
    get
    {
      return this._ShopItemShipLimit;
    }
    set
    {
      this._ShopItemShipLimit = value;
    }
  }
  public string shopItemTag
  {
    get
    {
      return this._ShopItemTag;
    }
    set
    {
      this._ShopItemTag = value;
    }
  }
  public string shopTab
  {
    get
    {
      return this._ShopTab;
    }
    set
    {
      this._ShopTab = value;
    }
  }
  public int shopWeight
  {
    get
    {
      return this._ShopWeight;
    }
    set
    {
      this._ShopWeight = value;
    }
  }
  public int shopItemIsSpecial
  {
    get
    {
      return this._ShopItemIsSpecial;
    }
    set
    {
      this._ShopItemIsSpecial = value;
    }
  }
  public string shopName
  {
    get
    {
      return this._ShopName;
    }
    set
    {
      this._ShopName = value;
    }
  }
  /// <summary>
  /// Fills every member from one element's attributes, then derives the reward and price objects
  /// from the stored strings.
  /// </summary>
  public void initWithXml(SecurityElement child)
  {
    // Attribute returns null for an absent attribute, so int.Parse throws here if shop_id is
    // missing or not a whole number; the same holds for shop_weight and shop_item_is_special.
    this.shopId = int.Parse(child.Attribute("shop_id"));
    this.shopItem = child.Attribute("shop_item");
    this.shopItemPrice = child.Attribute("shop_item_price");
    // The invariant culture makes "0.5" read as 0.5 on any machine, even where the local decimal
    // separator is a comma.
    this.shopItemSale = float.Parse(child.Attribute("shop_item_sale"), CultureInfo.InvariantCulture);
    this.shopSaleStartTime = child.Attribute("shop_sale_start_time");
    this.shopSaleEndTime = child.Attribute("shop_sale_end_time");
    this.shopItemStartTime = child.Attribute("shop_item_start_time");
    this.shopItemEndTime = child.Attribute("shop_item_end_time");
    this.shopItemLimit = child.Attribute("shop_item_limit");
    this.shopItemShipLimit = child.Attribute("shop_item_ship_limit");
    this.shopItemTag = child.Attribute("shop_item_tag");
    this.shopTab = child.Attribute("shop_tab");
    this.shopWeight = int.Parse(child.Attribute("shop_weight"));
    this.shopItemIsSpecial = int.Parse(child.Attribute("shop_item_is_special"));
    this.shopName = child.Attribute("shop_name");
    // The order matters: rewardItem is built from shopItem, and itemBase is built from rewardItem,
    // so moving these lines above shopItem's assignment or swapping them would build from unset
    // values.
    this.rewardItem = ResourceManager.GetRewardFormatItemSimple(this.shopItem);
    this.itemBase = ResourceManager.PackRewardBasePara(this.rewardItem);
    this.priceItem = new SpawnBase(this.shopItemPrice);
  }
  /// <summary>
  /// Copies every property and the three derived members from srcData without calling initWithXml,
  /// so nothing is re-parsed or rebuilt from the strings.
  /// </summary>
  public static DataShop DeepClone(DataShop srcData)
  {
    return new DataShop
    {
      shopId = srcData.shopId,
      shopItem = srcData.shopItem,
      shopItemPrice = srcData.shopItemPrice,
      shopItemSale = srcData.shopItemSale,
      shopSaleStartTime = srcData.shopSaleStartTime,
      shopSaleEndTime = srcData.shopSaleEndTime,
      shopItemStartTime = srcData.shopItemStartTime,
      shopItemEndTime = srcData.shopItemEndTime,
      shopItemLimit = srcData.shopItemLimit,
      shopItemShipLimit = srcData.shopItemShipLimit,
      shopItemTag = srcData.shopItemTag,
      shopTab = srcData.shopTab,
      shopWeight = srcData.shopWeight,
      shopItemIsSpecial = srcData.shopItemIsSpecial,
      shopName = srcData.shopName,
      rewardItem = srcData.rewardItem,
      itemBase = srcData.itemBase,
      priceItem = srcData.priceItem
    };
  }
}
