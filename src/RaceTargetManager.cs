/*
 * Keeps the race's targets in list order and ties each one to a notification keyed by
 * CmdConstant.RACE_TARGET_PREFIX plus its target id, so that OnUpdateTarget advances its progress
 * when that notification fires. Targets are added one at a time, marked finished by position from
 * a result array, and cleared together with their observers.
 */
using UnityEngine;
using System.Collections.Generic;


public class RaceTargetManager : SingletonBase<RaceTargetManager> 
{
	public List<RaceTargetInfo> targetList = new List<RaceTargetInfo>();

	public void ClearTargetObserver()
	{
        foreach (RaceTargetInfo targetInfo in targetList)
        {
            SingletonBase<NotificationDelegateCenter>.getInstance().RemoveObserver(CmdConstant.RACE_TARGET_PREFIX + targetInfo.targetId, OnUpdateTarget);
        }
        targetList.Clear();
	}
    
	//更新结算数据,同时重置目标可领取状态
	public void UpdateTargetResult(int[] resultArr)
	{
		// resultArr is matched to targetList by position, so it must hold at least
		// targetList.Count entries. Only the value 1 marks a target finished; any other value
		// clears the flag.
		for (int i = 0, targetsCount = targetList.Count ; i < targetsCount; i++)
		{
			if (resultArr[i] == 1)
			{
				targetList[i].isFinished = true;
			}
			else
			{
				targetList[i].isFinished = false;
            }
        }
    }
    
	public void AddLevelTarget(string levelTargetStr)
	{
		RaceTargetInfo target = new RaceTargetInfo(levelTargetStr);
		targetList.Add(target);

        // The check is per key, so targets that share an id share one observer. OnUpdateTarget
        // then updates every target with that id.
        if (!SingletonBase<NotificationDelegateCenter>.getInstance().HasObserver(CmdConstant.RACE_TARGET_PREFIX + target.targetId))
        {
            SingletonBase<NotificationDelegateCenter>.getInstance().AddObserver(CmdConstant.RACE_TARGET_PREFIX + target.targetId, OnUpdateTarget);
        }
    }

	public void OnUpdateTarget(Notification notify)
	{
		// The notification name must parse as an integer, or int.Parse throws FormatException.
		int targetId = int.Parse(notify.name);

		for (int i = 0, targetsCount = targetList.Count ; i < targetsCount; i++)
		{
			RaceTargetInfo target = targetList[i];
			if (target.targetId == targetId)
			{
				target.UpdateProgress();
            }
		}
    }

    public void UpdateRemainTimeTarget()
    {
        float leftTime = SingletonBase<RaceManager>.getInstance().raceInfo.remainTime;
        bool resetFirst = true;
        // Walks backwards, so the highest-index match is reset with resetFirst true and becomes
        // the UI's current target. Example: matches at 3 and 1 with targetValues 60 and 30 and
        // remainTime 90: index 3 gets true and SetCurTargetIndex(3), and index 1 gets false.
        for (int i = targetList.Count - 1; i >= 0; i--)
        {
            RaceTargetInfo target = targetList[i];
            if (target.targetId == 21 && leftTime > target.targetValue)
            {
                target.ResetTarget(resetFirst);
                if (resetFirst)
                {
                    UIRacePlayerController.Instance.SetCurTargetIndex(i);
                }
                resetFirst = false;
            }
        }
    }
}
