/*
 * Moves the object back to its local origin, fires Excute on every child Animator, waits delay
 * seconds, tweens to the given position over duration, and plays the EffectLife when it arrives.
 */
using UnityEngine;
using System.Collections;

public class StaminaMoveEffect : MonoBehaviour 
{
	public float delay;
	public float duration;

	private GrahpicAniSettle settle;

	public EffectLife effect;

	public const float totalTime = 1.5f;

	void Awake()
	{
		settle = GetComponent<GrahpicAniSettle> ();
	}

	private void Excute(Vector3 pos)
	{
		transform.localPosition = Vector3.zero;

		// GetComponentsInChildren also returns this object's own Animator and skips inactive
		// children.
		Animator[] ani = GetComponentsInChildren<Animator> ();
		foreach (var v in ani)
		{
			v.SetTrigger ("Excute");
		}
		StartCoroutine (DelayExcute (pos));
	}

	private IEnumerator DelayExcute(Vector3 pos)
	{
		yield return new WaitForSeconds (delay);
		settle.DoTweenPosAni (pos, duration, OnEffectPlay);
	}

	void OnEffectPlay()
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive (true);
		}

		effect.PlayEffect ();

	}
}
