/*
 * Tracks stamina and the countdown to the next point in step with the server. lastServerEndTime is
 * the server time in ms when stamina will be full; timeRecoverRemain is seconds to the next point,
 * with -1 meaning full. MaxPoint and a non-zero TimeRecoverPerPoint must be set first; Tick counts
 * down by RealTime.deltaTime and does nothing before a server sync.
 */
using UnityEngine;

public class StaminaInfo {

	public int MaxPoint{get;set;}

	private float timeRecoverRemain = 0;
	private long lastServerEndTime = 0;

	private bool mInit = false;
	private bool mUpdata = false;

	public int TimeRecoverPerPoint{private get;set;}
	public int NowPoint{get;set;}
	public string RecoverTransforStr{
		get{
			return BpUtil.TimeToUITickString (timeRecoverRemain);
		}
	}

	public void SyncStaminaFromSrv (ByteMessage bm) {
		NowPoint = bm.readInt ();
		long timeRemain = bm.readLong ();
		long serverTime = bm.readLong ();

		if (NowPoint >= MaxPoint) {
			timeRecoverRemain = -1;
		} else {
			// Example: max 10, now 7, 300 s per point, 120000 ms to the next: two points follow
			// it, so full time is serverTime + 120000 + 600000 and the countdown is 120 s.
			int pointRemain = MaxPoint - NowPoint - 1;
			float totalTimeNeedRecover = pointRemain * TimeRecoverPerPoint;

			lastServerEndTime = serverTime + timeRemain + (long)(totalTimeNeedRecover * 1000f);
			timeRecoverRemain = timeRemain / 1000;
		}
		mInit = true;
	}

	public void SyncStaminaFromClt () {
		if (NowPoint >= MaxPoint) {
			return;
		}
		long currentTime = GameManager._Timer.GetCurrTimeBaseOnServer ();
		
		long bettwenLastEndTime = lastServerEndTime - currentTime;
		
		if (bettwenLastEndTime <= 0) {
			NowPoint = MaxPoint;
			lastServerEndTime = 0;
			timeRecoverRemain = -1;
		} else {
			// 700 s left at 300 s per point: 2 whole points plus 100 s, so 3 points are missing
			// and the countdown is 100 s.
			int bettwenEndTimeSecond = (int)(bettwenLastEndTime / 1000);
			int offsetMod = bettwenEndTimeSecond / TimeRecoverPerPoint;
			int stayt = bettwenEndTimeSecond - (offsetMod) * TimeRecoverPerPoint;
			if (stayt > 0) {
				offsetMod++;
			}
			
			NowPoint = MaxPoint - offsetMod;
			timeRecoverRemain = stayt;
		}

		mUpdata = true;
	}

	public void Spend (int needNum) {
		NowPoint -= needNum;

		mUpdata = true;
		RecalcServerEndTime ();
	}

	public void Add (int addNum) {
		NowPoint += addNum;
		
		mUpdata = true;
		RecalcServerEndTime ();
	}

	private void RecalcServerEndTime () {
		if (NowPoint >= MaxPoint) {
			timeRecoverRemain = -1;
		} else {
			// Leaving full restarts the countdown at a whole interval.
			if (timeRecoverRemain == -1) {
				timeRecoverRemain = TimeRecoverPerPoint;
			}

			int pointRemain = MaxPoint - NowPoint - 1; // 减去当前次数开始的倒数；

			lastServerEndTime = GameManager._Timer.GetCurrTimeBaseOnServer ()   +  (long)(pointRemain * TimeRecoverPerPoint + timeRecoverRemain) * 1000;
		}
	}

	public bool Tick () {
		if (!mInit) {
			return false;
		}

		// At full, Tick reports true once after a change, then false.
		if (NowPoint >= MaxPoint) {
			if (mUpdata) {
				mUpdata = false;
				return true;
			}
			return false;
		}
		timeRecoverRemain -= RealTime.deltaTime;
		if (timeRecoverRemain < 0) {// Approximate =0;
			NowPoint++;
			
			if (NowPoint == MaxPoint) {
				timeRecoverRemain = -1;
			} else {
				timeRecoverRemain = TimeRecoverPerPoint;
			}
		}
		return true;
	}
}
