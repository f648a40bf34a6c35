/*
 * One multiplayer match in the player's history. The constructor reads the match summary from a
 * message, and UnpackPlayerInfo then reads the per-player rows, sums team scores and orders the
 * players by seat.
 */
using System;
using System.Collections.Generic;

public class MultiplayerRecordInfo
{
	public MultiplayerRecordInfo(ByteMessage bm)
	{
		// The fields must be read in exactly this order to stay aligned with the message.
		this.logId = bm.readString();
		this.score = bm.readInt();
		this.scoreBoard.combo = bm.readInt();
		this.scoreBoard.perfect = bm.readInt();
		this.integral = bm.readInt();
		this.isWin = bm.readBool();
		this.mvpSum = bm.readInt();
		this.comboSum = bm.readInt();
		this.perfectSum = bm.readInt();
		this.hasReward = bm.readBool();
	}

	public string GetIntegral()
	{
		// Zero and positive values get a plus sign: 12 gives "+12", 0 gives "+0", and -5 gives
		// "-5".
		return (this.integral < 0) ? this.integral.ToString() : ("+" + this.integral);
	}

	public bool isMvpBest()
	{
		return this.mvpSum > 0;
	}

	public bool isComboBest()
	{
		return this.comboSum > 0;
	}

	public bool isPerfectBest()
	{
		return this.perfectSum > 0;
	}

	public MultiplayerUserInfo GetMyInfo()
	{
		// Skips null slots and returns null when the local player is not among the participants.
		for (int i = 0; i < this.userInfos.Length; i++)
		{
			if (this.userInfos[i] != null && string.Equals(this.userInfos[i].uid, GameManager._Player.PlayerId))
			{
				return this.userInfos[i];
			}
		}
		return null;
	}

	public void UnpackPlayerInfo(ByteMessage bm)
	{
		// The totals are reset so that repeated calls do not add up; players in seats up to 3
		// count toward blue, and all others toward red.
		this.blueTotalScore = 0;
		this.redTotalScore = 0;
		List<MultiplayerUserInfo> list = new List<MultiplayerUserInfo>();
		short num = bm.readArrLength();
		for (int i = 0; i < (int)num; i++)
		{
			MultiplayerUserInfo multiplayerUserInfo = new MultiplayerUserInfo();
			multiplayerUserInfo.SetRecordInfo(bm);
			list.Add(multiplayerUserInfo);
			if (multiplayerUserInfo.IsBlue())
			{
				this.blueTotalScore += multiplayerUserInfo.scoreBoard.score;
			}
			else
			{
				this.redTotalScore += multiplayerUserInfo.scoreBoard.score;
			}
		}
		// Sorts by ascending seat, treating any pair with a null as equal. userInfos is then
		// replaced by an array exactly as long as the number of players read.
		list.Sort(delegate(MultiplayerUserInfo a, MultiplayerUserInfo b)
		{
			if (a != null && b != null)
			{
				return a.seat - b.seat;
			}
			return 0;
		});
		this.userInfos = list.ToArray();
	}

	public string logId;

	public MultiplayerScore scoreBoard = new MultiplayerScore();

	/// <summary>
	/// Starts as six empty slots until UnpackPlayerInfo replaces it.
	/// </summary>
	public MultiplayerUserInfo[] userInfos = new MultiplayerUserInfo[6];

	private int integral;

	public int score;

	public bool isWin;

	public int mvpSum;

	public int comboSum;

	public int perfectSum;

	public bool hasReward;

	public int blueTotalScore;

	public int redTotalScore;
}
