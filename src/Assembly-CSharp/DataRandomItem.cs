/*
 * Reads one item that a random box can yield and expands its underscore-separated buff list into
 * buffIdList. DeepClone gives the copy its own list.
 */
using System;
using System.Collections.Generic;
using System.Security;

public class DataRandomItem
{
	public Int32			boxId { get; set; }
	public Int32			itemId { get; set; }
	public String			name { get; set; }
	public String			icon { get; set; }
	public String			itemDesc { get; set; }
	public Int32			itemProbability { get; set; }
	public String			itemBuff { get; set; }

	public List<Int32>		buffIdList = new List<Int32>();

	public void initWithXml( SecurityElement child )
	{
		boxId = Int32.Parse(child.Attribute("box_id"));
		itemId = Int32.Parse(child.Attribute("item_id"));
		name = child.Attribute("name");
		icon = child.Attribute("icon");
		itemDesc = child.Attribute("item_desc");
		itemProbability = Int32.Parse(child.Attribute("item_probability"));
		itemBuff = child.Attribute("item_buff");

		// item_buff must be present and hold only integers: "3_7" adds 3 and 7, while an empty
		// value yields one empty part and Int32.Parse throws.
		var buffIdStrList = itemBuff.Split( new char[]{ '_' } );
		for (Int32 i = 0, iMax = buffIdStrList.Length; i < iMax; ++i)
		{
			// Appends, so a second initWithXml on the same object keeps the earlier ids.
			buffIdList.Add(Int32.Parse(buffIdStrList[i]));
		}
	}

	public static DataRandomItem DeepClone( DataRandomItem srcData )
	{
		DataRandomItem ri = new DataRandomItem {
			boxId = srcData.boxId,
			itemId = srcData.itemId,
			name = srcData.name,
			icon = srcData.icon,
			itemDesc = srcData.itemDesc,
			itemProbability	= srcData.itemProbability,
			itemBuff	= srcData.itemBuff,
			buffIdList	= new List<Int32>(srcData.buffIdList),
		};
		return ri;
	}
}
