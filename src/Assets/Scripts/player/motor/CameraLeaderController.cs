/*
 * Moves a proxy object, the camera leader, along the race spline so it paces the local player, and
 * positions its first child as an offset point. During Racing or RaceEnd, Update compares the
 * leader with the player each frame, picks a speed factor, and writes the resulting speed into the
 * CharacterMotor's max forward speed. It then eases the child toward _camLeaderPos and, mid-race,
 * toward a forward or backward z that closes the gap. CameraController writes minDTP, while
 * InitPos, StartRun and RunFollowWP set up and start the spline run.
 */
using UnityEngine;
using System.Collections;

public class CameraLeaderController : MonoBehaviour {

	[HideInInspector]
	public float defaultCamLeaderDamping = 3;
	[HideInInspector]
	public Vector3 defaultCamLeaderPos;

	public float minDTP = 1f;

	[HideInInspector]
	public GameObject playerGo;

	private float _camLeaderDamping;
	private Vector3 _camLeaderPos;

	[HideInInspector]
	public float defaultMinDTP;
	private Transform _camLeader;

	private float _height;
	private SplineInputSimple _splineInputSimple;
	private CharacterMotor _motor;

	/// <summary>
	/// Starts paused, so Update does nothing until this is cleared.
	/// </summary>
	public bool pauseUpdate = true;
	private Vector3 _oldPos;
	private bool _isWaitingFall = false;
	private bool _isStopped = false;
	
	private bool _isStartRun = false;
	private bool _isFinishLoop = false;
	private float _factor;


	// Use this for initialization
	void Awake()
	{
		_splineInputSimple = GetComponent<SplineInputSimple> ();
		_motor = GetComponent<CharacterMotor> ();
		
		// The first child is the offset point, so the leader needs at least one child.
		_camLeader = transform.GetChild(0);
		defaultCamLeaderPos = _camLeader.transform.localPosition;
		
		ResetCamLeaderPos();
		
		defaultCamLeaderDamping = 3;
		_camLeaderDamping = defaultCamLeaderDamping;
		// Keeps the inspector value of minDTP so CameraController can fall back to it.
		defaultMinDTP = minDTP;
		_isStopped = false;
		_isStartRun = false;
		_splineInputSimple.StopRun();
	}
	
