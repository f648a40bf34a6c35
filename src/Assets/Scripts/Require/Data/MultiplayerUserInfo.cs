/*
 * A player in a multiplayer room or match record, whose team is decided by seat.
 */
using System;

public class MultiplayerUserInfo
{
	public MultiplayerUserInfo()
	{
	}

	public MultiplayerUserInfo(ByteMessage bm)
	{
		this.uid = bm.readString();
		this.name = bm.readString();
		this.avId = bm.readInt();
		this.seat = (int)bm.readByte();
	}

	public MultiplayerTeamType GetTeamType()
	{
		// Seats 3 and below, including 0, are on the blue team; seat 4 and above are on the red
		// team.
		return (this.seat <= 3) ? MultiplayerTeamType.Blue : MultiplayerTeamType.Red;
	}

	public bool IsBlue()
	{
		return this.GetTeamType() == MultiplayerTeamType.Blue;
	}

	public bool IsMe()
	{
		return string.Equals(GameManager._Player.PlayerId, this.uid);
	}

	public void SetRecordInfo(ByteMessage bm)
	{
		// The record layout differs from the constructor: score, combo and perfect come between
		// the avatar and the seat, followed by five flag bytes for mvp, combo, perfect, team mvp
		// and win. The player is then marked finished.
		this.uid = bm.readString();
		this.name = bm.readString();
		this.avId = bm.readInt();
		this.scoreBoard.score = bm.readInt();
		this.scoreBoard.combo = bm.readInt();
		this.scoreBoard.perfect = bm.readInt();
		this.seat = (int)bm.readByte();
		byte value = bm.readByte();
		byte value2 = bm.readByte();
		byte value3 = bm.readByte();
		byte value4 = bm.readByte();
		byte value5 = bm.readByte();
		this.isMvpBest = value.ToBool();
		this.isComboBest = value2.ToBool();
		this.isPerfectBest = value3.ToBool();
		this.isTeamMvp = value4.ToBool();
		this.isWin = value5.ToBool();
		this.scoreBoard.isFinish = true;
	}

	public int seat;

	public string uid;

	public string name;

	public int avId;

	public MultiplayerScore scoreBoard = new MultiplayerScore();

	public MultiplayerUserInfo.State state;

	public bool isMvpBest;

	public bool isTeamMvp;

	public bool isPerfectBest;

	public bool isComboBest;

	public bool isWin;

	public enum State
	{
		running,
		finish,
		disconnect
	}
}
