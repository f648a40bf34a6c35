/*
 * Raises jump height. In Count mode the effect starts on the controller and lasts until the time
 * ends or the count is spent. Any other mode applies a single vertical force and finishes at once.
 */
using System;
using System.Linq;
using UnityEngine;

public class JumpHeightBuff : BuffTask {
    public int buffCount;
    private bool mWaitForEnd;

    /// <summary>
    /// Builds without a controller or DataBuff, and its machine target of 9999 is used as written,
    /// not turned into float.MaxValue.
    /// </summary>
    public JumpHeightBuff(float height, int count) {
        this.mBuffValue = height;
        buffCount = count;
        mbuffProcessMach = new TimeMachine(0, 9999);
    }

    public JumpHeightBuff(PlayerBuffController playerBuff, DataBuff obBuff, int obstacleType, GameObject go)
        : base(playerBuff, obBuff, obstacleType, go) {
        if (mContinueType==BuffContinueType.Count) {
            mbuffProcessMach = new TimeMachine(0, mDurationTime);
            buffCount = obBuff.buffCount;
        }
    }

    public override void Execute() {
        base.Execute();
        if (!mFitTriggerCondition) {
            return;
        }
        if (mContinueType == BuffContinueType.Count) {
            if (!mWaitForEnd) {
                mWaitForEnd = true;
                mPlayerBuffController.DoJumpBuffBegin(this);
            } else if (mbuffProcessMach.IsTimeArrive || buffCount <= 0) {//时间到，或次数到，则执行结束
                mIsDone = true;
            }
            mbuffProcessMach.ManualClick();
        } else {
            if (!mIsDone) {
                mIsDone = true;
                mPlayerBuffController.DoVecForceBuff(mBuffValue);
            }
        }
    }

    public override void EndAction()
    {
        // Runs DoJumpBuffEnd whichever mode the buff ran in.
        mPlayerBuffController.DoJumpBuffEnd(this);
    }
}
