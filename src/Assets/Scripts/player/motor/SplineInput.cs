using System;
using System.Collections.Generic;
using UnityEngine;

// Steers a racer along its track while it races: turns it toward the current waypoint, moves on when it passes
// that waypoint, and plays the waypoint's events on the PlayerController (curve QTE, flying along the waypoints,
// obstacle triggers, guides, teleports).
public class SplineInput : MonoBehaviour
{
	[NonSerialized] public SplinePathWaypoints waypointParent;
	[NonSerialized] public string waypointsName;
	[NonSerialized] public List<AIWaypoint> waypointList = new List<AIWaypoint>();
	[NonSerialized] public List<SplineKeyInfo> keyInfoList = new List<SplineKeyInfo>();
	[NonSerialized] public int currentWaypointIndex;
	[NonSerialized] public int currentKeyWaypointIndex;
	// the lap of the track the racer is on, from 1
	[NonSerialized] public int wpLoopCount = 1;
	// path distance finished up to the previous waypoint, over all laps
	[NonSerialized] public float totalDist;

	public float reachDistance = 0.5f;

	private CharacterMotor _motor;
	private PlayerController _playerController;
	private float _lapBaseDist;
	private bool _hasMoveTarget;
	private Vector3 _moveTarget;

	void Awake()
	{
		_motor = GetComponent<CharacterMotor>();
		_playerController = GetComponent<PlayerController>();
	}

	public void SetWaypointsName(SplinePathWaypoints wpParent, int wpIndex, int keyWpIndex)
	{
		waypointParent = wpParent;
		waypointsName = wpParent.name;
		waypointList = wpParent.allWpGoList;
		keyInfoList = wpParent.keyInfoList;
		currentWaypointIndex = wpIndex;
		currentKeyWaypointIndex = keyWpIndex;
		wpLoopCount = 1;
		_lapBaseDist = 0;
		UpdateTotalDist();
	}

	public AIWaypoint GetWaypointByIndex(int index)
	{
		return waypointList[index % waypointList.Count];
	}

	// Walks to pos (before the start); true once there.
	public bool MoveToWaypoint(Vector3 pos)
	{
		_moveTarget = pos;
		_hasMoveTarget = !IsNear(pos);
		if (_hasMoveTarget)
		{
			Steer(pos, false);
		}
		return !_hasMoveTarget;
	}

	public float GetDistanceToPrevWp()
	{
		if (waypointList.Count == 0 || currentWaypointIndex == 0)
		{
			return 0;
		}
		return Vector3.Distance(waypointList[currentWaypointIndex - 1].transform.position, transform.position);
	}

	// Puts the racer diff above the key waypoint, facing along the track.
	public void PutPlayerToKeyWp(int keyWpIndex, Vector3 diff)
	{
		if (keyInfoList.Count == 0)
		{
			return;
		}
		keyWpIndex %= keyInfoList.Count;
		SplineKeyInfo keyInfo = keyInfoList[keyWpIndex];
		currentKeyWaypointIndex = keyWpIndex;
		currentWaypointIndex = keyInfo.startIndex;
		UpdateTotalDist();

		transform.position = keyInfo.position + diff;
		Vector3 next = GetWaypointByIndex(keyInfo.startIndex + 1).transform.position - keyInfo.position;
		next.y = 0;
		if (next != Vector3.zero)
		{
			transform.rotation = Quaternion.LookRotation(next);
		}
		if (_motor != null)
		{
			_motor.movement.velocity = Vector3.zero;
		}
	}

	void Update()
	{
		if (waypointList == null || waypointList.Count == 0)
		{
			return;
		}

		if (_hasMoveTarget)
		{
			if (IsNear(_moveTarget))
			{
				_hasMoveTarget = false;
				_motor.inputMoveDirection = Vector3.zero;
			}
			else
			{
				Steer(_moveTarget, false);
			}
			return;
		}

		RacePlayerInfo info = _playerController != null ? _playerController.racePlayerInfo : null;
		if (info == null || !info.isStart || info.isFinish)
		{
			return;
		}

		// several waypoints can be passed in one frame
		for (int i = 0; i < waypointList.Count && IsPassed(currentWaypointIndex); i++)
		{
			int reached = currentWaypointIndex;
			if (!NextWaypoint())
			{
				break;
			}
			ReachWaypoint(waypointList[reached]);
		}

		Steer(waypointList[currentWaypointIndex].transform.position, _motor.isFixedFollowWP);
	}

