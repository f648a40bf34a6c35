/*
 * Runs a punching-glove obstacle through the "punch", "punch_out" and "punch_back" animations.
 * When moveLoop is 1, Start plays "punch". When moveLoop is 0, the glove punches out once a player
 * comes within moveTriggerDist and pulls back after obPrefabData.duration seconds. It can punch
 * again one second after pulling back. Collisions arrive from BoxingTrigger through DoTrigger.
 * Nothing in Update runs unless the race state is Racing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoxingModel : ObstacleModelBase
{
    public Renderer boxingRenderer;
    
    public Animation boxingAnimation;

    /// <summary>
    /// Time.time at the last punch-out; 0 means no pull-back is pending.
    /// </summary>
    private float _punchOutTime;

    /// <summary>
    /// Stays true from the punch-out until one second after the pull-back, which blocks a new
    /// punch-out in the meantime.
    /// </summary>
    private bool _isPunch;

    public BoxingModel()
    {
    }
    
    // Use this for initialization
    void Start()
    {
        if (obPrefabData != null && obPrefabData.moveLoop == 1)
        {
            boxingAnimation.Play("punch");
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        if (SingletonBase<RaceManager>.getInstance().raceInfo.raceState != RaceState.Racing)
        {
            return;
        }
        
        // A moveType of 0 marks a static glove, which skips both the base-class Update and the
        // proximity punch.
        if (obPrefabData != null && obPrefabData.moveType != 0)
        {
            base.Update();

            if (obPrefabData.moveLoop == 0)
            {
                float dist = RaceScene.getInstance().DistMinToPlayer(transform.position);
                if (!_isPunch && dist < obPrefabData.moveTriggerDist)
                {
                    boxingAnimation.Play("punch_out");
                    _punchOutTime = Time.time;
                    _isPunch = true;
                }
            }
        }

        // _punchOutTime becomes non-zero only inside the obPrefabData check above, so obPrefabData
        // is present here. For example, with duration 1.5 and a punch at t = 10, "punch_back"
        // plays once t passes 11.5, and _isPunch clears about a second later.
        if (_punchOutTime != 0 && Time.time - _punchOutTime > obPrefabData.duration)
        {
            boxingAnimation.Play("punch_back");
            StartCoroutine(FinishPunch());
            _punchOutTime = 0;
        }

        DoMarioHit(false);
    }

    private IEnumerator FinishPunch()
    {
        yield return new WaitForSeconds(1);
        _isPunch = false;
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
    }
    
    public override void HideObstacle()
    {
        gameObject.SetActive(false);
    }
    
    public override void ActiveObstacle()
    {
        
    }
    
    public override void DisableCollider()
    {
        
    }

    public override void SetLayer4Guide(int layerId)
    {
        // Applies the guide layer to the glove and to all of its children.
        BpUtil.SetLayerRecursively(gameObject, layerId);
    }
    
    public override void MovementFinish()
    {
    }
    
    public override void MovementReverseFinish() {}

    public override void DoSoul() 
    {}
    
    public override void ResetSoul() {}

    /// <summary>
    /// Receives player-model contacts forwarded by BoxingTrigger, after the same start, hit-protect
    /// and god checks used elsewhere.
    /// </summary>
    public void DoTrigger (Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
        {
            PlayerController player = other.transform.parent.GetComponent<PlayerController>();
            if (!player.racePlayerInfo.isStart)
            {
                return;
            }

            if (player.IsHitProtect())
            {
                return;
            }

            if (player.IsGod())
            {
                return;
            }

            bool ispPeak = false;
            if (player.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType))
            {
                ispPeak = true;
            }

            if (player.racePlayerInfo.isBigMario)
            {
                // A big-Mario player knocks the glove away with a fixed factor of 2 rather than a
                // random one.
                ReadyMarioHit(player.transform, 2f, 0.5f);
                player.PlayerMarioHitEffect(transform.position);
                player.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
                return;
            }

            string playerId = player.racePlayerInfo.playerId;
            
            // A true result throws the player toward the camera and records a failure. A false
            // result records no pass here, and FinishTrigger runs in both cases.
            bool isLaunchGod = LaunchBuffEffect(playerId, true, ispPeak);
            if (isLaunchGod)
            {
                player.FlyToCam();
                player.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
            }
            
            FinishTrigger();
        }
    }
}
