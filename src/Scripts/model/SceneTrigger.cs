/*
 * Turns the object's box collider into a trigger and forwards message to the race scene when a
 * race player enters it. With isPlayer set, only an entrant whose PlayerController has isPlayer
 * true counts.
 */
using UnityEngine;

public class SceneTrigger : MonoBehaviour {

    public string message;
    public bool isPlayer;

    private BoxCollider _boxCollider;

    /// <summary>
    /// Without a BoxCollider nothing is changed, and the collider keeps its own trigger setting.
    /// </summary>
    void Start() {
        _boxCollider = GetComponent<BoxCollider>();
        if (_boxCollider != null) {
            _boxCollider.isTrigger = true;
        }
        
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER)) {
            if (isPlayer) {
                PlayerController pc = other.GetComponent<PlayerController>();
                if (pc.isPlayer) {
                    RaceScene.getInstance().SendMessageToScene(message);
                    
                }
            }
            else {
                RaceScene.getInstance().SendMessageToScene(message);
            }
        }

    }

}
