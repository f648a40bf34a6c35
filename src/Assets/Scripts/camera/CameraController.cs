/*
 * Drives the race camera rig. A SmoothFollow on the same object does the actual following, and
 * this component feeds it distance, height and rotate angle from a CameraInfo preset each frame.
 * It also passes the preset's minDTP to the scene's CameraLeaderController and eases the field of
 * view of the main, dynamic and skybox cameras together. Presets arrive through AdjustCamera,
 * which applies owner and duration rules, or through AdjustCameraImmediate, which also snaps the
 * follower. Awake records the follower's starting values as the defaults that every -1 field falls
 * back to, and DoStart reads the far clip distance from scene config.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class CameraController : MonoBehaviour 
{
	public Camera dynamicCam;
	public Camera skyboxCam;

	public EffectLife effectFinish;
	public EffectLife effectGlasses;

	public bool pauseUpdate;
	
	private SmoothFollow camFollower;
	
	/// <summary>
	/// The active preset; any field of -1 means the default is used instead.
	/// </summary>
	private CameraInfo targetCamInfo;
	private float defaultDistance;
	/// <summary>
	/// Keeps the distance from Awake, because ChangeDistance overwrites defaultDistance and
	/// ResetDistance needs the original.
	/// </summary>
	private float defaultDistanceReal;
	private float defaultHeight;
	private float defaultRotateAngle;
	private float defaultSlope;
	private float defaultFOV;
	private float defaultFarClip;
	/// <summary>
	/// Seconds left on a timed preset; Update counts it down and floors it at 0.
	/// </summary>
	private float curDuration;
	private float targetLensDirty;
	private float curLensDirty;

	[HideInInspector]
	public GameObject sceneCamEffect;

	private float targetFOV;
	private float targetFarClip;

	private bool isAdjustFaceMoving;
	private Vector3 faceMoveDir;
	private float _faceMoveSpeed;

	private float _doubleAmount = 1.0f;

	void Awake()
	{
		if (camFollower == null)
		{
			camFollower = GetComponent<SmoothFollow> ();
		}
		
		defaultDistance = camFollower.distance;
		defaultDistanceReal = defaultDistance;
		defaultHeight = camFollower.height;
		defaultRotateAngle = camFollower.rotateAngle;
		defaultSlope = 0;
		curDuration = 0;

		defaultFOV = Camera.main.fieldOfView;
		targetFOV = defaultFOV;
	}
	
	public void DoStart()
	{
		// The far clip comes from config; until this runs, defaultFarClip stays 0, and
		// ResetFarClip would apply that 0.
		DataSceneRes res = SingletonBase<ConfigDataModel>.getInstance().GetSceneRes(RaceScene.getInstance().sceneResId);
		if (GameManager.graphicSetting.sceneQuality == GraphicSetting.SettingLevel.Low)
		{
			defaultFarClip = res.farClipLow;
		}
		else
		{
			defaultFarClip = res.farClip;
		}
		// For these two scene ids the skybox camera is enabled and the main camera clears only
		// depth, keeping the colour that earlier cameras drew.
		if (res.sceneResId == 140 || res.sceneResId == 141)
		{
			skyboxCam.gameObject.SetActive(true);
			Camera.main.clearFlags = CameraClearFlags.Depth;
		}
		else
		{
			skyboxCam.gameObject.SetActive(false);
		}
	}
	
	void Update()
	{
		// While paused nothing below runs, including the FOV easing.
		if(pauseUpdate)
		{
			return;
		}

		// Face mode drifts the camera along the direction captured in AdjustFacePos at
		// _faceMoveSpeed units per second, and returns before presets and FOV are applied.
		if (isAdjustFaceMoving)
		{
			Vector3 delta = faceMoveDir * _faceMoveSpeed * Time.deltaTime;
			this.transform.position += delta;
			return;
		}
		
		if (targetCamInfo != null)
		{
			float dist = defaultDistance;
			// Each value follows the same rule: -1 keeps the default; a timed preset (duration not
			// -1) whose countdown has reached 0 reverts to the default; otherwise the preset value
			// wins. For example, a duration of 2 holds the preset for about two seconds, then the
			// defaults return without targetCamInfo being cleared.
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
			float heightDamping = camFollower.heightDamping;
			if (targetCamInfo.height != -1)
			{
				if (targetCamInfo.duration != -1 && curDuration <= 0)
				{
					height = defaultHeight;
					heightDamping = camFollower.heightDamping;
				}
				else
				{
					height = targetCamInfo.height;
					heightDamping = targetCamInfo.moveDamping;
				}
			}
			else
			{
				height = defaultHeight;
				heightDamping = camFollower.heightDamping;
			}
			// Height eases rather than jumps: with a damping of 4 and a 0.02 s frame, it closes 8%
			// of the gap per frame. Distance and angle are set directly.
			camFollower.height = Mathf.Lerp(camFollower.height, height, heightDamping * Time.deltaTime); 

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
			
			CameraLeaderController ldr = RaceScene.getInstance().cameraLeaderController;
			float minDTP = ldr.defaultMinDTP;
			if (targetCamInfo.minDTP != -1)
			{
				if (targetCamInfo.duration != -1 && curDuration <= 0)
				{
					minDTP = ldr.defaultMinDTP;
				}
				else
				{
					minDTP = targetCamInfo.minDTP;
				}
			}
			// The leader uses this minimum distance in its pacing logic, so a preset can change
			// how far ahead of the player it stays.
			ldr.minDTP = minDTP;
			curDuration -= Time.deltaTime;
			curDuration = Mathf.Max(0, curDuration);
		}

		// Closes about 5 × deltaTime of the remaining gap per frame, e.g. 10% at 0.02 s, and keeps
		// all three cameras at the same FOV.
		float newFOV = Mathf.Lerp(Camera.main.fieldOfView, targetFOV, 5 * Time.deltaTime);
		Camera.main.fieldOfView = newFOV;
		dynamicCam.fieldOfView = newFOV;
		skyboxCam.fieldOfView = newFOV;
		
		if (sceneCamEffect != null)
		{
			// Scales the effect with the zoom: FOV 72 over a default of 60 gives 1.2 on x and y,
			// and z stays 1.
			float scale = newFOV / defaultFOV;
			sceneCamEffect.transform.localScale = new Vector3(scale, scale, 1);
		}
	}
	
	public void SetTarget(Transform t, Transform player, Vector3 deltaPos)
	{
		// Fetches the follower if it is not cached yet.
		if (camFollower == null)
		{
			camFollower = GetComponent<SmoothFollow> ();
		}
		
		camFollower.SetTarget (t, player, deltaPos);
	}
	
	public void AdjustShowLevelStartPos()
	{
		Transform t = RaceScene.getInstance().cameraLeaderController.transform;
		faceMoveDir = t.forward;
		// Places the camera 7 units ahead of the leader, 0.5 up and 1.5 to its right, then
		// switches the follower to only looking at its target until StopShowLevelStartPos.
		this.transform.position = t.position + t.forward * 7 + t.up * 0.5f + t.right * 1.5f;
		JustLookAt();
	}
	
	public void StopShowLevelStartPos()
	{
		ResetJustLookAt();
	}

	public void AdjustFacePos(bool isMoving, float faceMoveSpeed)
	{
		isAdjustFaceMoving = isMoving;
		Transform t = RaceScene.getInstance().cameraLeaderController.transform;
		faceMoveDir = t.forward;
		_faceMoveSpeed = faceMoveSpeed;
		// Puts the camera 1 unit ahead of the leader and aims it at a point 1.5 behind, so it
		// faces back at the leader. With isMoving set, Update then drifts it forward until
		// StopFacePos.
		this.transform.position = t.position + t.forward * 1f + t.up * 0.5f;
		Vector3 lookAt = t.position + (-t.forward * 1.5f) + t.up * 0.5f;
		camFollower.LookAtTarget(lookAt);
	}

	public void StopFacePos()
	{
		isAdjustFaceMoving = false;
	}

	public void ShakeCam(Vector2 range, float delay = 0)
	{
		// After the optional delay, each camera gets the same 0.2 s shake: out to +range, across
		// to -range, then back to local zero. This assumes each camera rests at local position
		// zero.
		Sequence sequence = DOTween.Sequence();
		if (delay > 0)
		{
			sequence.AppendInterval(delay);
		}
		sequence.Append(Camera.main.transform.DOLocalMove(new Vector3(range.x, range.y, 0), 0.05f, false));
		sequence.Append(Camera.main.transform.DOLocalMove(new Vector3(-range.x, -range.y, 0), 0.1f, false));
		sequence.Append(Camera.main.transform.DOLocalMove(new Vector3(0, 0, 0), 0.05f, false));

		Sequence sequence2 = DOTween.Sequence();
		if (delay > 0)
		{
			sequence2.AppendInterval(delay);
		}
		sequence2.Append(dynamicCam.transform.DOLocalMove(new Vector3(range.x, range.y, 0), 0.05f, false));
		sequence2.Append(dynamicCam.transform.DOLocalMove(new Vector3(-range.x, -range.y, 0), 0.1f, false));
		sequence2.Append(dynamicCam.transform.DOLocalMove(new Vector3(0, 0, 0), 0.05f, false));

		// The skybox camera is shaken only while it is active.
		if (skyboxCam.gameObject.activeSelf)
		{
			Sequence sequenceSky = DOTween.Sequence();
			if (delay > 0)
			{
				sequenceSky.AppendInterval(delay);
			}
			sequenceSky.Append(skyboxCam.transform.DOLocalMove(new Vector3(range.x, range.y, 0), 0.05f, false));
			sequenceSky.Append(skyboxCam.transform.DOLocalMove(new Vector3(-range.x, -range.y, 0), 0.1f, false));
			sequenceSky.Append(skyboxCam.transform.DOLocalMove(new Vector3(0, 0, 0), 0.05f, false));
		}
	}

	public void AdjustStartPos(int countDown)
	{
		// Countdown 3 changes nothing; 2 and 1 start following and snap to their start-line
		// presets; other values are ignored.
		if (countDown == 3)
		{

		}
		else if (countDown == 2)
		{
			camFollower.StartFollow();
			CameraInfo cf = new CameraInfo();
			cf.DefaultStartLine2();
			AdjustCameraImmediate(cf);
		}
		else if (countDown == 1)
		{
			camFollower.StartFollow();
			CameraInfo cf = new CameraInfo();
			cf.DefaultStartLine1();
			AdjustCameraImmediate(cf);
		}
	}
	
	public void AdjustLookback()
	{
		CameraInfo cf = new CameraInfo();
		cf.DefaultLookback();
		AdjustCameraImmediate(cf);
	}
	
	public void StartFollow()
	{
		camFollower.StartFollow();
	}

	public void EndFollow()
	{
		camFollower.EndFollow();
	}
	
	public void PauseUpdate()
	{
		pauseUpdate = true;
		// Also disables the follower so it stops moving the camera; ResumeUpdate undoes both.
		camFollower.enabled = false;
	}
	
	public void JustLookAt()
	{
		camFollower.justLookAt = true;
	}

	public void ResetJustLookAt()
	{
		camFollower.justLookAt = false;
	}
	
	public void ResumeUpdate()
	{
		pauseUpdate = false;
		camFollower.enabled = true;
	}
	
	public void ResetCamera(float delay = 0)
	{
		if (delay == 0)
		{
			// Assigns a fresh preset directly, bypassing AdjustCamera's owner and duration checks,
			// and zeroes the countdown.
			CameraInfo cameraInfo = new CameraInfo();
			targetCamInfo = cameraInfo;
			curDuration = 0;
		}
		else
		{
			StartCoroutine(ResetCameraCoroutine(delay));
		}
	}

	IEnumerator ResetCameraCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		CameraInfo cameraInfo = new CameraInfo();
		targetCamInfo = cameraInfo;
		curDuration = 0;
	}
	
	public void ResetCameraImmediate()
	{
		// targetCamInfo is set before the snap, so AdjustCameraImmediate reads this preset
		// whatever AdjustCamera decides.
		CameraInfo cameraInfo = new CameraInfo();
		targetCamInfo = cameraInfo;
		curDuration = 0;
		AdjustCameraImmediate(cameraInfo);
	}
	
	public void AdjustCameraImmediate(CameraInfo waypointCam)
	{
		AdjustCamera(waypointCam);
		// Reads targetCamInfo after AdjustCamera, so if the new preset was rejected, the snap uses
		// the current one. Duration is ignored here; Update takes over from the next frame.
		float dist = defaultDistance;
		if (targetCamInfo.distance != -1)
		{
			dist = targetCamInfo.distance;
		}
		float height = defaultHeight;
		if (targetCamInfo.height != -1 )
		{
			height = targetCamInfo.height;
		}
		float rotateAngle = defaultRotateAngle;
		if (targetCamInfo.rotateAngle != -1)
		{
			rotateAngle = targetCamInfo.rotateAngle;
		}
		camFollower.SetCamFollow(dist, height, rotateAngle);
	}

	public void AdjustCamera(CameraInfo waypointCam)
	{
		// 会判断当前拥有者非地，如果不是相同的拥有者换点，则无效
		if (targetCamInfo != null
		    && targetCamInfo.camOwner != CamOwner.Default
		    && waypointCam.camOwner != CamOwner.FinishLine
		    && targetCamInfo.camOwner != waypointCam.camOwner)
		{
			// A preset held by a non-Default owner can only be replaced by one from the same owner
			// or by a FinishLine preset; anything else is dropped.
			return;
		}

		// Replacement also requires no current preset, an untimed one (-1), or an expired
		// countdown. For example, a 3 s preset that is 1 s in has curDuration 2, so a new preset
		// is ignored.
		if (targetCamInfo == null || targetCamInfo.duration == -1 || (targetCamInfo.duration != -1 && curDuration <= 0))
		{
			targetCamInfo = waypointCam;
			// An untimed preset gets curDuration 0, and Update never reverts it because the
			// duration check fails first.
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
	
	public void LensDirty()
	{
		targetLensDirty = 0.5176471f;
	}

	public void ClearLensDirty()
	{
		targetLensDirty = 0;
	}

	public void ShowFinishCamEffect()
	{
		effectFinish.PlayEffect();
	}

	public void ShowGlassesEffect(float delay, float fixedY = -1)
	{
		effectGlasses.gameObject.SetActive(true);
		effectGlasses.PlayEffectDelay(delay);
		// -1 is the sentinel for keeping the effect's current height.
		if (fixedY != -1)
		{
			Vector3 localPos = effectGlasses.transform.localPosition;
			localPos.y = fixedY;
			effectGlasses.transform.localPosition = localPos;
		}
	}

	public void ActiveGaussBlur()
	{
	}

	public void ResetGaussBlur()
	{
	}

	public void ChangeFov(float fov)
	{
		targetFOV = fov;
	}

	public void ResetFov()
	{
		ChangeFov(defaultFOV);
	}

	public void ChangeDistance(float dist)
	{
		// Overwrites the fallback distance, so later presets without a distance keep this value
		// rather than only the current frame.
		defaultDistance = dist;
		camFollower.distance = dist;
	}
	
	public void ResetDistance()
	{
		ChangeDistance(defaultDistanceReal);
	}

	public void ChangeFarClip(float farClip)
	{
		// Applies at once to all three cameras, with no easing, unlike FOV.
		Camera.main.farClipPlane = farClip;
		dynamicCam.farClipPlane = farClip;
		skyboxCam.farClipPlane = farClip;
	}

	public void ResetFarClip()
	{
		Camera.main.farClipPlane = defaultFarClip;
		dynamicCam.farClipPlane = defaultFarClip;
		skyboxCam.farClipPlane = defaultFarClip;
	}

	public void StartDoubleVision()
	{
	}

	public void ChangeDoubleVision(float value)
	{
	}
}
