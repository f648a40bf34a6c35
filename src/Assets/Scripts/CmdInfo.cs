/*
 * Groups a command id, an extra parameter and a send time; Clear zeroes all three.
 */
using UnityEngine;

public class CmdInfo 
{
	public short cmdId;
	public object tempPara;
	public float sendTime;
	
	public void Clear()
	{
		cmdId = 0;
		tempPara = null;
		sendTime = 0;
	}
}
