/*
 * Runs a shield for the buff's duration. The shield type is taken from the table value, and most
 * types can also be used up by a hit count. Normal shields signal an "almost finished" phase once
 * less than a quarter of their time remains. On end the task removes itself from its skill's task
 * list and tells the controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShieldBuff : BuffTask {
    public float startTime;//护盾开始的时间

    public int buffCount;
    //护盾类型
    public ShieldType shieldType;
    private bool mWaitForEnd;
    //是否已经进入结束阶段
    public bool isAlmostFinish;
    /// <summary>
    /// Takes no controller or DataBuff and defaults the type to Normal.
    /// </summary>
    public ShieldBuff()
    {
        shieldType = ShieldType.Normal;
    }

    public ShieldBuff(PlayerBuffController playerBuffController, DataBuff obBuff, int obstacleType, GameObject go)
            : base(playerBuffController, obBuff, obstacleType, go) {
        mbuffProcessMach = new TimeMachine(0, mDurationTime);
        buffCount = obBuff.buffCount;
        // The float value is truncated to int before the cast, for example 2.7 becomes 2.
        shieldType = (ShieldType)(int)obBuff.buffValue;
    }

    public ShieldBuff(PlayerBuffController playerBuffController, DataBuff obBuff, RacePlayerSkillInfo skillInfo)
        : base(playerBuffController, obBuff) {
        mbuffProcessMach = new TimeMachine(0, mDurationTime);
        buffCount = obBuff.buffCount;
        shieldType = (ShieldType)(int)obBuff.buffValue;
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
            // Recorded once, when the shield first takes effect, not at construction.
            startTime = Time.time;
            mPlayerBuffController.DoShieldBegin(this);
        } else if(shieldType == ShieldType.HitProtect || shieldType == ShieldType.RabbitSkill2) {
            // 到达结束时间
            if (mbuffProcessMach.IsTimeArrive) {
                mIsDone = true;
            }
        } else {// 到达结束时间或次数
            if (mbuffProcessMach.IsTimeArrive || buffCount <= 0) {
                mIsDone = true;
            }
            //护盾消失倒计时4帧阶段
            float remaintime = mbuffProcessMach.GetRemainTime();
            // Example: with a duration of 8, a remaining time of 1.9 gives 0.2375, which is below
            // 0.25, so the almost-end call fires once. A remaining time of exactly 0 is excluded.
            if (!isAlmostFinish && remaintime != 0 && remaintime / mDurationTime < 0.25f) {
                isAlmostFinish = true;
                mPlayerBuffController.DoShieldAlmostEnd(this);
            }
        }
        mbuffProcessMach.ManualClick();
    }

    public override void EndAction()
    {
        if (skillInfo != null)
        {
            // Only skill-granted shields have skillInfo set, so obstacle shields skip this
            // removal.
            skillInfo.buffTaskList.Remove(this);
        }
        mPlayerBuffController.DoShieldEnd(this);
    }
}
