/*
 * Slows or stuns the player when an obstacle is hit or a skill lands. InitSpeedChangeBuff maps the
 * obstacle type to a player state and a duration, and sets whether the effect is super slow.
 * Execute applies the change as OneShot, Duration or Trigger. EndAction undoes it only if it began
 * and was not one-shot.
 */
using System;
using UnityEngine;

public class SpeedChangeBuff : BuffTask {
    private bool mOneShot;
    public SpeedBuffInfo speedBuffInfo = new SpeedBuffInfo();
    private Action onExucte;

    bool mWaitForEnd;
    public SpeedChangeBuff(PlayerBuffController playerBuff, DataBuff obBuff, int obstacleType, GameObject go)
        : base(playerBuff, obBuff, obstacleType, go) {
        InitSpeedChangeBuff();
    }
    public SpeedChangeBuff(PlayerBuffController playerBuffController, DataBuff obBuff, RacePlayerSkillInfo skillInfo)
        : base(playerBuffController, obBuff) {
        InitSpeedChangeBuff();
        this.skillInfo = skillInfo;
    }

    /// <summary>
    /// For the skill constructor mObstacleType is 0, which matches no branch here, so skill buffs
    /// take the BuffSlowRun state.
    /// </summary>
    private void InitSpeedChangeBuff() {
        var duration = mDurationTime;
        if (mObstacleType == 9)
        {
            speedBuffInfo.buffState = PlayerState.BuffBananaPeel;
        }
        else if (mObstacleType == 8)
        {
            speedBuffInfo.buffState = PlayerState.Hit01;
        }
        else if (mObstacleType == 10 || mObstacleType == 6 ||
                 mObstacleType == 14 || mObstacleType == 20 ||
                 mObstacleType == 23 || mObstacleType == 24)
        {
            speedBuffInfo.buffState = PlayerState.Hit02;
        }
        else if (mObstacleType == 3)
        {
            speedBuffInfo.buffState = PlayerState.None;
            // The duration is one frame's deltaTime, read at construction, so this obstacle's
            // slowdown lasts about a single frame.
            duration = Time.deltaTime;
        }
        else {//value为负数表示技能buff
            speedBuffInfo.buffState = PlayerState.BuffSlowRun;
        }
        speedBuffInfo.buffValue = mBuffValue;
        speedBuffInfo.duration = duration;
        if (mBuffCount == 99)//如果buffCount为99，则表示慢放
        {
            speedBuffInfo.isSuperSlow = true;
        }
        else
        {
            speedBuffInfo.isSuperSlow = false;
        }
        switch (mContinueType) {
            case BuffContinueType.OneShot:
                // mOneShot is set only here. EndAction relies on it to skip the end call.
                mOneShot = true;
                break;
            case BuffContinueType.Duration:
                mbuffProcessMach = new TimeMachine(0, duration);
                break;
            case BuffContinueType.Trigger:
                break;
            default:
                break;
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
                // 开始执行
                if (!mWaitForEnd) {
                    mWaitForEnd = true;
                    mPlayerBuffController.DoSpeedChangeBuffBegin(speedBuffInfo);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The first call only begins the effect. Arrival is checked from the second call on, and the
    /// machine is advanced only while it plays.
    /// </summary>
    private void OnDurationUpdate() {
        // 开始执行
        if (!mWaitForEnd) {
            mWaitForEnd = true;
            mPlayerBuffController.DoSpeedChangeBuffBegin(speedBuffInfo);
        } else if (mbuffProcessMach.IsTimeArrive) {
            mIsDone = true;
        }
        if (mbuffProcessMach != null && mbuffProcessMach.IsPlay) {
            mbuffProcessMach.ManualClick();
        }
    }

    public override void EndAction()
    {
        // The trigger condition is re-checked first. If it fails now, the speed change is not
        // ended here.
        base.Execute();
        if (!mFitTriggerCondition)
        {
            return;
        }
        // Unlike the motorbike speed buff, Trigger mode ends through this same call, provided it
        // began.
        if (!mOneShot && mWaitForEnd)
        {
            mPlayerBuffController.DoSpeedChangeBuffEnd(this, speedBuffInfo);
        }
    }
}
