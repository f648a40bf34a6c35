/*
 * Holds the player's check-in state as read from the login response, and marks when a reward
 * display was opened on purpose. One lazily created instance is reached through Mgr; its
 * constructor subscribes to reward events, and when waitForReward is set the next event is passed
 * on to be shown as a reward.
 */
using UnityEngine;
using LitJson;

public class CheckInManager
{
    private static CheckInManager manger;
    public CheckInManager()
    {
        ResourceManager.ResisterRewardEvt(OnCheckInRewardShow);
    }

    public static CheckInManager Mgr
    {
        get
        {
            if (manger == null)
            {
                manger = new CheckInManager();
            }
            return manger;
        }
    }
    private short dayLeftCount;
    private short currentDayIndex;
    private short totalDayCount;
    /// <summary>
    /// Set by SetRewardAck and cleared by the first reward event that follows, so only one event is
    /// passed on per acknowledgement.
    /// </summary>
    private bool waitForReward;//标记是否为主动奖励展示
    private bool currentDayState = false;

    public short DayLeft
    {
        get { return dayLeftCount; }
    }

    public short CurrentIndex
    {
        get { return currentDayIndex; }
    }

    public short TotalDay
    {
        get { return totalDayCount; }
    }
    public bool CurrentDayState
    {
        get { return currentDayState; }
    }

    void OnCheckInRewardShow(RewardLocalCollection collection)
    {
        if (waitForReward)
        {
            waitForReward = false;
            DalsarexEventController.AddRewardInfoToPlan(collection, LanguageConstantType.tip_get_reward3);
        }
    }

    /// <summary>
    /// 通过索引获取签到
    /// </summary>
    public DataSign GetChceckInAtIndex(int index)
    {
        return ConfigDataModel.getInstance().GetChceckInDataAtIndex(index);
    }

    /// <summary>
    /// 主动打开签到窗时的标记
    /// </summary>
    public void SetRewardAck()
    {
        waitForReward = true;
    }

    /// <summary>
    /// 当前显示的奖励领取处理
    /// </summary>
    public void SetCurrAck()
    {
        currentDayState = false;
    }

    /// <summary>
    /// Returns the same value as DayLeft.
    /// </summary>
    public short DayLeftCount
    {
        get { return dayLeftCount; }
    }

    public int CurrentDayIndex
    {
        get { return currentDayIndex; }
    }

    //---LOGIN RESPONSE---

    /// <summary>
    /// 登录响应处理
    /// </summary>
    public void InitCheckInData(ByteMessage bm)
    {
        // Fields are read in wire order (total days, current index, days left, then a state byte
        // where 1 means true), so this order must match the message layout.
        totalDayCount = bm.readShort();
        currentDayIndex = bm.readShort();
        dayLeftCount = bm.readShort();
        currentDayState = bm.readByte() == 1;
    }
}
