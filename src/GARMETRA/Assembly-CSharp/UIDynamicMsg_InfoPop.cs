/*
 * Holds the info popup windows by slot and sends each kind of argument to a fixed slot: core
 * details to slot 3, reward details and text previews to slot 1, and item previews to slot 0.
 */
using UnityEngine;

public class UIDynamicMsg_InfoPop : UGUIBase
{
	public UInfoPopDetail[] popWnds = new UInfoPopDetail[10];

	/// <summary>
	/// Pop types other than CoreDetail and RewardDetail are ignored.
	/// </summary>
	public void Implent(MessageInfoArgBase popArgs)
	{
		if (popArgs.popType == InfoPopType.CoreDetail)
		{
			popWnds[3].ShowContent(popArgs);
		}
		else if (popArgs.popType == InfoPopType.RewardDetail)
		{
			popWnds[1].ShowContent(popArgs);
		}
	}

	public void Implent(MessageInfoPreviewModule Args)
	{
		popWnds[0].ShowContent(Args);
	}

	public void TextShow(MessageInfoPreviewModule Args)
	{
		popWnds[1].ShowContent(Args);
	}

	public void Close()
	{
		uGUIPlayTool.ToggleUnityComponent(popWnds, -1);
	}
}
