/// <summary>
/// Base payload for message windows: wndType picks the layout in UITipMsgExcute, and langId names
/// the text to show.
/// </summary>
public abstract class MessageNoteArgBase
{
	public MessageWndType wndType;

	public string langId;

	public MessageNoteArgBase()
	{
	}

	public MessageNoteArgBase(string langId)
	{
		this.langId = langId;
	}
}
