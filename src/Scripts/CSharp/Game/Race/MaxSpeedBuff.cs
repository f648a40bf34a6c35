/*
 * Raises maximum speed in one of two modes. If GapTime is zero or less, one boost runs for the
 * whole duration. Otherwise the bonus grows by BuffValue every GapTime seconds until it comes
 * within 0.001 of MaxValue. EndAction removes whichever form was applied.
 */
using UnityEngine;

public class MaxSpeedBuff : BuffTask {
    private bool mWaitForEnd;

    private float _time;
    private float _addValue;
    public MaxSpeedBuff(PlayerBuffController playerBuffController, DataBuff obBuff, int obstacleType, GameObject go)
        : base(playerBuffController, obBuff, obstacleType, go) {
        mbuffProcessMach = new TimeMachine(0, mDurationTime);
    }

    public MaxSpeedBuff(PlayerBuffController playerBuffController, DataBuff obBuff, RacePlayerSkillInfo skillInfo)
        : base(playerBuffController, obBuff) {
        mbuffProcessMach = new TimeMachine(0, mDurationTime);
        this.skillInfo = skillInfo;
    }

    public override void Execute() {
        base.Execute();
        if (!mFitTriggerCondition) {
            return;
        }
        if (GapTime > 0) {
            OnGapUpdate();
        } else {
            if (!mWaitForEnd) {
                mWaitForEnd = true;
                mPlayerBuffController.DoMaxSpeedBegin(this);
            }
            if (mbuffProcessMach.IsTimeArrive) {
                mIsDone = true;
            }
            mbuffProcessMach.ManualClick();
        }
    }

    /// <summary>
    /// Example: BuffValue 2, MaxValue 6 and GapTime 1 apply levels 2, 4 and 6 about a second apart.
    /// At 6 the remaining value is 0, so stepping stops while the buff waits for its time to
    /// arrive.
    /// </summary>
    void OnGapUpdate()
    {
        if (!mWaitForEnd)
        {
            mWaitForEnd = true;
            _addValue += BuffValue;
            mPlayerBuffController.DoMaxSpeedGap(_addValue);
        }
        _time += Time.deltaTime;
        if (mbuffProcessMach.IsTimeArrive)
        {
            mIsDone = true;
        }
        else if (_time >= GapTime)
        {
            //每隔一段时间增加速度
            float leftValue = MaxValue - _addValue;
            if (leftValue > 0.001f)
            {
                // The previous level is ended before the larger one is applied, so only one gap
                // level is active on the controller at a time.
                mPlayerBuffController.DoMaxSpeedGapEnd(_addValue);
                _addValue += BuffValue;
                mPlayerBuffController.DoMaxSpeedGap(_addValue);
                //重置计时器
                _time = 0;
            }
        }
        mbuffProcessMach.ManualClick();
    }

    public override void EndAction()
    {
        if (GapTime > 0)
        {
            mPlayerBuffController.DoMaxSpeedGapEnd(_addValue);
        }
        else
        {
            mPlayerBuffController.DoMaxSpeedEnd(this);
        }
    }
}
