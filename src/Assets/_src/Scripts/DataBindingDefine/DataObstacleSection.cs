/*
 * Holds one placement row from an XML element: a section id kept as text, a position index, a y
 * position read as a double, and the obstacle type and id to place; DeepClone copies all five
 * values.
 */
using System.Security;
using System;

public class DataObstacleSection
{
	public string sectionId { get; set; }
	public int xzPosIndex { get; set; }
	public double yPos { get; set; }
	public int obstacleType { get; set; }
	public int obstacleId { get; set; }




    public void initWithXml(SecurityElement child) 
    {
		sectionId = child.Attribute("section_id");
		xzPosIndex = int.Parse(child.Attribute("xz_pos_index"));
		// Parsed with InvariantCulture, so the decimal point does not depend on device locale.
		yPos = double.Parse(child.Attribute("y_pos"), System.Globalization.CultureInfo.InvariantCulture);
		obstacleType = int.Parse(child.Attribute("obstacle_type"));
		obstacleId = int.Parse(child.Attribute("obstacle_id"));
    }
    



    /// <summary>
    /// 深度克隆
    /// </summary>
    /// <param name="srcData">需要克隆的数据</param>
    public static DataObstacleSection DeepClone(DataObstacleSection srcData)
    {
        DataObstacleSection copyedData = new DataObstacleSection()
        {
        	sectionId = srcData.sectionId,
			xzPosIndex = srcData.xzPosIndex,
			yPos = srcData.yPos,
			obstacleType = srcData.obstacleType,
			obstacleId = srcData.obstacleId,
        };
        
        return copyedData;
    }
}
