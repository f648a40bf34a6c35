/*
 * Holds a track's section layout and waypoints: the start index and length of each section, the
 * waypoints used to find where events are inserted, and the full race waypoint loop. Gem prefabs
 * load lazily from Resources on first access.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SectionAdvanceInfo : MonoBehaviour 
{
    public string baseFolder = "WayPointPrevious";
    public string baseNode = "Sec_";
    public string implentFolder = "ObstacleImplent";
    public bool isPointsCreate = false; 
    public bool showKeyCoin = true;
    public float goldDeltHeight = 1;

    private UnityEngine.Object mGem;
    public UnityEngine.Object GemResource
    {
        get
        {
            if(mGem == null)
            {
                UnityEngine.Object mTempGem = (UnityEngine.Object)Resources.Load("Obstacle/Gem1");
                mGem = mTempGem;
            }
            return mGem;
        }
    }

    private UnityEngine.Object mReGem;
    public UnityEngine.Object GemResReserve
    {
        get
        {
            if( mReGem == null )
            {
                // Loads the same "Obstacle/Gem1" resource as GemResource but caches it in its own
                // field.
                UnityEngine.Object mTempGem = (UnityEngine.Object)Resources.Load("Obstacle/Gem1");
                mReGem = mTempGem;
            }
            return mReGem;
        }
    }

    public List<SectionBase> secInfoList;

    [Serializable]
    public class SectionBase
	{
		public int SectionStartIndex;
		public int SectionLth;
	}

    //这里存储当前赛段的所有的路点，用于找到对应的事件插入的location
    public List<Transform> secTransList = new List<Transform>();

    //这里存储当前路段的所有的局内路点
    public List<Transform> raceTotalPoints = new List<Transform>();

    /// <summary>
    /// A waypoint matches when its squared distance to pos is under 0.01, that is, within 0.1
    /// units; the first match in list order wins.
    /// </summary>
    public bool TryFindSection(Vector3 pos, out Transform sec)
    {
        foreach(var sectionTrans in secTransList)
        {
            var dist = sectionTrans.position - pos;
            if(dist.sqrMagnitude < 0.01f)
            {
                sec = sectionTrans;
                return true;
            }
        }

        sec = null;
        return false;
    }

    /// <summary>
    /// Each race waypoint turns to face the next, and the last faces the first to close the loop;
    /// an empty list throws on the final line.
    /// </summary>
    public void SetRaceLookAt()
    {
        for(int i=0;i<raceTotalPoints.Count-1;i++)
        {
            raceTotalPoints[i].LookAt(raceTotalPoints[i + 1]);
        }
        raceTotalPoints[raceTotalPoints.Count - 1].LookAt(raceTotalPoints[0]);
    }
}
