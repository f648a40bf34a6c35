/*
 * Text popup that shows only for the QQClient publisher; for any other publisher, ShowContent does
 * nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIDynamicText : UInfoPopDetail
{
	public override void ShowContent(MessageInfoPreviewModule args)
	{
		if (GameManager.publisher == Publisher.QQClient)
		{
			base.ShowContent(args);
			AdaptionUI();
			ExtensionFunction.Visible(this, true);
		}
	}
}
