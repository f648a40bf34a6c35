/*
 * One row of the sweep result: a title followed by one icon per reward in the collection, with the
 * icons shown according to the reward count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPoSweep_Item : UIScriptItem
{
	public Text tittle;
	public uGUICommonIcon[] rewardIcons;

	/// <summary>
	/// Sets the content.
	/// </summary>
    public void SetContent(RewardLocalCollection collection, string str)
    {
	    tittle.text = str;

        List<RewardLocalBase> rwds = collection.GetRwdList();
        // `rewardIcons` must have at least as many slots as the collection has rewards.
        uGUIPlayTool.ToggleUnityComponent(rewardIcons, 0, rwds.Count);
        for (int i = 0; i < rwds.Count; i++)
        {
            RewardLocalBase rwd = rwds[i];
            rewardIcons[i].ShowIcon(rwd);
        }
    }
}
