/*
 * Counts laps when a racer crosses the finish line. A crossing counts only while the race state is
 * Racing or RaceEnd, and it never counts in Endless races. In PVP races only the local player and
 * racers that aren't network players are counted here.
 */
using UnityEngine;

using DG.Tweening;

public class FinishLineGo : MonoBehaviour
{
    public FinishLineGo()
    {
    }



    // Use this for initialization
    void Awake()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
            
            // Crossings in any other race state only write a log entry.
            if (raceInfo.raceState == RaceState.Racing || raceInfo.raceState == RaceState.RaceEnd)
            {
                PlayerController player = other.gameObject.GetComponent<PlayerController>();
                if (raceInfo.raceType != RaceType.Endless)
                {
                    if (raceInfo.raceType == RaceType.PVP)
                    {
                        // Network-controlled racers in PVP are skipped here.
                        if (player.isPlayer || !player.isPlayerNetwork)
                        {
                            player.FinishOneLoop();
                        }
                    }
                    else
                    {
                        player.FinishOneLoop();
                    }
                }
            }
            else
            {
                Debug.Log("trigger early");
            }
        }
    }
    
    void OnTriggerExit(Collider other)
    {

    }
}
