// The daily check-in of the activity screen (1507 red points, 1520 check-in list).
using System.Collections.Generic;

// The state byte the server sends for today's check-in reward.
public enum BpCheckInRewardState
{
    NoGain = 0,     // today's reward not taken yet
    Gained = 1,     // taken
    Supply = 2,     // a missed day can be made up
}

public class CheckInInfo
{
    public short currentDay;
    /// <summary>
    /// Gained by default, so nothing is claimable before the server state arrives.
    /// </summary>
    public BpCheckInRewardState gainState = BpCheckInRewardState.Gained;
    public List<CheckInRewardInfo> checkInInfos = new List<CheckInRewardInfo>();

    public void SetGainState(byte state)
    {
        // Unchecked cast: a byte outside 0..2 makes CanGain false.
        gainState = (BpCheckInRewardState)state;
    }

    public bool CanGain
    {
        // A missed day (Supply) is claimable just like today's reward.
        get { return gainState == BpCheckInRewardState.NoGain || gainState == BpCheckInRewardState.Supply; }
    }

    // A VIP takes the reward through the VIP button.
    public bool VipGain()
    {
        // False for a non-VIP even when the reward is claimable.
        return CanGain && SingletonBase<SystemActivityManager>.getInstance().isVip;
    }
}
