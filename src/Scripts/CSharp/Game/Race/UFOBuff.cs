/*
 * A one-shot task that tells the controller a UFO is ready the first time its trigger condition
 * fits, then marks itself done.
 */
using UnityEngine;
using DG.Tweening;

public class UFOBuff : BuffTask {
    public UFOBuff(PlayerBuffController playerBuffController, DataBuff obBuff, int obstacleType, GameObject go)
        : base(playerBuffController, obBuff, obstacleType, go) {
        
    }

    public UFOBuff(PlayerBuffController playerBuffController, DataBuff obBuff, RacePlayerSkillInfo skillInfo)
        : base(playerBuffController, obBuff) {
    }

    public override void Execute() {
        base.Execute();
        if (!mFitTriggerCondition) {
            return;
        }

        if (!mIsDone) {
            mIsDone = true;
            mPlayerBuffController.DoUFOReady();
        }
    }
}
