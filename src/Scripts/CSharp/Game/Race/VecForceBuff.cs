/*
 * Applies a single vertical force with the buff value the first time the trigger condition fits,
 * then finishes.
 */
using UnityEngine;

public class VecForceBuff : BuffTask {
    public VecForceBuff(PlayerBuffController playerBuff, DataBuff obBuff, int obstacleType, GameObject go)
        : base(playerBuff, obBuff, obstacleType, go) {
    }

    public override void Execute() {
        base.Execute();
        if (!mFitTriggerCondition) {
            return;
        }

        if (!mIsDone) {
            mIsDone = true;
            mPlayerBuffController.DoVecForceBuff(mBuffValue);
        }
    }
}
