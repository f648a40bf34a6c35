/*
 * Adds nitro through PlayerBuffController in a way chosen by mContinueType. OneShot adds
 * mBuffValue once; Duration adds a running amount in whole-number chunks until its TimeMachine
 * reaches mDurationTime; Trigger adds nothing here. Only the Duration case needs the setup done in
 * the constructors.
 */
using UnityEngine;

public class AddNitroBuff : BuffTask
{
    private float time;
    private float deltaValue;
    public AddNitroBuff(PlayerBuffController playerBuff, DataBuff obBuff, int obstacleType,GameObject go)
        : base(playerBuff, obBuff, obstacleType,go)
    {
        if (mContinueType == BuffContinueType.Duration)
        {
            mbuffProcessMach = new TimeMachine(0, mDurationTime);
            // Rate per second of elapsed time: mBuffCount when it is non-zero, otherwise the total
            // value spread over the duration, so value 50 and duration 5 give 10.
            if (mBuffCount != 0)
            {
                deltaValue = mBuffCount;
            }
            else
            {
                deltaValue = mBuffValue / mDurationTime;
            }
        }
    }

    public AddNitroBuff(PlayerBuffController playerBuffController, DataBuff obBuff, RacePlayerSkillInfo skillInfo)
        : base(playerBuffController, obBuff)
    {
        this.skillInfo = skillInfo;
        switch (mContinueType)
        {
            case BuffContinueType.OneShot:

                break;
            case BuffContinueType.Duration:
                mbuffProcessMach = new TimeMachine(0, mDurationTime);
                if (mBuffCount != 0)
                {
                    deltaValue = mBuffCount;
                }
                else
                {
                    deltaValue = mBuffValue / mDurationTime;
                }
                break;
            case BuffContinueType.Trigger:
                break;
           
        }
    }
    public override void Execute()
    {
        base.Execute();

        if (!mFitTriggerCondition)
        {
            return;
        }

        if (!mIsDone)
        {
            switch (mContinueType)
            {
                case BuffContinueType.OneShot:
                    // mBuffValue is truncated to an int before it is added.
                    mPlayerBuffController.DoAddNitroBuff((int)mBuffValue);
                    mIsDone = true;
                    break;
                case BuffContinueType.Duration:
                    OnDurationUpdate();
                    break;
                case BuffContinueType.Trigger:
                    break;
            }
            
        }
    }

    private void OnDurationUpdate()
    {
        time += Time.deltaTime;

        if (mbuffProcessMach.IsTimeArrive)
        {
            mIsDone = true;
        }
        else
        {
            // Elapsed time times the rate, truncated. It is paid out once at least 0.1 s and one
            // whole unit have built up, and then the timer resets. At rate 10 and 60 fps, 6 frames
            // reach 0.1 and add 1; at rate 3 about 0.34 s must pass.
            int curDeltaValue = (int)(deltaValue * time);
            if ((time >= 0.1f) && curDeltaValue >= 1)
            {
                mPlayerBuffController.DoAddNitroBuff(curDeltaValue);
                time = 0;
            }
        }
        mbuffProcessMach.ManualClick();
    }
}
