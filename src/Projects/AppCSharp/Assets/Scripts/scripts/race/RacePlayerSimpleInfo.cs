/// <summary>
/// Lightweight per-racer summary for multiplayer ranking: identity, team slot, score and finish or
/// disconnect flags, filled from a ByteMessage or from a RacePlayerInfo and refreshed by
/// UpdateWithBm. Robot racers also carry three (time, score) checkpoints; InitDataWithBm turns them
/// into per-segment score rates, and AddScore replays that curve each frame until the last
/// checkpoint.
/// </summary>
public class RacePlayerSimpleInfo
{
	public RacePlayerSimpleInfo()
	{
	}

	public void InitDataWithBm(ByteMessage bm)
	{
		this.playerId = bm.readString();
		this.teamPos = (int)bm.readByte();
		this.playerIcon = bm.readString();
		this.playerName = bm.readString();
		this.isRobot = bm.readBool();
		if (this.isRobot)
		{
			// Rates are score per second for each segment, e.g. checkpoints (10, 1000), (20,
			// 3000), (30, 6000) give 100, 200 and 300; a zero checkpoint time gives a rate of 0.
			this.time1 = (float)bm.readInt();
			this.score1 = bm.readInt();
			if (this.time1 != 0f)
			{
				this.deltaScore1 = (float)this.score1 / this.time1;
			}
			else
			{
				this.deltaScore1 = 0f;
			}
			this.time2 = (float)bm.readInt();
			this.score2 = bm.readInt();
			if (this.time2 != 0f)
			{
				this.deltaScore2 = (float)(this.score2 - this.score1) / (this.time2 - this.time1);
			}
			else
			{
				this.deltaScore2 = 0f;
			}
			this.time3 = (float)bm.readInt();
			this.score3 = bm.readInt();
			if (this.time3 != 0f)
			{
				this.deltaScore3 = (float)(this.score3 - this.score2) / (this.time3 - this.time2);
			}
			else
			{
				this.deltaScore3 = 0f;
			}
		}
		this.isFinish = bm.readBool();
		this.isLostConnect = bm.readBool();
	}

	public void InitWithRacePlayerInfo(RacePlayerInfo racePlayerInfo)
	{
		this.playerId = racePlayerInfo.playerId;
		this.playerIcon = racePlayerInfo.playerIcon;
		this.playerName = racePlayerInfo.playerName;
		this.score.SetValue(0);
		this.isFinish = false;
		this.isLostConnect = false;
	}

	public void UpdateTeamType()
	{
		// Slots up to 3 are blue, higher slots red.
		if (this.teamPos <= 3)
		{
			this.teamType = TeamType.Blue;
		}
		else
		{
			this.teamType = TeamType.Red;
		}
	}

	public void UpdateWithBm(ByteMessage bm)
	{
		this.score.SetValue(bm.readInt());
		this.isFinish = bm.readBool();
		this.isLostConnect = bm.readBool();
	}

	/// <summary>
	/// Reads the same three values as UpdateWithBm and drops them, keeping the stream aligned for
	/// later reads.
	/// </summary>
	public void UpdateFooWithBm(ByteMessage bm)
	{
		bm.readInt();
		bm.readBool();
		bm.readBool();
	}

	public void AddScore(float deltaTime)
	{
		// Uses the rate of the segment runTime now falls in and truncates each frame's gain, e.g.
		// rate 100 over 0.016 s adds 1; past time3 it snaps to score3 and marks the robot
		// finished.
		this.runTime += deltaTime;
		if (this.runTime <= this.time1)
		{
			this.score.AddValue((int)(this.deltaScore1 * deltaTime));
		}
		else if (this.time1 < this.runTime && this.runTime <= this.time2)
		{
			this.score.AddValue((int)(this.deltaScore2 * deltaTime));
		}
		else if (this.time2 < this.runTime && this.runTime <= this.time3)
		{
			this.score.AddValue((int)(this.deltaScore3 * deltaTime));
		}
		else
		{
			this.runTime = this.time3;
			this.score.SetValue(this.score3);
			this.isFinish = true;
		}
	}

	public string playerId;

	public string playerName;

	public string playerIcon;

	public int teamPos;

	public TeamType teamType;

	public bool isRobot;

	public float time1;

	public int score1;

	public float deltaScore1;

	public float time2;

	public int score2;

	public float deltaScore2;

	public float time3;

	public int score3;

	public float deltaScore3;

	public bool isFinish;

	public bool isLostConnect;

	public bool isPlayer;

	public float runTime;

	public int rank;

	public BpInt score = new BpInt(0);
}