	bool IsNear(Vector3 pos)
	{
		Vector3 d = pos - transform.position;
		d.y = 0;
		return d.magnitude <= reachDistance;
	}

	// Near it, or already beyond it along the track.
	bool IsPassed(int index)
	{
		Vector3 wpPos = waypointList[index].transform.position;
		if (IsNear(wpPos))
		{
			return true;
		}
		if (index == 0)
		{
			return false;
		}
		Vector3 segment = wpPos - waypointList[index - 1].transform.position;
		Vector3 toWp = wpPos - transform.position;
		segment.y = 0;
		toWp.y = 0;
		return Vector3.Dot(segment, toWp) < 0;
	}

	void Steer(Vector3 target, bool followY)
	{
		Vector3 dir = target - transform.position;
		Vector3 flat = dir;
		flat.y = 0;
		if (flat != Vector3.zero)
		{
			transform.rotation = Quaternion.LookRotation(flat);
		}
		if (!followY)
		{
			dir = flat;
		}
		_motor.inputMoveDirection = dir == Vector3.zero ? transform.forward : dir.normalized;
	}

	// Moves the target on; false at the end of a track that does not loop.
	bool NextWaypoint()
	{
		int next = currentWaypointIndex + 1;
		if (next >= waypointList.Count)
		{
			if (!waypointParent.isLoop)
			{
				return false;
			}
			next = 0;
			wpLoopCount++;
			_lapBaseDist += waypointParent.totalDistance;
		}
		currentWaypointIndex = next;
		int passed = next - 1;
		if (passed >= 0 && currentKeyWaypointIndex + 1 < keyInfoList.Count && keyInfoList[currentKeyWaypointIndex + 1].startIndex <= passed)
		{
			currentKeyWaypointIndex++;
			OnKeyWaypoint();
		}
		else if (next == 0)
		{
			currentKeyWaypointIndex = 0;
			OnKeyWaypoint();
		}
		UpdateTotalDist();
		return true;
	}

	void UpdateTotalDist()
	{
		totalDist = _lapBaseDist + (currentWaypointIndex > 0 ? waypointParent.GetDistanceFromStart(currentWaypointIndex - 1) : 0);
	}

	// The player sees the obstacles of the next key waypoints; those well behind are hidden.
	void OnKeyWaypoint()
	{
		if (!_playerController.isPlayer)
		{
			return;
		}
		ObstacleManager obsMgr = SingletonBase<ObstacleManager>.getInstance();
		obsMgr.ShowObsWithKeyWp(currentKeyWaypointIndex + 2, waypointsName);
		if (currentKeyWaypointIndex >= 2)
		{
			obsMgr.HideObsWithKeyWp(currentKeyWaypointIndex - 2, waypointsName);
		}
	}

	void ReachWaypoint(AIWaypoint wp)
	{
		PlayerController pc = _playerController;
		CurveInfo curve = wp.curve;
		if (curve.curveQTEUIOn)
		{
			pc.ShowCurveQTEUI(wp);
		}
		if (curve.curveQTEOn)
		{
			pc.StartCurveQTE(wp);
		}
		if (curve.curveQTEOff)
		{
			pc.EndCurveQTE();
		}
		if (curve.curveQTEUIOff)
		{
			pc.HideCurveQTEUI(wp);
		}

		if (wp.fixedFollowWP)
		{
			if (!_motor.isFixedFollowWP)
			{
				pc.StartFollowY(wp.speedFollowWP > 0 ? wp.speedFollowWP : pc.GetMotorSpeed());
			}
		}
		else if (_motor.isFixedFollowWP)
		{
			pc.EndFollowY();
		}

		if (pc.isPlayer)
		{
			if (wp.useTrigger && wp.triggerInfo.IsTurnOn())
			{
				wp.triggerInfo.lastTriggerTime = Time.time;
				SingletonBase<WpTriggerController>.getInstance().GenObstacle(currentWaypointIndex, currentKeyWaypointIndex, wp.triggerInfo);
			}
			if (wp.guideId > 0)
			{
				GuideManager.getInstance().ShowGuide(wp.guideId);
			}
		}

		if (wp.teleportKeyWpIndex > 0)
		{
			PutPlayerToKeyWp(wp.teleportKeyWpIndex, Vector3.up);
		}
	}
}
