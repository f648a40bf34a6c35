/*
 * An earlier form of the waypoint camera controller. It reads CameraInfo presets the same way: -1
 * means the default, and a timed preset reverts once curDuration reaches 0. It handles only
 * distance, height and rotate angle, with no FOV, leader or special poses.
 */
using UnityEngine;

public class CameraControllerOldV1 : MonoBehaviour {
		
	private SmoothFollow camFollower;
	
	private CameraInfo targetCamInfo;
	private float defaultDistance;
	private float defaultHeight;
	private float defaultRotateAngle;
	private float defaultSlope;
	private float curDuration;
	
	void Awake()
	{
		camFollower = GetComponent<SmoothFollow> ();
		defaultDistance = camFollower.distance;
		defaultHeight = camFollower.height;
		defaultRotateAngle = camFollower.rotateAngle;
		defaultSlope = 0;
		curDuration = 0;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (targetCamInfo != null)
		{
			float dist = defaultDistance;
			if (targetCamInfo.distance != -1)
			{
				if (targetCamInfo.duration != -1 && curDuration <= 0)
				{
					dist = defaultDistance;
				}
				else
				{
					dist = targetCamInfo.distance;
				}
			}
			camFollower.distance = dist;
			
			float height = defaultHeight;
			if (targetCamInfo.height != -1)
			{
				// The eased target height is computed first, then replaced by easing back toward
				// the default when a timed preset has expired.
				height = Mathf.Lerp(camFollower.height, targetCamInfo.height, targetCamInfo.moveDamping * Time.deltaTime); 
				if (targetCamInfo.duration != -1 && curDuration <= 0)
				{
					height = Mathf.Lerp(camFollower.height, defaultHeight, camFollower.heightDamping * Time.deltaTime); 
				}
			}
			else
			{
				height = Mathf.Lerp(camFollower.height, defaultHeight, camFollower.heightDamping * Time.deltaTime); 
			}
			camFollower.height = height;
			
			float rotateAngle = defaultRotateAngle;
			if (targetCamInfo.rotateAngle != -1)
			{
				if (targetCamInfo.duration != -1 && curDuration <= 0)
				{
					rotateAngle = defaultRotateAngle;
				}
				else
				{
					rotateAngle = targetCamInfo.rotateAngle;
				}
			}
			camFollower.rotateAngle = rotateAngle;
			
			curDuration -= Time.deltaTime;
			curDuration = Mathf.Max(0, curDuration);
		}
	}
	
	public void StartFollow()
	{
		camFollower.StartFollow();
	}
	
	public void AdjustCamera(CameraInfo waypointCam)
	{
		// There is no FinishLine exception here: a preset held by a non-Default owner can only be
		// replaced by one from the same owner.
		if (targetCamInfo != null
		    && targetCamInfo.camOwner != CamOwner.Default
		    && targetCamInfo.camOwner != waypointCam.camOwner)
		{
			return;
		}
		
		if (targetCamInfo == null || targetCamInfo.duration == -1 || (targetCamInfo.duration != -1 && curDuration <= 0))
		{
			targetCamInfo = waypointCam;
			if (waypointCam.duration != -1)
			{
				curDuration = waypointCam.duration;
			}
			else
			{
				curDuration = 0;
			}
		}
	}
}
