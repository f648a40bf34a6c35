/*
 * Forwards tip text, imgDifference and duration to its FadeTips.
 */
using UnityEngine;

public class UIDynamicMsg_Tips : UGUIBase
{
	public FadeTips _FadeTips;

	public void Init(string str, float imgDifference, float duration)
	{
		_FadeTips.SetImgTips(str, imgDifference, duration);
	}
}
