using UnityEngine;

// On a WaypointsParent: the name of the track and the prefix of its waypoint names.
public class AIWaypointBaseInfo : MonoBehaviour
{
	public string parentName;
	public string prefixName;
}
