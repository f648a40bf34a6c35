using UnityEngine;

// One point of a track (WaypointsParent/WP_n, or E_n for an event point); RaceScene.GenWaypoints fills it from the waypoint XML.
public class AIWaypoint : MonoBehaviour
{
	public float speed;
	public bool useTrigger;
	public int step;
	public bool fixedFollowWP;
	public int guideId;
	public int teleportKeyWpIndex;
	public int eventWpIndex;
	public bool lockBtn;
	public bool hideNitroBar;
	public bool isDangerous;
	public bool isKillTrigger;
	public float speedFollowWP;
	public bool isFinishLine;

	public CurveInfo curve = new CurveInfo();
	public CameraInfo waypointCam = new CameraInfo();
	public TriggerInfo triggerInfo = new TriggerInfo();

	// Waypoints come from a pool, so every value goes back to its default before the XML is read in.
	public void Init()
	{
		speed = 0;
		useTrigger = false;
		step = 0;
		fixedFollowWP = false;
		guideId = 0;
		teleportKeyWpIndex = 0;
		eventWpIndex = 0;
		lockBtn = false;
		hideNitroBar = false;
		isDangerous = false;
		isKillTrigger = false;
		speedFollowWP = 0;
		isFinishLine = false;
		curve.Init();
		waypointCam.Init();
		triggerInfo = new TriggerInfo();
	}
}
