/*
 * Sets up a car obstacle that can drive in an endless straight loop and decides what happens when
 * a racer's model touches it. FinishGenObstacle starts the looping tween only when
 * obPrefabData.moveLoop is 1, and Update hands off to the base class's DoMarioHit every frame.
 * OnTriggerEnter skips racers that have not started, are hit-protected or are in god state. Big
 * racers go through the pass path; any other racer gets the hit buff, a failure is recorded when
 * the hit lands, and the crash sound plays.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class CarModel : ObstacleModelBase {
    public GameObject carRendererGo;
    public int trackId;
    public float speed;
    public Vector3 direction;

    // Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        DoMarioHit(false);
    }

    void DoCarMovement()
    {
        Vector3 moveDir = - transform.right;
        // The car drives toward its own left (negative local right) for moveDist units; e.g.
        // moveDist 30 at moveSpeed 10 gives a 3 second leg.
        Vector3 tarPos = transform.position + moveDir* obPrefabData.moveDist;
        float moveTime = obPrefabData.moveDist / obPrefabData.moveSpeed;

        // The linear ease keeps the speed constant, a loop count of -1 repeats forever, and
        // Restart snaps the car back to its start each cycle, after a first wait of bornDelayTime.
        transform.DOMove(tarPos, moveTime).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).SetDelay(obPrefabData.bornDelayTime);
    }

    public override void InitObstacle()
    {
        // Starts hidden, so a new or reused car stays invisible until ShowObstacle is called.
        HideObstacle();
    }

    public override void FinishGenObstacle()
    {
        // Only looping cars move at generation; a null obPrefabData leaves the car standing still.
        if (obPrefabData != null && obPrefabData.moveLoop == 1)
        {
            DoCarMovement();
        }
    }

    public override void ShowObstacle()
    {
        gameObject.SetActive(true);
        // Each trigger is switched on only when its flag allows, while HideObstacle switches both
        // off unconditionally.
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
            // The collider tagged as the racer model sits under the object that holds the
            // PlayerController.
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

            // A big racer is scored as a Perfect pass and returns early, so the hit buff, the
            // failure, FinishTrigger and the crash sound are all skipped.
            if (pc.racePlayerInfo.isBigMario)
            {
                ReadyMarioHit(pc.transform, 2.0f, 0.5f);
                pc.PlayerMarioHitEffect(transform.position);
                pc.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
                return;
            }

            string playerId = pc.racePlayerInfo.playerId;
            
            // True means the hit took effect; ignoreCheck is forwarded for racers allowed to
            // ignore this obstacle type.
            bool hitStatus = LaunchBuffEffect(playerId, true, ignoreCheck);

            if (hitStatus)
            {
                pc.FlyToCam();                
                pc.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
            }

            // Called whether or not the hit landed.
            FinishTrigger();

            // The local player hears the crash at the camera; other racers play it at their own
            // position.
            if (pc.isPlayer)
            {
                AudioSource effectAS = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_CAR_HIT,
                    Camera.main.transform, 1f);
            }
            else
            {
                AudioSource effectAS = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_CAR_HIT,
                    pc.transform, 1f);
            }
            
        }
    }
}
