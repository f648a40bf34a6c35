/*
 * Records a player's timestamped actions and converts them to and from text: first
 * distance2ndKeyWp, then '*', then the actions joined by '#'. During playback actList works as a
 * queue, where GetCurrentActInfo peeks at the front entry and FinsihActInfo moves that entry to
 * finishedActList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Globalization;

public class PlayerReplay : MonoBehaviour
{
	private PlayerController _playerController;

	public float distance2ndKeyWp;

	private List<PlayerActionInfo> actList = new List<PlayerActionInfo>();

	private List<PlayerActionInfo> finishedActList = new List<PlayerActionInfo>();

	private int index;

	private void Awake()
	{
	}

	private void Start()
	{
		_playerController = GetComponent<PlayerController>();
	}

	public void InitWithStr(string s)
	{
		actList.Clear();
		index = 0;
		// Null or empty input leaves an empty list, and GetStrData returns an empty string when
		// there are no actions, so the two match up.
		if (s == null || s.Length == 0)
		{
			return;
		}
		string[] array = s.Split('*');
		// Text without '*' is read as an action list only and keeps the current distance2ndKeyWp;
		// "12.5*a#b" instead sets it to 12.5 and reads two actions.
		if (array.Length <= 1)
		{
			Debug.Log("old replay");
			InitReplay(array[0]);
		}
		else
		{
			distance2ndKeyWp = float.Parse(array[0], CultureInfo.InvariantCulture);
			InitReplay(array[1]);
		}
	}

	private void InitReplay(string s)
	{
		string[] array = s.Split('#');
		int i = 0;
		for (int num = array.Length; i < num; i++)
		{
			string s2 = array[i];
			PlayerActionInfo playerActionInfo = new PlayerActionInfo();
			playerActionInfo.InitWithStr(s2);
			actList.Add(playerActionInfo);
		}
	}

	public string GetStrData(RacePlayerInfo racePlayerInfo)
	{
		if (actList.Count == 0)
		{
			return string.Empty;
		}
		// The distance is taken from the passed racePlayerInfo, not from this component's own
		// field.
		string text = racePlayerInfo.distance2ndKeyWp + "*";
		int i = 0;
		for (int count = actList.Count; i < count; i++)
		{
			text += actList[i].ToString();
			if (i < count - 1)
			{
				text += "#";
			}
		}
		return text;
	}

	public void SaveToFile(RacePlayerInfo racePlayerInfo)
	{
		string strData = GetStrData(racePlayerInfo);
		// The file is named after the level id, the run time and the current file time, inside a
		// Replay folder under Application.dataPath.
		string path = Application.dataPath + "/Replay/" + RaceManager.getInstance().raceInfo.dataLevel.levelId + "_" + racePlayerInfo.runTime.GetValue() + "_" + DateTime.Now.ToFileTime() + ".lrp";
		StreamWriter streamWriter = File.CreateText(path);
		streamWriter.Write(strData);
		streamWriter.Close();
	}

	public void AddAct(PlayerActType actType)
	{
		AddAct(actType, QTEResult.None, string.Empty);
	}

	public void AddAct(PlayerActType actType, QTEResult qteResult)
	{
		AddAct(actType, qteResult, string.Empty);
	}

	/// <summary>
	/// Snapshots the run time, distance, position, waypoint index, both speeds and the QTE grade at
	/// the moment of the action.
	/// </summary>
	public void AddAct(PlayerActType actType, QTEResult qteResult, string extInfo)
	{
		RacePlayerInfo racePlayerInfo = _playerController.racePlayerInfo;
		PlayerActionInfo playerActionInfo = new PlayerActionInfo();
		playerActionInfo.actTime = racePlayerInfo.runTime.GetValue();
		playerActionInfo.actType = (int)actType;
		playerActionInfo.distance = racePlayerInfo.distance.GetValue();
		playerActionInfo.pos = _playerController.transform.position;
		playerActionInfo.qteResult = (int)qteResult;
		playerActionInfo.wpIndex = _playerController.GetCurrentWaypointIndex();
		playerActionInfo.speed = _playerController.racePlayerInfo.curSpeed;
		playerActionInfo.motorSpeed = _playerController.GetMotorSpeed();
		playerActionInfo.extInfo = extInfo;
		actList.Add(playerActionInfo);
	}

	public PlayerActionInfo GetCurrentActInfo()
	{
		if (actList.Count == 0)
		{
			return null;
		}
		// Peeks without removing; the entry stays current until it is passed to FinsihActInfo.
		return actList[0];
	}

	public void FinsihActInfo(PlayerActionInfo actInfo)
	{
		finishedActList.Add(actInfo);
		actList.Remove(actInfo);
	}
}
