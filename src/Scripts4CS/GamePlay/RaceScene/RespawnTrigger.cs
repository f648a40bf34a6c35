/*
 * Sends any collider tagged as a race player that enters this trigger to its PlayerController's
 * platform respawn.
 */
using UnityEngine;

public class RespawnTrigger : MonoBehaviour {
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag (DalsarexConstant.TAG_RACE_PLAYER)) {
			PlayerController pc = other.gameObject.GetComponent<PlayerController>();
			pc.Respawn4Platform();
		}
	}
}
