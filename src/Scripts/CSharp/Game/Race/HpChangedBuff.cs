/*
 * Changes the player's HP, either once or repeatedly over a duration. InitHpBuff works out the
 * per-application amount from the total HP and the table values. Execute then applies it, either
 * immediately or once per accumulated second.
 */
using UnityEngine;

public class HpChangedBuff : BuffTask {
    TimeMachine mMachine;

    float time;
    float deltaValue;

    public HpChangedBuff(PlayerBuffController playerBuff, DataBuff obBuff, float totalHp, RacePlayerSkillInfo skillInfo)
        : base(playerBuff, obBuff) {
        InitHpBuff(totalHp);
        this.skillInfo = skillInfo;
    }

    public HpChangedBuff(PlayerBuffController playerBuff, DataBuff obBuff, int obstacleType, GameObject go, float totalHp)
        : base(playerBuff, obBuff, obstacleType, go) {
        InitHpBuff(totalHp);
    }

    /// <summary>
    /// totalHp is only read here, so later changes to the player's maximum HP do not alter
    /// deltaValue.
    /// </summary>
    private void InitHpBuff(float totalHp) {
        switch (mContinueType) {
            case BuffContinueType.OneShot:
                if (mBuffCalType == BuffCalcType.Percent) {
                    // For a one-shot percent buff, buffValue is a fraction of total HP, for
                    // example 1000 × 0.1 = 100.
                    deltaValue = totalHp * mBuffValue;
                } else {
                    deltaValue = mBuffValue;
                }
                break;
            case BuffContinueType.Duration:
                mMachine = new TimeMachine(0, mDurationTime);
                if (mBuffCount != 0)
                {
                    //如果配表有填写给buffCount,按每秒N%恢复，N表示buffCount
                    if (mBuffCalType == BuffCalcType.Percent)
                    {
                        // Example: totalHp 1000 with buffCount 500 gives 1000 × 0.05 = 50 per
                        // application.
                        deltaValue = totalHp * (mBuffCount / 10000f);
                    }
                    else
                    {
                        deltaValue = mBuffCount;
                    }
                }
                else
                {
                    //如果没有则按固码，整个持续时间回复buffValue点血
                    deltaValue = mBuffValue / mDurationTime;
                }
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
                // Applies the change once and finishes on the same call.
                mPlayerBuffController.DoHpChangeBuff(deltaValue, mObstacleType);
                mIsDone = true;
                break;
            case BuffContinueType.Duration:
                OnDurationUpdate();
                break;
            case BuffContinueType.Trigger:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The done check runs before the one-second tick, so no application happens on the frame the
    /// machine arrives. Resetting time to 0 drops any fraction past one second.
    /// </summary>
    private void OnDurationUpdate() {
        time += Time.deltaTime;
        if (mMachine.IsTimeArrive) {
            mIsDone = true;
        } else if (time >= 1) {
            mPlayerBuffController.DoHpChangeBuff(deltaValue, mObstacleType);
            time = 0;
        }
        mMachine.ManualClick();
    }
}
