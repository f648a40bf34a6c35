/*
 * Short text popup for material, check-in and race item descriptions. For those types it shows the
 * description; any other pop type hides it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIInfoShortDetail : UInfoPopDetail
{
	public Text text;

	public override void ShowContent(MessageInfoArgBase args)
	{
		bool flag = false;
		if (args.popType == InfoPopType.MatDesc || args.popType == InfoPopType.CheckIn || args.popType == InfoPopType.RaceItemDesc)
		{
			flag = true;
			base.ShowContent(args);
			text.text = args.GetDesc();
		}
		uGUIPlayTool.ToggleVisible(base.gameObject, flag);
	}
}
