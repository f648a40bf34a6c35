/*
 * Reads one chest entry from an XML element: an id, a tip string, and one RewardItem for each
 * comma-separated part of chest_ui_item, each parsed by ResourceManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security;
using System;


public class DataChestActive
{
	public int Id;
	public string tip;
	public List<RewardItem> RewardItems = new List<RewardItem>();
	
	public DataChestActive()
    {
		
    }

    public void initWithXml(SecurityElement child)
    {
        // Exceptions are caught and dropped, so a bad row keeps whatever was set before the
        // failure.
        try {
			string rewardStr = child.Attribute("chest_ui_item");

			Id = int.Parse(child.Attribute("chest_active_id"));
			tip = child.Attribute("chest_acive_language");
			string[] rewArr = rewardStr.Split(',');
			for (int i = 0; i < rewArr.Length; i++) {
				RewardItems.Add(ResourceManager.GetRewardFormatItemSimple (rewArr [i]));
			}
		} catch (Exception) {
				
		}



    }
}
