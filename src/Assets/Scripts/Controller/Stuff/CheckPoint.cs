/*
 * Hides the clock when the race's treasure type is Box. The first racer to enter the checkpoint is
 * reported to RaceScene, and the checkpoint then deactivates itself so it fires only once.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    public GameObject clock;
    public CheckPoint()
    {
    }

    // Use this for initialization
    void Start()
    {
        RaceInfo raceInfo = RaceScene.getInstance().raceInfo;
        if (raceInfo.treasureType == TreasureSpaceType.Box)
        {
            clock.SetActive(false);
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            PlayerController player = other.gameObject.GetComponent<PlayerController>();
            
            // Any racer with the player tag triggers it, not only the local player.
            RaceScene.getInstance().TriggerCheckpoint(player);
            gameObject.SetActive(false);
        }
    }
}
