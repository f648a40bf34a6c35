/*
 * Holds one track row from an XML config element: the two ids are parsed as integers, the name and
 * UI icon stay strings, and DeepClone copies all four properties.
 */
using System.Security;
using System;

public class DataGvgTrack
{
	public int trackId { get; set; }
	public string trackName { get; set; }
	public int trackLevelId { get; set; }
	public string raceUiIco { get; set; }




    public void initWithXml(SecurityElement child) 
    {
		trackId = int.Parse(child.Attribute("track_id"));
		trackName = child.Attribute("track_name");
		// The level id attribute is read into a local and then parsed; a missing or non-numeric
		// value throws here.
		string str = child.Attribute("track_level_id");
		trackLevelId = int.Parse(str);
		raceUiIco = child.Attribute("race_ui_ico");
    }
    



    /// <summary>
    /// 深度克隆
    /// </summary>
    /// <param name="srcData">需要克隆的数据</param>
    public static DataGvgTrack DeepClone(DataGvgTrack srcData)
    {
        DataGvgTrack copyedData = new DataGvgTrack()
        {
        	trackId = srcData.trackId,
			trackName = srcData.trackName,
			trackLevelId = srcData.trackLevelId,
			raceUiIco = srcData.raceUiIco,
        };
        
        return copyedData;
    }
}
