/*
 * Holds one item row from an XML config element and exposes its origin list as parsed objects.
 * initWithXml stores itemFrom as raw text; OriginInfo splits it into ItemOriginArgInfo entries on
 * first access and caches the array. DeepClone copies the plain properties but not that cache, so
 * a clone rebuilds its own origin array from itemFrom when it is first read.
 */
using System.Security;
using System;

public class DataItem
{
	public int itemId { get; set; }
	public string itemName { get; set; }
	public int itemType { get; set; }
	public string itemIcon { get; set; }
	public string itemDes { get; set; }
	public string itemFromDes { get; set; }
	public string itemFrom { get; set; }
	public int itemGoldPrice { get; set; }
	public int itemDiamondPrice { get; set; }
	public int itemEffectId { get; set; }
	public int itemAddNum { get; set; }


    /// <summary>
    /// Null until OriginInfo is first read and reused after that, so changing itemFrom later does
    /// not refresh it.
    /// </summary>
    private ItemOriginArgInfo[] originInfo;


    public ItemOriginArgInfo[] OriginInfo
    {
        get
        {
            if (originInfo == null)
            {
                // An empty or null itemFrom caches a zero-length array, so callers can loop
                // without a null check and the text is not split again.
                if (string.IsNullOrEmpty(this.itemFrom))
                {
                    originInfo = new ItemOriginArgInfo[0];
                }
                else
                {
                    // One entry per comma piece, so "3,7" gives two origins in that order.
                    string[] oris = itemFrom.Split(',');
                    originInfo = new ItemOriginArgInfo[oris.Length];
                    for(int i = 0; i < oris.Length; ++i)
                    {
                        originInfo[i] = new ItemOriginArgInfo(oris[i]);
                    }
                }
            }
            return this.originInfo;
        }
    }

    public void initWithXml(SecurityElement child) 
    {
		itemId = int.Parse(child.Attribute("item_id"));
		itemName = child.Attribute("item_name");
		itemType = int.Parse(child.Attribute("item_type"));
		itemIcon = child.Attribute("item_icon");
		itemDes = child.Attribute("item_des");
		itemFromDes = child.Attribute("item_from_des");
		itemFrom = child.Attribute("item_from");
		itemGoldPrice = int.Parse(child.Attribute("item_gold_price"));
		itemDiamondPrice = int.Parse(child.Attribute("item_diamond_price"));
		itemEffectId = int.Parse(child.Attribute("item_effect_id"));
		itemAddNum = int.Parse(child.Attribute("item_add_num"));
    }
    



    /// <summary>
    /// 深度克隆
    /// </summary>
    /// <param name="srcData">需要克隆的数据</param>
    public static DataItem DeepClone(DataItem srcData)
    {
        DataItem copyedData = new DataItem()
        {
        	itemId = srcData.itemId,
			itemName = srcData.itemName,
			itemType = srcData.itemType,
			itemIcon = srcData.itemIcon,
			itemDes = srcData.itemDes,
			itemFromDes = srcData.itemFromDes,
			itemFrom = srcData.itemFrom,
			itemGoldPrice = srcData.itemGoldPrice,
			itemDiamondPrice = srcData.itemDiamondPrice,
			itemEffectId = srcData.itemEffectId,
			itemAddNum = srcData.itemAddNum,
        };
        
        return copyedData;
    }
}