	// Update is called once per frame
	void Update () 
	{

		if (pauseUpdate)
		{
			return;
		}

		float targetZ = 0;
		
		// The player controller is also used outside the racing branch, so it must exist whenever
		// updates are not paused.
		PlayerController pc = RaceScene.getInstance().GetYourPlayerController();
		RaceInfo hostInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
		
		if (hostInfo.raceState == RaceState.Racing || hostInfo.raceState == RaceState.RaceEnd)
		{
			_motor.isCamLeader = true;

			Vector3 camLeaderPos = transform.position;
			camLeaderPos.y = 0;
			Vector3 pcPos = pc.transform.position;
			pcPos.y = 0;
			_factor = 1;

			// Positive when the leader is in front of the player's facing direction; both
			// positions are flattened to y 0.
			float dot = Vector3.Dot(pc.transform.forward, (camLeaderPos - pcPos).normalized);
			float dist = Vector3.Distance(pcPos, camLeaderPos);
			// When both are on the same waypoint set and loop and the player is past the leader's
			// waypoint, the leader speeds up by 1.5 and its child is pushed ahead by the gap plus
			// minDTP.
			if (pc.GetWaypointsName() == _splineInputSimple.waypointsName && pc.racePlayerInfo.curLoop == _splineInputSimple.loop && pc.GetCurrentWaypointIndex() > _splineInputSimple.currentWaypointIndex)
			{
				_factor = 1.5f;
				if (dist > 0.3f)
				{
					targetZ = dist+minDTP;
				}
			}
			else
			{
				// Otherwise the gap decides. Under minDTP, or with the leader behind the player,
				// the factor is 1.2; up to 0.3 beyond minDTP it stays 1; further out it drops to
				// 0.8 and the child is pulled back by the excess. For example, minDTP 1 and a gap
				// of 2 give 0.8 and a targetZ of -0.7.
				float dtp = minDTP+0.3f;
				if (dist < minDTP || dot < 0)
				{
					_factor = 1.2f;
				}
				else if (minDTP <= dist && dist <= dtp)
				{
					_factor = 1f;
				}
				else if (dist > dtp)
				{
					_factor = 0.8f;
					targetZ = -(dist-dtp);
				}
			}

			PlayerState state = pc.playerState;

			float motorSpeed = pc.GetMotorSpeed();
			Vector3 motorVel = pc.GetMotorVelocity();
			if (!pc.IsGrounded())
			{
				motorVel.y = 0;
			}
			float curSpeed = motorVel.magnitude;

			float speed;
			// Above 0.1, the motor's own speed value is used; below it, the measured near-zero
			// speed, so a stalled player stops the leader too.
			if (curSpeed > 0.1f)
			{
				speed = motorSpeed;
			}
			else
			{
				speed = curSpeed;
			}
			
			speed *= _factor;
			CollisionFlags flag = pc.GetMotorCollisionFlag();

			// Zero speed, these states, or a pure side collision halt the leader.
			if (speed == 0f || state == PlayerState.Climbing || state == PlayerState.ObstacleStay 
			    || state == PlayerState.FinishRaceWin || state == PlayerState.FinishRaceWin
			    || flag == CollisionFlags.Sides)
			{
				_motor.movement.maxForwardSpeed = 0f;
				_isStopped = true;
			}
			else if (_isStopped)
			{
				_motor.movement.maxForwardSpeed = speed;
				_isStopped = false;
			}
			else
			{
				_motor.movement.maxForwardSpeed = speed;
			}

			// Once StartRun has been called and the player has just started, the player's speed is
			// projected onto the leader's heading: 10 units at 60 degrees off gives 5.
			if (_isStartRun && pc.racePlayerInfo.isJustStart)
			{
				float startAngle = Vector3.Angle(pc.transform.forward, transform.forward);
				_motor.movement.maxForwardSpeed = Mathf.Abs(curSpeed * Mathf.Cos((startAngle*Mathf.Deg2Rad)));
				_motor.inputMoveDirection = transform.forward;
			}
		}
		else if (hostInfo.totalPlayerCount > 1)
		{
			// Outside a race with several players, a leader that drifts 1.2 or more from its
			// InitPos position is stopped.
			float dist = Vector3.Distance(transform.position, _oldPos);
			if (dist >= 1.2f)
			{
				StopCamLeaderRunImmediate();
			}
		}
		
		// 相机上下值
		float camLeaderY = _camLeader.localPosition.y;
		if (pc.isOffBoard)
		{
			// Off the board, the child rises and falls with 1.1 times the player's vertical speed.
			// If that would take it more than 0.2 below its default height, it eases back instead.
			float leapY = camLeaderY + pc.GetMotorVelocity().y * 1.1f * Time.deltaTime;
			
			if (leapY < defaultCamLeaderPos.y - 0.2f)
			{
				leapY = Mathf.Lerp(camLeaderY, defaultCamLeaderPos.y, _camLeaderDamping * Time.deltaTime);
			}
			
			camLeaderY = leapY;
		}
		else
		{
			camLeaderY = Mathf.Lerp(camLeaderY, _camLeaderPos.y, _camLeaderDamping * Time.deltaTime);
		}
		
		// 相机左右值
		float camLeaderX = _camLeader.localPosition.x;
		camLeaderX = Mathf.Lerp(camLeaderX, _camLeaderPos.x, _camLeaderDamping * Time.deltaTime);
		
		// 相机前后值
		float camLeaderZ = _camLeader.localPosition.z;
		camLeaderZ = Mathf.Lerp(camLeaderZ, _camLeaderPos.z, _camLeaderDamping * Time.deltaTime);

		Vector3 localPos = _camLeader.transform.localPosition;
		localPos.x = camLeaderX;
		localPos.y = camLeaderY;
		localPos.z = camLeaderZ;
		
		// Mid-race, the z offset eases toward targetZ at 2 × deltaTime, replacing the ease toward
		// _camLeaderPos.z.
		if (pc.racePlayerInfo.isStart && !pc.racePlayerInfo.isJustStart && !pc.racePlayerInfo.isFinish)
		{
			camLeaderZ = _camLeader.localPosition.z;
			camLeaderZ = Mathf.Lerp(camLeaderZ, targetZ, 2 * Time.deltaTime);

			localPos.z = camLeaderZ;
		}
		
		_camLeader.transform.localPosition = localPos;
		
		// A gap of more than 10 waypoints on the same set and loop snaps the leader to the player,
		// keeping its height.
		if (pc.GetWaypointsName() == _splineInputSimple.waypointsName && pc.racePlayerInfo.curLoop == _splineInputSimple.loop &&
		    Mathf.Abs(pc.GetCurrentWaypointIndex() - _splineInputSimple.currentWaypointIndex) > 10)
		{
			Debug.Log("hahahahah diff is so big");
			ForceFollowPlayer(true);
		}
	}
	
