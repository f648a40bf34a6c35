/*
 * Grants a timed race resource for mDurationTime. With no GapTime it begins once with mBuffValue
 * and ends through DoRaceResTimeEnd. With a positive GapTime it starts at BuffValue. Every GapTime
 * seconds it closes the current step and raises the level by BuffValue while the level is still
 * below MaxValue. EndAction closes whichever level is active.
 */
using UnityEngine;
using DalsarexConstantDefine;

/// <summary>
/// 计时增加比赛资源Buff：速度提升s
/// </summary>
public class AddRaceResTimesBuff : BuffTask
{
    private RaceResourceType mType;
    private bool mWaitForEnd;

    private float _time;
    private float _addValue;

    public AddRaceResTimesBuff(RaceResourceType rType, PlayerBuffController playerBuffController,
        DataBuff obBuff, RacePlayerSkillInfo skillInfo) :
        base(playerBuffController, obBuff)
    {
        mType = rType;
        mbuffProcessMach = new TimeMachine(0, mDurationTime);
        this.skillInfo = skillInfo;
    }

    public AddRaceResTimesBuff(RaceResourceType rType, PlayerBuffController playerBuff,
        DataBuff obBuff, int obstacleType,GameObject go) :
        base(playerBuff, obBuff, obstacleType,go)
    {
        mType = rType;
        mbuffProcessMach = new TimeMachine(0, mDurationTime);
    }
    public override void Execute()
    {
        base.Execute();

        if (!mFitTriggerCondition)
        {
            return;
        }

        if (GapTime > 0)
        {
            OnGapUpdate();
        }
        else
        {
            if (!mWaitForEnd)
            {
                mWaitForEnd = true;
                mPlayerBuffController.DoRaceResTimeBegin(mType, mBuffValue);
            }
            else if (mbuffProcessMach.IsTimeArrive)
            {
                mIsDone = true;
            }
            mbuffProcessMach.ManualClick();
        }
    }

    private void OnGapUpdate()
    {
        if (!mWaitForEnd)
        {
            mWaitForEnd = true;
            _addValue += BuffValue;
            mPlayerBuffController.DoRaceResTimeGap(mType, _addValue);
        }
        _time += Time.deltaTime;
        if (mbuffProcessMach.IsTimeArrive)
        {
            mIsDone = true;
        }
        else if(_time >= GapTime)
        {
            // Steps stop once _addValue is within 0.001 of MaxValue or above it. For example,
            // BuffValue 0.2 and MaxValue 0.6 give steps 0.2, 0.4 and 0.6, then no more; _time is
            // not reset then, so each later frame checks again.
            var deltaValue = MaxValue - _addValue;
            if (deltaValue > 0.001f)
            {
                mPlayerBuffController.DoRaceResTimeGapEnd(this, mType, _addValue);
                _addValue += BuffValue;
                mPlayerBuffController.DoRaceResTimeGap(mType, _addValue);
                _time = 0;
            }
        }
        mbuffProcessMach.ManualClick();
    }


    public override void EndAction()
    {
        if (GapTime > 0)
        {
            // Closes the last gap step at its current level, or ends the single timed value.
            mPlayerBuffController.DoRaceResTimeGapEnd(this,mType, _addValue);
        }
        else
        {
            mPlayerBuffController.DoRaceResTimeEnd(this, mType, mBuffValue);
        }
    }
}
