using System;
using System.Collections.Generic;
using UnityEngine;

// Runs an object along a track by itself: the camera leader (through its CharacterMotor) and moving obstacles
// (moved here at their own speed, `height` above the waypoints; isReverse runs them back toward the racers).
public class SplineInputSimple : MonoBehaviour
{
	[NonSerialized] public SplinePathWaypoints waypointParent;
	[NonSerialized] public string waypointsName;
	[NonSerialized] public List<AIWaypoint> waypointList = new List<AIWaypoint>();
	[NonSerialized] public int currentWaypointIndex;
	// the lap of the track, from 1
	[NonSerialized] public int loop = 1;

	public float reachDistance = 0.5f;

	private CharacterMotor _motor;
	private bool _isLoop;
	private bool _isReverse;
	private bool _followWpY;
	private bool _isRunning;
	private float _delay;
	private float _speed;
	private float _height;
	private bool _hasMoveTarget;
	private Vector3 _moveTarget;

	void Awake()
	{
		_motor = GetComponent<CharacterMotor>();
	}

	public void SetWaypointsName(SplinePathWaypoints wpParent, bool isLoop, int wpIndex, bool isReverse = false, bool followWpY = false)
	{
		waypointParent = wpParent;
		waypointsName = wpParent.name;
		waypointList = wpParent.allWpGoList;
		currentWaypointIndex = Mathf.Clamp(wpIndex, 0, Mathf.Max(0, waypointList.Count - 1));
		loop = 1;
		_isLoop = isLoop;
		_isReverse = isReverse;
		_followWpY = followWpY;
	}

	public void StartRun(float delay, float speed, float height)
	{
		_delay = delay;
		_speed = speed;
		_height = height;
		_isRunning = true;
		if (_motor != null)
		{
			_motor.movement.maxForwardSpeed = speed;
		}
	}

	public void StopRun()
	{
		_isRunning = false;
		_hasMoveTarget = false;
		if (_motor != null)
		{
			_motor.inputMoveDirection = Vector3.zero;
		}
	}

	// Walks to pos (before the start); true once there.
	public bool MoveToWaypoint(Vector3 pos)
	{
		_moveTarget = pos;
		_hasMoveTarget = !IsNear(pos);
		if (_hasMoveTarget)
		{
			Steer(pos, Time.deltaTime);
		}
		return !_hasMoveTarget;
	}

	void Update()
	{
		float dt = Time.deltaTime;
		if (_hasMoveTarget)
		{
			if (IsNear(_moveTarget))
			{
				_hasMoveTarget = false;
				if (_motor != null)
				{
					_motor.inputMoveDirection = Vector3.zero;
				}
			}
			else
			{
				Steer(_moveTarget, dt);
			}
			return;
		}

		if (!_isRunning || waypointList == null || waypointList.Count == 0)
		{
			return;
		}
		if (_delay > 0)
		{
			_delay -= dt;
			return;
		}

		for (int i = 0; i < waypointList.Count && IsPassed(currentWaypointIndex); i++)
		{
			if (!NextWaypoint())
			{
				StopRun();
				return;
			}
		}
		Steer(waypointList[currentWaypointIndex].transform.position + Vector3.up * _height, dt);
	}

	bool IsNear(Vector3 pos)
	{
		Vector3 d = pos - transform.position;
		if (_motor != null || !_followWpY)
		{
			d.y = 0;
		}
		return d.magnitude <= reachDistance;
	}

	// Near it, or already beyond it in the running direction.
	bool IsPassed(int index)
	{
		Vector3 wpPos = waypointList[index].transform.position + Vector3.up * _height;
		if (IsNear(wpPos))
		{
			return true;
		}
		int prev = _isReverse ? index + 1 : index - 1;
		if (prev < 0 || prev >= waypointList.Count)
		{
			return false;
		}
		Vector3 segment = waypointList[index].transform.position - waypointList[prev].transform.position;
		Vector3 toWp = wpPos - transform.position;
		segment.y = 0;
		toWp.y = 0;
		return Vector3.Dot(segment, toWp) < 0;
	}

	bool NextWaypoint()
	{
		int next = currentWaypointIndex + (_isReverse ? -1 : 1);
		if (next < 0 || next >= waypointList.Count)
		{
			if (!_isLoop)
			{
				return false;
			}
			next = _isReverse ? waypointList.Count - 1 : 0;
			loop++;
		}
		currentWaypointIndex = next;
		return true;
	}

	// With a motor: face the target and give the motor the way; without: move there at the run speed.
	void Steer(Vector3 target, float dt)
	{
		Vector3 dir = target - transform.position;
		Vector3 flat = dir;
		flat.y = 0;
		if (flat != Vector3.zero)
		{
			transform.rotation = Quaternion.LookRotation(flat);
		}
		if (_motor != null)
		{
			_motor.inputMoveDirection = flat == Vector3.zero ? transform.forward : flat.normalized;
			return;
		}
		if (!_followWpY)
		{
			target.y = transform.position.y;
		}
		transform.position = Vector3.MoveTowards(transform.position, target, _speed * dt);
	}
}
