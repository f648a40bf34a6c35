/*
 * Holds one nitro stage row from an XML element and turns its underscore-joined buff id text into
 * an integer list at load time; DeepClone gives the copy its own buff list.
 */
using System.Collections.Generic;
using System.Security;
using System;
using System.Globalization;

public class DataNitro
{
    public List<int> buffList = new List<int>();

	public int nitroStage { get; set; }
	public string nitroName { get; set; }
	public string effectBuffIds { get; set; }
	public float actionDuration { get; set; }
	public string effectActionPrefab { get; set; }




    public void initWithXml(SecurityElement child) 
    {
		nitroStage = int.Parse(child.Attribute("nitro_stage"));
		nitroName = child.Attribute("nitro_name");
		effectBuffIds = child.Attribute("effect_buff_ids");
		// InvariantCulture keeps the decimal point fixed regardless of device locale.
		actionDuration = float.Parse(child.Attribute("action_duration"), CultureInfo.InvariantCulture);
		effectActionPrefab = child.Attribute("effect_action_prefab");

        // A null or empty effect_buff_ids leaves buffList empty; otherwise "101_205" adds 101 and
        // then 205, and any non-numeric piece makes int.Parse throw.
        if (effectBuffIds != null && effectBuffIds.Length > 0)
        {
            string[] _ids = effectBuffIds.Split('_');
            foreach (var _id in _ids)
            {
                buffList.Add(int.Parse(_id));
            }
        }
    }
    



    /// <summary>
    /// 深度克隆
    /// </summary>
    /// <param name="srcData">需要克隆的数据</param>
    public static DataNitro DeepClone(DataNitro srcData)
    {
        DataNitro copyedData = new DataNitro()
        {
        	nitroStage = srcData.nitroStage,
			nitroName = srcData.nitroName,
			effectBuffIds = srcData.effectBuffIds,
			actionDuration = srcData.actionDuration,
			effectActionPrefab = srcData.effectActionPrefab,
			buffList = new List<int>(srcData.buffList),
        };
        
        return copyedData;
    }
}
