/*
 * Drives a friend character that holds the lose pose until ReadyFly launches it. Once launched, it
 * flies along a random direction while slowing down, and it is deactivated after marioDuration
 * seconds. Separately, a fall lasting over 5 seconds without a landing switches off its motor and
 * controller and puts it back at wpPos.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class PlayerFriendController : MonoBehaviour
{
	public Animator animator;

	private CharacterMotor _motor;

	private CharacterController _controller;

	[HideInInspector]
	public Vector3 wpPos;

	private float _fallTime;

	private bool _isFlying;

	private Vector3 marioDirection;

	private float marioSpeed;

	private float marioTime;

	private float marioDuration;

	private void Start()
	{
		_motor = GetComponent<CharacterMotor>();
		_controller = GetComponent<CharacterController>();
		animator.Play("FinishRaceLose");
		animator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, 20);
	}

	private void Update()
	{
		DoFly();
	}

	private void LateUpdate()
	{
		// _fallTime stays 0 until OnFall runs, so only a fall arms this reset; OnLand disables the
		// motor, which also ends the check.
		if (_motor.enabled && _fallTime != 0f && Time.time - _fallTime > 5f)
		{
			_motor.enabled = false;
			_controller.enabled = false;
			base.transform.position = wpPos;
		}
	}

	private void OnFall()
	{
		_fallTime = Time.time;
	}

	private void OnLand()
	{
		_motor.enabled = false;
		_controller.enabled = false;
	}

	public void ReadyFly(Transform playerTrans)
	{
		animator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, 24);
		animator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_HIT03);
		_isFlying = true;
		marioDuration = 2f;
		Vector3 vector = new Vector3(360f, 0f, 0f);
		float num = UnityEngine.Random.Range(0, 100);
		if (0f < num && num < 33f)
		{
			vector = new Vector3(0f, 360f, 0f);
		}
		else if (33f <= num && num < 66f)
		{
			vector = new Vector3(0f, 0f, 360f);
		}
		int num2 = 1;
		// Random.Range(0, 100) gives 0 to 99, so 75 of 100 draws flip the sideways push toward
		// playerTrans's left.
		if (UnityEngine.Random.Range(0, 100) < 75)
		{
			num2 = -1;
		}
		// Right 3 to 7 (signed), up 2 to 4, forward 3 to 7; normalizing keeps only the direction.
		Vector3 vector2 = (float)(UnityEngine.Random.Range(3, 8) * num2) * playerTrans.right + (float)UnityEngine.Random.Range(2, 5) * playerTrans.up + (float)UnityEngine.Random.Range(3, 8) * playerTrans.forward;
		marioDirection = vector2.normalized;
		marioSpeed = UnityEngine.Random.Range(15, 25);
		marioTime = 0f;
		Quaternion end = Quaternion.LookRotation(marioDirection);
		base.transform.DORotateQuaternion(end, marioDuration).SetLoops(-1).SetEase(Ease.OutExpo);
	}

	public bool DoFly()
	{
		if (_isFlying)
		{
			base.transform.position += marioSpeed * marioDirection * Time.deltaTime;
			// Slows by 2 units per second every second: a launch at 20 ends near 16 after the
			// 2-second flight.
			marioSpeed -= 2f * Time.deltaTime;
			marioTime += Time.deltaTime;
			if (marioTime >= marioDuration)
			{
				base.gameObject.SetActive(false);
				return true;
			}
			return false;
		}
		return false;
	}

}
