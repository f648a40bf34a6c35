/*
 * Each frame Update either runs the climb steps or builds a velocity from inputMoveDirection plus
 * ApplyGravityAndJumping, moves by it, then calls UpdateGround to snap onto the ground and set
 * grounded. Jumping and gravity read grounded as UpdateGround left it in the previous frame, and
 * UpdateGround resets the jump state on landing, so the two work in turns through that flag. Climb
 * flags and inputs are set from outside, and the motor answers through SendMessage.
 */
using System;
using UnityEngine;

// The game's version of the Standard Assets CharacterMotor: moves its object along inputMoveDirection at
// movement.maxForwardSpeed with gravity, double jumps, air sliding, climbing and flying along the waypoints
// (isFixedFollowWP), and tells its object OnJump1st/OnJump2nd/OnJumpApex/OnAirSlide/OnFall/OnLand.
// The ground is the nearest Ground/Platform/Board collider below the object.
public class CharacterMotor : MonoBehaviour
{
	[Serializable]
	public class CharacterMotorMovement
	{
		public float maxForwardSpeed = 3f;
		public float gravity = 10f;
		public float airSlideGravity = 2f;
		public float maxFallSpeed = 20f;
		public float climbSpeed = 2f;
		public float climbHeightFix = 0f;

		[NonSerialized] public CollisionFlags collisionFlags;
		[NonSerialized] public Vector3 velocity;
		// how far the object moved over the ground in the last frame
		[NonSerialized] public float moveDistance;
	}

	[Serializable]
	public class CharacterMotorJumping
	{
		public bool enabled = true;
		public float baseHeight = 1f;
		public int maxJumpCount = 2;

		[NonSerialized] public int jumpCount;
		[NonSerialized] public bool isJumping;
		[NonSerialized] public bool isReachApex;
	}

	public CharacterMotorMovement movement = new CharacterMotorMovement();
	public CharacterMotorJumping jumping = new CharacterMotorJumping();

	[NonSerialized] public Vector3 inputMoveDirection = Vector3.zero;
	[NonSerialized] public bool inputJump = false;
	[NonSerialized] public bool inputAirSlide = false;

	[NonSerialized] public bool grounded = false;
	/// <summary>
	/// Height over the ground hit by the ray, 0 once snapped, -1 when nothing is hit.
	/// </summary>
	[NonSerialized] public float distanceToGround = -1;

	[NonSerialized] public bool isForceJump = false;
	[NonSerialized] public bool isFallJump = false;
	[NonSerialized] public bool ignoreGravity = false;
	[NonSerialized] public bool isCamLeader = false;
	[NonSerialized] public bool isFixedFollowWP = false;

	[NonSerialized] public bool isClimb = false;
	[NonSerialized] public bool isClimbHang = false;
	[NonSerialized] public bool isClimbUp = false;
	[NonSerialized] public bool isClimbFoward = false;
	[NonSerialized] public float firstClimbDelta = 0;
	[NonSerialized] public float climbTargetPosY = 0;

	// how close above the ground still counts as standing on it
	public float bpSkinWidth = 0.08f;

	private const float RAY_START_UP = 1f;
	private const float RAY_LENGTH = 50f;

	private int _groundMask;
	private CharacterController _controller;
	private bool _lastInputJump = false;
	private bool _isAirSliding = false;

	void Awake()
	{
		_groundMask = LayerBit("Ground") | LayerBit("Platform") | LayerBit("Board");
		_controller = GetComponent<CharacterController>();
	}

	static int LayerBit(string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		// NameToLayer gives -1 for a missing layer, which then adds no bit to the mask.
		return layer < 0 ? 0 : 1 << layer;
	}

	void Update()
	{
		float dt = Time.deltaTime;
		Vector3 oldPos = transform.position;

		if (isClimb)
		{
			UpdateClimb(dt);
		}
		else
		{
			Vector3 dir = inputMoveDirection;
			if (!isFixedFollowWP)
			{
				dir.y = 0;
			}
			// Normalizing makes the speed independent of the input length: (3,0,4) becomes
			// (0.6,0,0.8) times 3, so (1.8,0,2.4).
			Vector3 desired = dir == Vector3.zero ? Vector3.zero : dir.normalized * movement.maxForwardSpeed;
			if (isFixedFollowWP)
			{
				movement.velocity = desired;
			}
			else
			{
				movement.velocity.x = desired.x;
				movement.velocity.z = desired.z;
				ApplyGravityAndJumping(dt);
			}
			if (_controller != null)
				_controller.Move(movement.velocity * dt);
			else
				transform.position += movement.velocity * dt;
		}

		UpdateGround();

		Vector3 delta = transform.position - oldPos;
		// Only horizontal movement counts, so jumps and ground snapping add nothing to
		// moveDistance.
		delta.y = 0;
		movement.moveDistance = delta.magnitude;
	}

