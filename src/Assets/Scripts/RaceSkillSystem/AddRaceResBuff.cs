/*
 * One-shot resource buff. On the first Execute that meets the trigger condition, it adds
 * mBuffValue as gold, score or energy, following the RaceResourceType given at construction. Score
 * also passes the obstacle type and id.
 */
using UnityEngine;
using DalsarexConstantDefine;

/// <summary>
/// Buff直接增加资源：金币，积分，能量值
/// </summary>
public class AddRaceResBuff : BuffTask {

    private int obstacleId;
    private RaceResourceType mType;
    public AddRaceResBuff(RaceResourceType rType, PlayerBuffController playerBuff,
        DataBuff obBuff, int obstacleType, int obstacleId,GameObject go)
        : base(playerBuff, obBuff, obstacleType,go)
    {
        mType = rType;
        this.obstacleId = obstacleId;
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
            // Done is set before the add, so the resource is granted at most once however often
            // Execute runs.
            mIsDone = true;

            switch (mType)
            {
                case RaceResourceType.Gold:
                    mPlayerBuffController.DoAddGold(mBuffValue); 
                    break;
                case RaceResourceType.Score:
                    mPlayerBuffController.DoAddScore(mBuffValue, mObstacleType, obstacleId); 
                    break;
                case RaceResourceType.Energy:
                    mPlayerBuffController.DoAddEnergy(mBuffValue);
                    break;
                // Any other resource type is marked done without adding anything.
                default:
                    break;
            }
        }
    }
}
