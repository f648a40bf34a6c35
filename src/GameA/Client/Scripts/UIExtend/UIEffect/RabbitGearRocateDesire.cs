/*
 * Fires the Play trigger on this object's Animator, which is fetched and cached on the first call.
 */
using UnityEngine;

public class RabbitGearRocateDesire : MonoBehaviour {

	private Animator animator;

	private void PlayGearAni()
	{
		if (animator == null)
		{
			animator = GetComponent<Animator> ();
		}
		animator.SetTrigger ("Play");
	}
}
