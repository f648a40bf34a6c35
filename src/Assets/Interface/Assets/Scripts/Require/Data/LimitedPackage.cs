/*
 * A time-limited offer that is shown while packageId is non-zero, its end time has not passed, and
 * GameManager.IsQuaveLorAppReview() is false; buying the matching package clears it and refreshes
 * red points.
 */
using System;

public class LimitedPackage
{
	public int packageId;

	public long endTimeStamp;

	public bool HasPackage()
	{
		if (GameManager.IsQuaveLorAppReview())
		{
			return false;
		}
		if (this.packageId == 0)
		{
			return false;
		}
		TimeSpan timeSpan = this.CheckTime();
		return timeSpan.TotalSeconds >= 0.0;
	}

	public void CheckBuy(int packageId)
	{
		if (this.packageId == packageId)
		{
			this.packageId = 0;
			this.endTimeStamp = 0L;
			LuaCavManager.BgRedPointRefresh();
		}
	}

	public TimeSpan CheckTime()
	{
		return GameManager._Timer.GetTimeLeft(this.endTimeStamp.ToDateTime());
	}
}
