using UnityEngine;

// The game's version of the Standard Assets SmoothFollow: keeps the camera `distance` behind and `height` above
// its target (turned rotateAngle degrees about the target's up axis) and looks at the followed player.
public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10.0f;
	public float height = 5.0f;
	public float rotateAngle = 0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

	// only turn toward the player, stay in place
	[System.NonSerialized] public bool justLookAt = false;

	private Transform _lookTarget;
	private Vector3 _lookDelta;
	private bool _isFollowing = false;

	public void SetTarget(Transform t, Transform player, Vector3 deltaPos)
	{
		target = t;
		_lookTarget = player;
		_lookDelta = deltaPos;
	}

	public void StartFollow()
	{
		_isFollowing = true;
	}

	public void EndFollow()
	{
		_isFollowing = false;
	}

	public void LookAtTarget(Vector3 pos)
	{
		transform.LookAt(pos);
	}

	// Moves to the new place at once.
	public void SetCamFollow(float dist, float height, float rotateAngle)
	{
		this.distance = dist;
		this.height = height;
		this.rotateAngle = rotateAngle;
		if (target != null)
		{
			Quaternion rotation = Quaternion.Euler(0, target.eulerAngles.y + rotateAngle, 0);
			Vector3 pos = target.position - rotation * Vector3.forward * distance;
			pos.y = target.position.y + height;
			transform.position = pos;
			LookAtPlayer();
		}
	}

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}

		if (_isFollowing && !justLookAt)
		{
			float wantedRotationAngle = target.eulerAngles.y + rotateAngle;
			float wantedHeight = target.position.y + height;

			float currentRotationAngle = transform.eulerAngles.y;
			float currentHeight = transform.position.y;

			currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
			currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

			Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
			Vector3 pos = target.position - currentRotation * Vector3.forward * distance;
			pos.y = currentHeight;
			transform.position = pos;
		}

		if (_isFollowing || justLookAt)
		{
			LookAtPlayer();
		}
	}

	void LookAtPlayer()
	{
		Transform lookAt = _lookTarget != null ? _lookTarget : target;
		transform.LookAt(lookAt.position + _lookDelta);
	}
}
