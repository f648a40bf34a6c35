/*
 * Runs a Mario-style state on the controller for the buff's duration, then ends it using the buff
 * id. Begin is signalled both at construction and on the first fitting Execute.
 */
using UnityEngine;

public class MarioBuff : BuffTask
{
    bool mWaitForEnd;

    public MarioBuff(PlayerBuffController playerBuffController, DataBuff obBuff, int obstacleType, GameObject go)
        : base(playerBuffController, obBuff, obstacleType, go)
    {

        mbuffProcessMach = new TimeMachine(0, mDurationTime);
        // Object initializers run after the constructor, so isUFO is always false in this call
        // even if the caller sets it.
        mPlayerBuffController.DoMarioBegin(isUFO);
    }

    public MarioBuff(PlayerBuffController playerBuffController, DataBuff obBuff, RacePlayerSkillInfo skillInfo)
        : base(playerBuffController, obBuff)
    {
        mbuffProcessMach = new TimeMachine(0, mDurationTime);
        this.skillInfo = skillInfo;
        mPlayerBuffController.DoMarioBegin(isUFO);
    }


    public override void Execute()
    {
        base.Execute();
        if (!mFitTriggerCondition)
        {
            return;
        }
        // 开始执行
        if (!mWaitForEnd)
        {
            mWaitForEnd = true;
            // This second begin can see an isUFO value that the caller assigned after
            // construction.
            mPlayerBuffController.DoMarioBegin(isUFO);
        }
        else if (mbuffProcessMach.IsTimeArrive)
        {
            // 到达结束时间
            mIsDone = true;
        }
        mbuffProcessMach.ManualClick();
    }

    public override void EndAction()
    {
        mPlayerBuffController.DoMarioEnd(mBuffId);
    }
}
