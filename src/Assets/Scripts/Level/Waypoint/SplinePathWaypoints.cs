using System.Collections.Generic;
using UnityEngine;

// A track: the WaypointsParent object whose children are its waypoints (filled by RaceScene.GenWaypoints).
// Key waypoints (the turning points that obstacles and respawns refer to) start a run of `step` waypoints each
// (the waypoint's own step, else defaultSteps).
public class SplinePathWaypoints : MonoBehaviour
{
	public bool show;
	public int defaultSteps;
	public int loopCount;
	public bool isLoop;
	public bool isCloseLoop;
	public int finishLineWpIndex;
	public float totalDistance;
	public string endlessObstacle;
	public string sceneObsInfo;

	public List<AIWaypoint> allWpGoList = new List<AIWaypoint>();
	public List<AIWaypoint> eventWpGoList = new List<AIWaypoint>();
	public List<AIWaypoint> keyWpGoList = new List<AIWaypoint>();
	public List<SplineKeyInfo> eventInfoList = new List<SplineKeyInfo>();
	public List<SplineKeyInfo> keyInfoList = new List<SplineKeyInfo>();

	// endless: difficulty -> the tracks that may follow this one
	private Dictionary<int, List<string>> _nextWpDict = new Dictionary<int, List<string>>();
	private List<string> _roundWpList = new List<string>();
	// path distance from the first waypoint to each waypoint
	private List<float> _distList = new List<float>();

	public void ResetData()
	{
		allWpGoList.Clear();
		eventWpGoList.Clear();
		keyWpGoList.Clear();
		eventInfoList.Clear();
		keyInfoList.Clear();
		_nextWpDict.Clear();
		_roundWpList.Clear();
		_distList.Clear();
		defaultSteps = 0;
		loopCount = 0;
		isLoop = false;
		isCloseLoop = false;
		finishLineWpIndex = 0;
		totalDistance = 0;
		endlessObstacle = null;
		sceneObsInfo = null;
	}

	// "difficulty*name,difficulty*name,..."
	public void InitNextWpWithStr(string s)
	{
		_nextWpDict.Clear();
		if (string.IsNullOrEmpty(s))
		{
			return;
		}
		string[] items = s.Split(',');
		for (int i = 0; i < items.Length; i++)
		{
			string[] pair = items[i].Split('*');
			if (pair.Length < 2)
			{
				continue;
			}
			int difficulty;
			int.TryParse(pair[0], out difficulty);
			if (!_nextWpDict.ContainsKey(difficulty))
			{
				_nextWpDict[difficulty] = new List<string>();
			}
			_nextWpDict[difficulty].Add(pair[1]);
		}
	}

	// "name,name,..."
	public void InitRoundWpWithStr(string s)
	{
		_roundWpList.Clear();
		if (string.IsNullOrEmpty(s))
		{
			return;
		}
		_roundWpList.AddRange(s.Split(','));
	}

	// One of the tracks listed for this difficulty, chosen at random; null when none is listed.
	public string GetNextWaypoints(int difficulty)
	{
		List<string> names;
		if (!_nextWpDict.TryGetValue(difficulty, out names) || names.Count == 0)
		{
			return null;
		}
		return names[Random.Range(0, names.Count)];
	}

	public void Init(bool show)
	{
		this.show = show;
		isLoop = isCloseLoop || loopCount > 1;

		keyWpGoList.Clear();
		keyInfoList.Clear();
		int nextKey = 0;
		finishLineWpIndex = 0;
		for (int i = 0; i < allWpGoList.Count; i++)
		{
			AIWaypoint wp = allWpGoList[i];
			if (i == nextKey)
			{
				SplineKeyInfo keyInfo = new SplineKeyInfo();
				keyInfo.position = wp.transform.position;
				keyInfo.startIndex = i;
				keyInfoList.Add(keyInfo);
				keyWpGoList.Add(wp);
				nextKey = i + (wp.step > 0 ? wp.step : Mathf.Max(1, defaultSteps));
			}
			if (wp.isFinishLine && finishLineWpIndex == 0)
			{
				finishLineWpIndex = i;
			}
		}

		_distList.Clear();
		totalDistance = 0;
		for (int i = 0; i < allWpGoList.Count; i++)
		{
			if (i > 0)
			{
				totalDistance += Vector3.Distance(allWpGoList[i - 1].transform.position, allWpGoList[i].transform.position);
			}
			_distList.Add(totalDistance);
		}
		if (isCloseLoop && allWpGoList.Count > 1)
		{
			totalDistance += Vector3.Distance(allWpGoList[allWpGoList.Count - 1].transform.position, allWpGoList[0].transform.position);
		}
	}

	// Path distance from the first waypoint to the waypoint at index.
	public float GetDistanceFromStart(int index)
	{
		if (_distList.Count == 0)
		{
			return 0;
		}
		return _distList[Mathf.Clamp(index, 0, _distList.Count - 1)];
	}

	// The first waypoint at least dist along the path from startIndex; null when the track ends before that,
	// with outLeftDist the distance that was still covered.
	public Transform GetWpWithDistStartIndex(int startIndex, float dist, out float outLeftDist)
	{
		outLeftDist = 0;
		for (int i = startIndex + 1; i < allWpGoList.Count; i++)
		{
			outLeftDist += Vector3.Distance(allWpGoList[i - 1].transform.position, allWpGoList[i].transform.position);
			if (outLeftDist >= dist)
			{
				return allWpGoList[i].transform;
			}
		}
		return null;
	}
}
