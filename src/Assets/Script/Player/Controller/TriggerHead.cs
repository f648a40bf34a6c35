/*
 * Forwards climb contacts to the player. When a collider tagged as a special-pass trigger enters,
 * its ClimbTrigger's id, climb point and fail flag go to PlayerClimb on the PlayerController taken
 * from the assigned player transform.
 */
using UnityEngine;

public class TriggerHead : MonoBehaviour {
    public Transform player;
    PlayerController playerController;

    void Awake() {
        if (player) {
            playerController = player.GetComponent<PlayerController>();
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag(DalsarexConstant.TAG_SPECIAL_PASS_TRIGGER)) {
            ClimbTrigger climbTrigger = other.transform.GetComponent<ClimbTrigger>();
            playerController.PlayerClimb(climbTrigger.GetGenerateId(), climbTrigger.locClimbPoint, climbTrigger.isFailPass);
        }
    }
}
