/*
 * Holds editor settings for generating or loading a level's obstacle template and looks up
 * obstacle prefab data from an XML config. GetEle loads obstaclePrefabData.xml once, groups its
 * entries by obstacle type, then searches the matching list by id. In the scene view, OnDrawGizmos
 * draws a line from each listed obstacle to its key waypoint.
 */
using UnityEngine;
using System.Security;
using System.Collections.Generic;


public class ObstacleGenInfo : MonoBehaviour {
    public string genLevel;
    public string loadLevel;
    public int defaultStep = 15;
    private string affix = "obstacleTemplate";
    public bool isDrawLineOn;
    public Color drawLineColor = Color.yellow;
    public string wpAffix;
    public Dictionary<int, List<DataObstaclePrefab>> dict;
    public List<ObstacleModelBase> obsList;

    public DataObstaclePrefab GetEle(int type, int id)
    {
        // Loaded on the first lookup only; later calls reuse the dictionary, and a dictionary
        // assigned from outside is used as it is.
        if (dict == null)
        {
            dict = new Dictionary<int, List<DataObstaclePrefab>>();
            SecurityElement gm = XmlUtil.readConfigXml("obstaclePrefabData.xml");
            foreach (SecurityElement ele in gm.Children)
            {
                DataObstaclePrefab d = new DataObstaclePrefab();
                d.initWithXml(ele);
                List<DataObstaclePrefab> list;
                if (!dict.TryGetValue(d.obstacleType, out list))
                {
                    list = new List<DataObstaclePrefab>();
                    dict[d.obstacleType] = list;
                }
                list.Add(d);
            }
        }

        // A type with no entries throws KeyNotFoundException, while a known type with no matching
        // id returns null.
        List<DataObstaclePrefab> lis = dict[type];
        foreach (DataObstaclePrefab d in lis)
        {
            if (d.obstacleId == id)
                return d;
        }
        return null;
    }

    public string GenXmlName
    {
        // e.g. genLevel "5" gives "obstacleTemplate_5"; LoadXmlName builds its name the same way
        // from loadLevel.
        get { return string.Format("{0}_{1}", affix, genLevel); }
    }

    public string LoadXmlName
    {
        get { return string.Format("{0}_{1}", affix, loadLevel); }
    }

    void OnDrawGizmos()
    {
        // Nothing is drawn unless an object named "Waypoints_" plus genLevel exists in the scene.
        GameObject go = GameObject.Find("Waypoints_" + genLevel);
        if (go == null)
            return;

        SplinePathWaypoints spw = go.GetComponent<SplinePathWaypoints>();
        for (int i = 0; i < obsList.Count; i++)
        {
            ObstacleModelBase omb = obsList[i];
            // Index 0 is treated as having no key waypoint, so that obstacle gets no line.
            if (omb.keyWpIndex == 0) 
            {
                continue;
            }
            Debug.DrawLine(omb.transform.position, 
                spw.keyWpGoList[omb.keyWpIndex].transform.position, drawLineColor);
        }
    }
}
