/*
 * Applies a nitro speed boost with the buff value for the buff's duration. The begin call comes on
 * the first fitting Execute, and the done check starts on the next. EndAction passes the task and
 * the same value back to the controller.
 */
using DG.Tweening;
using UnityEngine;

public class NitroSpeedBuff : BuffTask {
    private bool mWaitForEnd;
    public NitroSpeedBuff(PlayerBuffController playerBuffController, DataBuff obBuff, int obstacleType, GameObject go)
        : base(playerBuffController, obBuff, obstacleType, go) {
        mbuffProcessMach = new TimeMachine(0, mDurationTime);
    }

    public NitroSpeedBuff(PlayerBuffController playerBuffController, DataBuff obBuff, RacePlayerSkillInfo skillInfo)
        : base(playerBuffController, obBuff) {
        mbuffProcessMach = new TimeMachine(0, mDurationTime);
        this.skillInfo = skillInfo;
    }

    public override void Execute() {
        base.Execute();
        if (!mFitTriggerCondition) {
            return;
        }
        // 开始执行
        if (!mWaitForEnd) {
            mWaitForEnd = true;
            mPlayerBuffController.DoNitroSpeedBegin(mBuffValue);
        } else if (mbuffProcessMach.IsTimeArrive) {
            // 到达结束时间
            mIsDone = true;
        }
        mbuffProcessMach.ManualClick();
    }

    public override void EndAction() {
        mPlayerBuffController.DoNitroSpeedEnd(this, mBuffValue);
    }
}
