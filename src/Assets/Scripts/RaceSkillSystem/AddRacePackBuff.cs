/*
 * One-shot buff: on its first Execute that meets the trigger condition, it passes the obstacle
 * type, obstacle id and Lua file name to DoAddRacePackBuff and then reports done.
 */
using UnityEngine;

public class AddRacePackBuff : BuffTask {

    private string mLuaFile;
    private int mObstacleId;

    public AddRacePackBuff(PlayerBuffController playerBuffController,
        DataBuff obBuff, int obstacleType, int obstacleId, string luaName, GameObject go) :
        base(playerBuffController, obBuff, obstacleType,go)
    {
        mLuaFile = luaName;
        mObstacleId = obstacleId;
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
            mIsDone = true;
            mPlayerBuffController.DoAddRacePackBuff(mObstacleType, mObstacleId, mLuaFile);
        }
    }
}
