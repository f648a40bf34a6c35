/*
 * Describes an obstacle trigger as "type*id" entries plus a cooldown, written as
 * "type*id,type*id#cd". InitWithString parses that form into parallel type and id arrays and hands
 * the trigger to WpTriggerController for preloading; IsTurnOn gates firing by the cooldown since
 * lastTriggerTime.
 */
using UnityEngine;

[System.Serializable]
public class TriggerInfo {
	public string[] obstacleInfoArr;

	[HideInInspector] public int[] obstacleTypeArr;
	[HideInInspector] public int[] obstacleIdArr;

	public float triggerCD;
	
	[HideInInspector] public float lastTriggerTime = 0;
	
	/// <summary>
	/// Example: entries "1*4" and "2*9" with cooldown 3 give "1*4,2*9#3".
	/// </summary>
	public override string ToString ()
	{
		if (obstacleInfoArr == null || obstacleInfoArr.Length == 0) {
			return string.Empty;
		}
		
		string str = string.Empty;
		
		for (int i=0; i<obstacleInfoArr.Length; i++) {
			str += obstacleInfoArr[i];
			
			if (i < obstacleInfoArr.Length - 1) {
				str += ",";
			}
		}
		
		str += "#" + triggerCD;
		return str;
	}

	public bool InitWithString (string s)
	{
		if (s == null || s.Length == 0) {
			return false;
		}

		string[] mainFrames = s.Split ('#');

		// The text must contain '#' and a cooldown, and each entry a '*'; numbers that fail
		// TryParse become 0.
		triggerCD = float.Parse (mainFrames [1]);
		string[] infoArr = mainFrames [0].Split (',');

		obstacleTypeArr = new int[infoArr.Length];
		obstacleIdArr = new int[infoArr.Length];
		
		for (int i=0; i<obstacleTypeArr.Length; i++) {
			string info = infoArr [i];
			
			string[] itemInfo = info.Split ('*');
			
			int type = 0;
			int.TryParse (itemInfo [0], out type);
			int id = 0;
			int.TryParse (itemInfo [1], out id);
			
			obstacleTypeArr [i] = type;
			obstacleIdArr [i] = id;
		}
		
		SingletonBase<WpTriggerController>.getInstance().PreloadTriggerInfo (this);
		
		return true;
	}
	
	public bool IsTurnOn ()
	{
		if (obstacleTypeArr == null || obstacleTypeArr.Length == 0) {
			return false;
		}
		
		// lastTriggerTime is not updated here.
		if ((Time.time - lastTriggerTime) > triggerCD) {
			return true;
		}
		return false;
	}
	
	public bool IsBarrel ()
	{
		// An empty type array returns true.
		for (int i=0; i<obstacleTypeArr.Length; i++) {
			if (obstacleTypeArr[i] != (int)ObstacleType.Barrel) {
				return false;
			}
		}
		return true;
	}
}