	void Update_abc()
	{
		if (pauseUpdate)
		{
			return;
		}
		
		PlayerController pc = RaceScene.getInstance().GetYourPlayerController();
		RaceInfo hostInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
		
		if (hostInfo.raceState == RaceState.Racing || hostInfo.raceState == RaceState.RaceEnd)
		{
			_motor.isCamLeader = true;
			
			float motorSpeed = pc.GetMotorSpeed();
			Vector3 motorVel = pc.GetMotorVelocity();
			if (!pc.IsGrounded())
			{
				motorVel.y = 0;
			}
			float curSpeed = motorVel.magnitude;
			
			float speed;
			// Uses the motor's speed value only when it exceeds the measured speed by at least 1
			// and the player is moving; otherwise it uses the measured speed.
			if (motorSpeed-curSpeed >= 1f && curSpeed > 0.01f)
			{
				speed = motorSpeed;
			}
			else
			{
				speed = curSpeed;
			}
			_motor.movement.maxForwardSpeed = speed;
		}
	}
	
	void LateUpdate()
	{
	}
	
	public void RunFollowWP()
	{
		_splineInputSimple.StartRun(0, 3, _height);
	}
	
	public void StopCamLeaderRunImmediate()
	{
		_splineInputSimple.StopRun();
	}
	
	public void StopCamLeaderRun(bool isFinishLoop)
	{
		_isFinishLoop = isFinishLoop;
		if (isFinishLoop)
		{
			// After a finished loop, the stop is delayed by TIME_FINISH_LINE seconds, so the
			// leader keeps running meanwhile.
			StartCoroutine(StopRun());
		}
		else
		{
			_splineInputSimple.StopRun();
		}
	}
	
	IEnumerator StopRun()
	{
		yield return new WaitForSeconds(DalsarexConstant.TIME_FINISH_LINE);
		_splineInputSimple.StopRun();
	}
	
	public void InitPos(GameObject player, SplinePathWaypoints wpParent, int currentWaypointIndex)
	{
		playerGo = player;
		if (_splineInputSimple == null)
		{
			_splineInputSimple = GetComponent<SplineInputSimple>();
		}
		_splineInputSimple.SetWaypointsName(wpParent, true, currentWaypointIndex);
		// Starts 2 units above the given waypoint with that waypoint's rotation; the index must be
		// valid for waypointList. _oldPos records this spot for the drift check in Update.
		transform.position = _splineInputSimple.waypointList[currentWaypointIndex].transform.position + Vector3.up * 2;
		transform.rotation = _splineInputSimple.waypointList[currentWaypointIndex].transform.rotation;
		_oldPos = transform.position;
	}
	
	public void StartRun()
	{
		_isStartRun = true;
	}
	
	/// <summary>
	/// Sets the target that Update eases the child toward; ResetCamLeaderPos restores the values
	/// from Awake.
	/// </summary>
	public void SetCamLeaderPos(Vector3 value)
	{
		_camLeaderPos = value;
	}
	
	public void SetCamLeaderDamping(float value)
	{
		_camLeaderDamping = value;
	}
	
	public void ResetCamLeaderPos()
	{
		_camLeaderPos = defaultCamLeaderPos;
		_camLeaderDamping = defaultCamLeaderDamping;
	}
	
	public void ForceFollowPlayer(bool ignoreY)
	{
		PlayerController pc = RaceScene.getInstance().GetYourPlayerController();
		if (ignoreY)
		{
			Vector3 pos = pc.transform.position;
			pos.y = transform.position.y;
			transform.position = pos;
		}
		else
		{
			transform.position = pc.transform.position;
		}
		transform.rotation = pc.transform.rotation;
		// Syncs the spline index so the run continues from the player's waypoint.
		_splineInputSimple.currentWaypointIndex = pc.GetCurrentWaypointIndex();
	}
	
	public void SetMotorMaxSpeed(float motorSpeed)
	{
		_motor.movement.maxForwardSpeed = motorSpeed;
	}
	
	public void SetIgnoreGravity(bool isIgnore)
	{
		_motor.ignoreGravity = isIgnore;
	}

	public bool MoveToWaypoint(Vector3 waypointPos)
	{
		return _splineInputSimple.MoveToWaypoint(waypointPos);
	}

	public float GetMotorSpeed()
	{
		return _motor.movement.maxForwardSpeed;
	}

	public float GetFactor()
	{
		// Returns the last factor chosen during a race; it is not reset outside one.
		return _factor;
	}
}
