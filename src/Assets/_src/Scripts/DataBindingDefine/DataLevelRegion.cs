/*
 * Holds one region row from an XML config element: a position, the first level id, two star
 * counts, a description and the next region id. initWithXml parses them all, and DeepClone copies
 * them field by field.
 */
using System.Security;
using System;

public class DataLevelRegion
{


    /// <summary>
    /// A public field rather than a property; its initial 0 is overwritten by initWithXml, which
    /// requires region_next to be present and numeric.
    /// </summary>
    public int regionNext = 0;
    public int regionId { get; set; }
    public int regionX { get; set; }
    public int regionY { get; set; }
    public int regionLevelIdStart { get; set; }
    public int regionFriendStar { get; set; }
    public int regionLevelStar { get; set; }
    public string regionDesc { get; set; }




    public void initWithXml(SecurityElement child) 
    {
		regionId = int.Parse(child.Attribute("region_id"));
		// The attribute names use an uppercase X and Y, and the lookup has to match that case.
		regionX = int.Parse(child.Attribute("region_X"));
		regionY = int.Parse(child.Attribute("region_Y"));
		regionLevelIdStart = int.Parse(child.Attribute("region_level_id_start"));
		regionFriendStar = int.Parse(child.Attribute("region_friend_star"));
		regionLevelStar = int.Parse(child.Attribute("region_level_star"));
		regionDesc = child.Attribute("region_desc");
	    regionNext = int.Parse(child.Attribute("region_next"));
    }
    



    /// <summary>
    /// 深度克隆
    /// </summary>
    /// <param name="srcData">需要克隆的数据</param>
    public static DataLevelRegion DeepClone(DataLevelRegion srcData)
    {
        DataLevelRegion copyedData = new DataLevelRegion()
        {
        	regionId = srcData.regionId,
			regionX = srcData.regionX,
			regionY = srcData.regionY,
			regionLevelIdStart = srcData.regionLevelIdStart,
			regionFriendStar = srcData.regionFriendStar,
			regionLevelStar = srcData.regionLevelStar,
			regionDesc = srcData.regionDesc,
			regionNext =srcData.regionNext,
        };
        
        return copyedData;
    }
}
