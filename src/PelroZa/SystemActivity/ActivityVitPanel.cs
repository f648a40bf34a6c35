/*
 * Shows the daily stamina rewards from the manager's list and polls them once a second. As soon as
 * any entry reports IsTimeOut, it asks the manager for fresh DailyVit data and the polling
 * coroutine ends. RefreshPanel starts polling again, and Stop ends it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivityVitPanel : ActivityPanelBase
{
    private Coroutine asyncCor;

    public List<ActivityVitItem> vitItems = new List<ActivityVitItem>();
    public void RefreshPanel()
    {
        Refresh();
        Open();
        // Stops any earlier poll so that only one coroutine runs.
        StropCor();
        asyncCor = StartCoroutine(asyncState());
    }

    public override void Stop()
    {
        StropCor();
        base.Stop();
    }

    void StropCor()
    {
        ExtensionFunction.StopCor(asyncCor, this);
    }

    void Refresh()
    {
        List<ActivityVitInfo> vitInfos = SystemActivityManager.getInstance().dailyVitList;
        // Assumes vitItems holds at least as many entries as dailyVitList; any extra items keep
        // their old content.
        for (int i = 0; i < vitInfos.Count; i++)
        {
            vitItems[i].Init(vitInfos[i]);
        }
    } 

    IEnumerator asyncState()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            List<ActivityVitInfo> infos = SystemActivityManager.getInstance().dailyVitList;
            bool needRefreshState = false;
            foreach (ActivityVitInfo item in infos)
            {
                if (item.IsTimeOut())
                {
                    needRefreshState = true;
                    break;
                }
            }
            if (needRefreshState)
            {
                SystemActivityManager.getInstance().PostGetQuestPanel(ActivityWelfareType.DailyVit);
                // Posts one request and then leaves the loop, which ends this poll.
                break;
            }
        }
    }
}
