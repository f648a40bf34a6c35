/*
 * Payload for the server-error box that UIDynamicMsg_server shows. It holds the message text, an
 * optional label for the confirm button and the callback that the button runs.
 */
using UnityEngine;
using UnityEngine.Events;

public class MessageServerError : MessageNoteArgBase
{
	public UnityAction callBack;
	public string confirmWord;
	public string contentWord;

	public MessageServerError(UnityAction callback, string langId, params object[] args)
	{
		callBack = callback;
		// The localized template for langId is formatted with args, so a template "{0} failed"
		// with args ("Login") gives "Login failed". This overload does not store langId in the
		// base field; only the four-argument overload keeps it.
		contentWord = string.Format(SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(langId), args);
	}

	/// <summary>
	/// The given text is used as-is, with no lookup and no callback, and the box falls back to the
	/// default confirm label.
	/// </summary>
	public MessageServerError(string langWord)
	{
		contentWord = langWord;
	}

	public MessageServerError(UnityAction callback, string langId, string confirmWord, params object[] args) : base(langId)
	{
		callBack = callback;
		contentWord = string.Format(SingletonBase<ConfigDataModel>.getInstance().GetBpWordById(langId), args);
		this.confirmWord = confirmWord;
	}
}