	void ApplyGravityAndJumping(float dt)
	{
		// A jump starts on the press only, so holding the button does not repeat it.
		bool jumpDown = inputJump && !_lastInputJump;
		_lastInputJump = inputJump;

		if (jumpDown && jumping.enabled &&
			(grounded || isForceJump || isFallJump || jumping.jumpCount < jumping.maxJumpCount))
		{
			// From the ground the count restarts at 1, and in the air it rises. With maxJumpCount
			// 2, a ground jump allows one air jump, and walking off an edge (count 0 since
			// landing) allows two.
			jumping.jumpCount = grounded ? 1 : jumping.jumpCount + 1;
			jumping.isJumping = true;
			jumping.isReachApex = false;
			isFallJump = false;
			_isAirSliding = false;
			// Clearing grounded lets the jump velocity get past the early return below and take
			// gravity in this same frame.
			grounded = false;
			// This is the speed needed to rise baseHeight under gravity: with 1 and 10 it is the
			// square root of 20, about 4.47.
			movement.velocity.y = Mathf.Sqrt(2 * jumping.baseHeight * movement.gravity);
			SendMessage(jumping.jumpCount == 1 ? "OnJump1st" : "OnJump2nd", SendMessageOptions.DontRequireReceiver);
		}

		if (grounded || ignoreGravity)
		{
			if (ignoreGravity)
			{
				movement.velocity.y = 0;
			}
			return;
		}

		float gravity = movement.gravity;
		if (inputAirSlide && movement.velocity.y <= 0)
		{
			gravity = movement.airSlideGravity;
			if (!_isAirSliding)
			{
				_isAirSliding = true;
				SendMessage("OnAirSlide", SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			_isAirSliding = false;
		}

		// Falling speed is capped: at 60 frames per second, gravity 10 takes about 0.17 off per
		// frame until it reaches -20.
		movement.velocity.y = Mathf.Max(movement.velocity.y - gravity * dt, -movement.maxFallSpeed);

		if (jumping.isJumping && !jumping.isReachApex && movement.velocity.y <= 0)
		{
			jumping.isReachApex = true;
			SendMessage("OnJumpApex", SendMessageOptions.DontRequireReceiver);
		}
	}

	// Hang on the wall, pull up to climbTargetPosY, then step forward over it.
	void UpdateClimb(float dt)
	{
		movement.velocity = Vector3.zero;
		if (isClimbUp)
		{
			// The step never passes climbTargetPosY; once there or above, dy is not positive and
			// the climber stands still.
			float dy = Mathf.Min(movement.climbSpeed * dt, climbTargetPosY - transform.position.y);
			if (dy > 0)
			{
				transform.position += Vector3.up * dy;
				firstClimbDelta += dy;
			}
		}
		else if (isClimbFoward)
		{
			Vector3 dir = inputMoveDirection == Vector3.zero ? transform.forward : inputMoveDirection;
			dir.y = 0;
			Vector3 step = dir.normalized * movement.climbSpeed * dt;
			transform.position += step;
			firstClimbDelta += step.magnitude;
		}
	}

	void UpdateGround()
	{
		if (isClimb) return; // on the wall: neither on the ground nor falling
		bool wasGrounded = grounded;
		RaycastHit hit;
		bool found = Physics.Raycast(transform.position + Vector3.up * RAY_START_UP, -Vector3.up, out hit, RAY_LENGTH, _groundMask);
		float dtg = found ? hit.distance - RAY_START_UP : -1;

		movement.collisionFlags = CollisionFlags.None;
		// Snapping needs the ground within bpSkinWidth and no upward speed, so a rising jump is
		// never pulled down and flying along waypoints never counts as grounded.
		if (found && dtg <= bpSkinWidth && movement.velocity.y <= 0 && !isFixedFollowWP && !isClimb)
		{
			// dtg can be negative, so this lifts as well as lowers: a hit at 1.05 moves down 0.05,
			// a hit at 0.9 moves up 0.1.
			transform.position -= Vector3.up * dtg;
			dtg = 0;
			movement.velocity.y = 0;
			movement.collisionFlags = CollisionFlags.Below;
			grounded = true;
		}
		else
		{
			grounded = false;
		}
		distanceToGround = found ? Mathf.Max(dtg, 0) : -1;

		if (grounded && !wasGrounded)
		{
			jumping.jumpCount = 0;
			jumping.isJumping = false;
			jumping.isReachApex = false;
			_isAirSliding = false;
			SendMessage("OnLand", SendMessageOptions.DontRequireReceiver);
		}
		else if (!grounded && wasGrounded && !jumping.isJumping)
		{
			// OnFall is sent only when the ground is left without a jump, such as walking off an
			// edge.
			SendMessage("OnFall", SendMessageOptions.DontRequireReceiver);
		}
	}
}
