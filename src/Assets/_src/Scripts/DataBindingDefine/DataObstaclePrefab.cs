/*
 * Holds one obstacle prefab row from an XML element: spawn, movement and refresh settings, a buff
 * id list, and an optional weighted table of random obstacle entries. initWithXml parses the
 * attributes and splits buffId and randomObs into lists. GetIndex4RandomItem rolls against the
 * weights, and the two getters read the type and id at the chosen index. DeepClone copies the
 * scalars and fills new lists with the same contents.
 */
using System.Collections.Generic;
using System.Security;
using System;
using System.Globalization;

public class DataObstaclePrefab
{
    public List<int> buffList = new List<int>();
    /// <summary>
    /// These three private lists are parallel: position i in each one describes the same random
    /// entry, so they are always filled and cloned together.
    /// </summary>
    private List<int> _randomObsType = new List<int>();
    private List<int> _randomObsId = new List<int>();
    private List<int> _randomObsProb = new List<int>();

	public int obstacleType { get; set; }
	public int obstacleId { get; set; }
	public string desc { get; set; }
	public string prefabName { get; set; }
	public string buffId { get; set; }
	public int fruitType { get; set; }
	public float bornHeight { get; set; }
	public float bornDelayTime { get; set; }
	public int bornKeyWpDiff { get; set; }
	public float duration { get; set; }
	public int moveType { get; set; }
	public int moveDirection { get; set; }
	public int moveLoop { get; set; }
	public float moveDist { get; set; }
	public float moveSpeed { get; set; }
	public float moveTriggerDist { get; set; }
	public int coolType { get; set; }
	public int canMagnet { get; set; }
	public int canDestory { get; set; }
	public float refreshTime { get; set; }
	public string randomObs { get; set; }




    public void initWithXml(SecurityElement child) 
    {
		obstacleType = int.Parse(child.Attribute("obstacle_type"));
		obstacleId = int.Parse(child.Attribute("obstacle_id"));
		desc = child.Attribute("desc");
		prefabName = child.Attribute("prefab_name");
		buffId = child.Attribute("buff_id");
		fruitType = int.Parse(child.Attribute("fruit_type"));
		bornHeight = float.Parse(child.Attribute("born_height"), CultureInfo.InvariantCulture);
		bornDelayTime = float.Parse(child.Attribute("born_delay_time"), CultureInfo.InvariantCulture);
		bornKeyWpDiff = int.Parse(child.Attribute("born_key_wp_diff"));
		duration = float.Parse(child.Attribute("duration"), CultureInfo.InvariantCulture);
		moveType = int.Parse(child.Attribute("move_type"));
		moveDirection = int.Parse(child.Attribute("move_direction"));
		moveLoop = int.Parse(child.Attribute("move_loop"));
		moveDist = float.Parse(child.Attribute("move_dist"), CultureInfo.InvariantCulture);
		moveSpeed = float.Parse(child.Attribute("move_speed"), CultureInfo.InvariantCulture);
		moveTriggerDist = float.Parse(child.Attribute("move_trigger_dist"), CultureInfo.InvariantCulture);
		coolType = int.Parse(child.Attribute("cool_type"));
		canMagnet = int.Parse(child.Attribute("can_magnet"));
		canDestory = int.Parse(child.Attribute("can_destory"));
		refreshTime = float.Parse(child.Attribute("refresh_time"), CultureInfo.InvariantCulture);
		randomObs = child.Attribute("random_obs");

        // buffId is underscore-joined, so "12_34" yields 12 and 34; null or empty leaves buffList
        // empty.
        if (buffId != null && buffId.Length > 0)
        {
            string[] _ids = buffId.Split('_');
            for (int i = 0; i < _ids.Length; i++)
            {
                buffList.Add(int.Parse(_ids[i]));
            }
        }

        // randomObs is a comma list of type_id_prob triples, so "1_5_30,2_8_70" adds type 1, id 5,
        // weight 30 and then type 2, id 8, weight 70.
        if (randomObs != null && randomObs.Length > 0)
        {
            var randomObss = randomObs.Split(',');
            foreach (var obs in randomObss)
            {
                var obsItem = obs.Split('_');
                this._randomObsType.Add(int.Parse(obsItem[0]));
                this._randomObsId.Add(int.Parse(obsItem[1]));   
                this._randomObsProb.Add(int.Parse(obsItem[2]));   
            }
        }
    }

    /// <summary>
    /// Each weight covers a half-open slice of the roll in list order; with weights 30, 50 and 20,
    /// a roll of 45 falls in [30, 80) and returns 1.
    /// </summary>
    public int GetIndex4RandomItem()
    {
        
        // Unity's integer Range excludes the maximum, so the roll runs from 0 to 100 inclusive.
        int prob = UnityEngine.Random.Range(0, 101);
        int startVal = 0;
        int tail = 0;
        for (int i = 0; i < _randomObsProb.Count; ++i)
        {
            tail = startVal + _randomObsProb[i];
            if (startVal <= prob && prob < tail)
            {
                return i;
            }
            startVal = tail;
        }
		// Reached when the roll is at or past the weight total, such as 100 with weights summing
		// to 100, so the last entry takes the leftover; with no entries this returns -1.
		return this._randomObsProb.Count - 1;
    }

    /// <summary>
    /// The index is expected to come from GetIndex4RandomItem; GetRandomItemObsId reads the same
    /// position in the id list.
    /// </summary>
    public int GetRandomItemObsType(int index)
    {
        return this._randomObsType[index];
    }

    public int GetRandomItemObsId(int index)
    {
        return this._randomObsId[index];
    }

    /// <summary>
    /// 深度克隆
    /// </summary>
    /// <param name="srcData">需要克隆的数据</param>
    public static DataObstaclePrefab DeepClone(DataObstaclePrefab srcData)
    {
        DataObstaclePrefab copyedData = new DataObstaclePrefab()
        {
        	obstacleType = srcData.obstacleType,
			obstacleId = srcData.obstacleId,
			desc = srcData.desc,
			prefabName = srcData.prefabName,
			buffId = srcData.buffId,
			fruitType = srcData.fruitType,
			bornHeight = srcData.bornHeight,
			bornDelayTime = srcData.bornDelayTime,
			bornKeyWpDiff = srcData.bornKeyWpDiff,
			duration = srcData.duration,
			moveType = srcData.moveType,
			moveDirection = srcData.moveDirection,
			moveLoop = srcData.moveLoop,
			moveDist = srcData.moveDist,
			moveSpeed = srcData.moveSpeed,
			moveTriggerDist = srcData.moveTriggerDist,
			coolType = srcData.coolType,
			canMagnet = srcData.canMagnet,
			canDestory = srcData.canDestory,
			refreshTime = srcData.refreshTime,
			randomObs = srcData.randomObs,
        };
        
        // Copying the lists after the initializer gives the clone separate lists with the same
        // values, and keeps the parallel positions aligned.
        copyedData.buffList.AddRange(srcData.buffList);
        copyedData._randomObsType.AddRange(srcData._randomObsType);
        copyedData._randomObsId.AddRange(srcData._randomObsId);
        copyedData._randomObsProb.AddRange(srcData._randomObsProb);
        return copyedData;
    }
}
