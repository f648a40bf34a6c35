/// <summary>
/// Holds one player's match stats; MultiplayerUserInfo.SetRecordInfo sets isFinish when it fills
/// them from a record.
/// </summary>
public class MultiplayerScore
{
	public bool isFinish;

	public bool disconnect;

	public int perfect;

	public int combo;

	public int score;
}
