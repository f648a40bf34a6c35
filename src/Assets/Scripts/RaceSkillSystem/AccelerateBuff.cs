/*
 * Timed speed-up buff. On the first Execute that meets the trigger condition it calls
 * DoAccelerateBegin. On later calls it marks itself done once its TimeMachine, built for
 * mDurationTime, reports that the time has arrived. EndAction calls DoAccelerateEnd.
 */
using UnityEngine;

public class AccelerateBuff : BuffTask
{
    /// <summary>
    /// Set on the first qualifying Execute so that the begin call happens only once.
    /// </summary>
    private bool mWaitForEnd;

    public AccelerateBuff(PlayerBuffController playerBuffController,
        DataBuff obBuff, int obstacleType, GameObject go) :
        base(playerBuffController, obBuff, obstacleType, go)
    {
        mbuffProcessMach = new TimeMachine(0, mDurationTime);
    }

    public AccelerateBuff(PlayerBuffController playerBuffController, DataBuff obBuff, RacePlayerSkillInfo skillInfo)
        : base(playerBuffController, obBuff)
    {
        mbuffProcessMach = new TimeMachine(0, mDurationTime);
        this.skillInfo = skillInfo;
    }

    public override void Execute()
    {
        base.Execute();

        if (!mFitTriggerCondition)
        {
            return;
        }

        if (!mWaitForEnd)
        {
            mWaitForEnd = true;
            mPlayerBuffController.DoAccelerateBegin(this);
        }
        else if (mbuffProcessMach.IsTimeArrive)
        {
            mIsDone = true;
        }
        mbuffProcessMach.ManualClick();
    }

    public override void EndAction()
    {
        mPlayerBuffController.DoAccelerateEnd(this);
    }

}
