/*
 * Builds a SpeedBuffInfo for the motorbike speed system and applies it in one of three modes.
 * OneShot applies the change once. Duration begins on the first call and finishes when the machine
 * arrives. Trigger begins once and is never marked done here. EndAction re-checks the trigger
 * condition before choosing how to end.
 */
using UnityEngine;
/// <summary>
/// 作用于摩托骑行系统的速度buff
/// </summary>
public class MotorSpeedChangeBuff : BuffTask {
    public SpeedBuffInfo speedBuffInfo = new SpeedBuffInfo();
    bool mWaitForEnd;
    public MotorSpeedChangeBuff(PlayerBuffController playerBuffController, DataBuff obBuff, int obstacleType, GameObject go)
        : base(playerBuffController, obBuff, obstacleType, go) {
        InitSpeedChangeBuff();
    }

    public MotorSpeedChangeBuff(PlayerBuffController playerBuffController, DataBuff obBuff, RacePlayerSkillInfo skillInfo)
        : base(playerBuffController, obBuff){
        InitSpeedChangeBuff();
        this.skillInfo = skillInfo;
    }

    /// <summary>
    /// Built from explicit values, with no DataBuff. The mode is forced to Duration and the trigger
    /// state stays None. mDurationTime stays 0, while speedBuffInfo.duration and the machine get
    /// the given duration.
    /// </summary>
    public MotorSpeedChangeBuff(PlayerBuffController playerBuffController, float value, PlayerState buffState, float duration)
        : base(playerBuffController) {
            mbuffProcessMach = new TimeMachine(0, duration);
            this.mContinueType = BuffContinueType.Duration;
            speedBuffInfo.buffState = buffState;
            speedBuffInfo.buffValue = value;
            speedBuffInfo.duration = duration;
            speedBuffInfo.isSuperSlow = false;
    }

    /// <summary>
    /// Only Duration mode gets a machine. OneShot and Trigger buffs keep mbuffProcessMach null.
    /// </summary>
    private void InitSpeedChangeBuff() {
        switch (mContinueType) {
            case BuffContinueType.OneShot:
                break;
            case BuffContinueType.Duration:
                mbuffProcessMach = new TimeMachine(0, mDurationTime);
                break;
            case BuffContinueType.Trigger:
                break;
            default:
                break;
        }
        // A value of exactly 0 falls into the BuffDash branch.
        if (mBuffValue < 0) {//value为负数表示技能buff，value为正表示加油buff
            speedBuffInfo.buffState = PlayerState.BuffSlowRun;
        } else {
            speedBuffInfo.buffState = PlayerState.BuffDash;
        }
        speedBuffInfo.buffValue = mBuffValue;
        speedBuffInfo.duration = mDurationTime;
        speedBuffInfo.isSuperSlow = false;
    }
    private void OnDurationUpdate() {
        // 开始执行
        if (!mWaitForEnd) {
            mWaitForEnd = true;
            mPlayerBuffController.DoSpeedChangeBuffBegin(speedBuffInfo);
        } else if (mbuffProcessMach.IsTimeArrive) {
            mIsDone = true;
        }
        // The machine is advanced only while it is playing.
        if (mbuffProcessMach != null && mbuffProcessMach.IsPlay) {
            mbuffProcessMach.ManualClick();
        }
    }
    public override void Execute() {
        base.Execute();
        if (!mFitTriggerCondition) {
            return;
        }
        switch (mContinueType) {
            case BuffContinueType.OneShot:
                mPlayerBuffController.DoSpeedChangeBuff(speedBuffInfo);
                mIsDone = true;
                break;
            case BuffContinueType.Duration:
                OnDurationUpdate();
                break;
            case BuffContinueType.Trigger:
                if (!mWaitForEnd) {
                    mWaitForEnd = true;
                    mPlayerBuffController.DoSpeedChangeBuffBegin(speedBuffInfo);
                }
                break;
            default:
                break;
        }
    }

    public override void EndAction()
    {
        // The condition is evaluated again at end time. If the trigger state no longer matches, no
        // end call reaches the controller and the speed change is not undone here.
        base.Execute();
        if (!mFitTriggerCondition)
        {
            return;
        }
        // A Duration buff is ended only if it actually began. A Trigger buff always gets the
        // delayed end, whether or not it began. OneShot buffs get no end call.
        if (mContinueType == BuffContinueType.Duration && mWaitForEnd)
        {
            mPlayerBuffController.DoSpeedChangeBuffEnd(this, speedBuffInfo);
        }
        else if (mContinueType == BuffContinueType.Trigger)
        {
            mPlayerBuffController.DoSpeedChangeBuffEndDelay(speedBuffInfo);
        }
    }
}
