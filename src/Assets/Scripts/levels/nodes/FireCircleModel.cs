/*
 * Controls a fire ring obstacle whose flame effect shows only when the ring is on screen and near
 * the camera. The ring moves either in a loop from Start or once when a racer comes near. Each
 * frame Update runs the base update, the effect culling, the proximity trigger and DoMarioHit.
 * Contact follows the same checks as the other obstacles. A hit that lands grants god state,
 * records a failure and calls PlayerFireEffect on the racer.
 */
using UnityEngine;


public class FireCircleModel : ObstacleModelBase {
    public Renderer fireCircleRenderer;

    public GameObject effect;

    // Use this for initialization
    void Start () {
        // Looping rings begin moving as soon as the component starts.
        if (obPrefabData != null && obPrefabData.moveLoop == 1)
        {
            DoMovement();
        }
    }
	
	// Update is called once per frame
	void Update () {
        base.Update();

        // The effect turns off when the ring is off screen or at least 10 units from the main
        // camera; e.g. a visible ring 7 units away shows it, and one 12 units away does not.
        if (fireCircleRenderer.isVisible)
        {
            float distCamera = Vector3.Distance(transform.position, Camera.main.transform.position);
            if (distCamera < 10)
            {
                effect.SetActive(true);
            }
            else
            {
                effect.SetActive(false);
            }
        }
        else
        {
            effect.SetActive(false);
        }

        // Moving rings that do not loop call DoMovement when the nearest racer is closer than
        // moveTriggerDist, and the check repeats every frame while that holds.
        if (obPrefabData != null && obPrefabData.moveType != 0 && obPrefabData.moveLoop == 0)
        {
            float minDist = RaceScene.getInstance().DistMinToPlayer(transform.position);
            if (minDist < obPrefabData.moveTriggerDist)
                DoMovement();
        }

        DoMarioHit(false);
    }

    public override void InitObstacle()
    {
        HideObstacle();
    }

    public override void FinishGenObstacle()
    {
    }

    public override void ShowObstacle()
    {
        gameObject.SetActive(true);
        if (perfectIsOn)
            perfectTrigger.gameObject.SetActive(true);
        if (goodIsOn)
            goodTrigger.gameObject.SetActive(true);
    }

    public override void HideObstacle()
    {
        gameObject.SetActive(false);
        perfectTrigger.gameObject.SetActive(false);
        goodTrigger.gameObject.SetActive(false);
    }

    public override void ActiveObstacle()
    {

    }

    public override void DisableCollider()
    {
        return;
    }

    public override void SetLayer4Guide(int layerId)
    {
        return;
    }

    public override void MovementFinish()
    {
    }

    public override void MovementReverseFinish()
    {
    }

    public override void DoSoul()
    {
    }

    public override void ResetSoul()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
        {
            PlayerController pc = other.transform.parent.GetComponent<PlayerController>();
            if (!pc.racePlayerInfo.isStart)
                return;
            
            //Protect status, do nothing
            if (pc.IsHitProtect())
                return;

            //God  status, do nothing
            if (pc.IsGod())
                return;


            bool ignoreCheck = false;
            
            if (pc.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType))
            {
                ignoreCheck = true;
            }

            if (pc.racePlayerInfo.isBigMario)
            {
                // Big racers get ReadyMarioHit and the hit effect and pass as Perfect, which skips
                // the buff, god state and failure.
                ReadyMarioHit(pc.transform, 2.0f, 0.3f);
                pc.PlayerMarioHitEffect(transform.position);
                pc.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
                return;
            }

            string playerId = pc.racePlayerInfo.playerId;
            
            bool hitStatus = LaunchBuffEffect(playerId, true, ignoreCheck);

            if (hitStatus)
            {
                LaunchGod(playerId);
                pc.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);

                pc.PlayerFireEffect();    
            }

            // Runs for every racer that reached the hit check, whether hit or not.
            FinishTrigger();
        }
    }
}
