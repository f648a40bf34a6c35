/*
 * Server-error box. It shows the error text and the confirm label, and wires the button to the
 * error's callback plus a hook that closes the box.
 */
using UnityEngine.Events;
using UnityEngine.UI;

public class UIDynamicMsg_server : UGUIBase
{
	public Text text;

	public SingleUIResponse button;

	public Text confirmTxt;

	public void Awake()
	{
		confirmTxt.text = GetLangConstant(LanguageConstantType.btn_confirm);
	}

	public void Implent(MessageServerError errorInfo, UIDynamicMsgExcute excuter)
	{
		// The close hook is combined into the argument's own callback field after the caller's
		// action, so that action runs first and the box hides after it.
		errorInfo.callBack = (UnityAction)System.Delegate.Combine(errorInfo.callBack, (UnityAction)delegate
		{
			excuter.OnServerModuleClose();
		});
		button.ResetEvent(errorInfo.callBack);
		text.text = errorInfo.contentWord;
		// An empty or missing confirmWord falls back to the localized confirm text.
		if (string.IsNullOrEmpty(errorInfo.confirmWord))
		{
			confirmTxt.text = GetLangConstant(LanguageConstantType.btn_confirm);
		}
		else
		{
			confirmTxt.text = errorInfo.confirmWord;
		}
	}
}
