/*
 * Runs a bomb obstacle that is hidden on init and shown together with the perfect and good
 * triggers its flags enable. A moving bomb either starts moving when it is generated or activated
 * (moveLoop 1), or starts once some player comes within moveTriggerDist (moveLoop 0). Contact with
 * a player model follows the same gates and outcomes as the barrel, but spawns the bomb effect and
 * sound and calls FinishTrigger with its defaults. A low particle setting turns off the attached
 * effect.
 */
using System;
using UnityEngine;

using PathologicalGames;

public class BombModel : ObstacleModelBase
{
    public Renderer bombRenderer;

    public GameObject effect;

    private RotateSelf _rotateSelf;

    private bool _hasEffect;

    private static UnityEngine.Object effectObj;

    public BombModel()
    {
    }
    
    // Use this for initialization
    void Start()
    {
        // The RotateSelf on the renderer object is optional and is switched off at Start.
        _rotateSelf = bombRenderer.gameObject.GetComponent<RotateSelf>();
        
        if (_rotateSelf != null)
        {
            _rotateSelf.enabled = false;
        }

        // With low particle quality, the attached effect is deactivated at Start.
        if (GameManager.graphicSetting.particleLevel == GraphicSetting.SettingLevel.Low)
        {
            _hasEffect = false;
            effect.SetActive(false);
        }
        else
        {
            _hasEffect = true;
        }
    }

    
    // Update is called once per frame
    void Update()
    {
        // Runs the base class's per-frame logic before the proximity check.
        base.Update();

        // Only proximity-triggered movers reach this check: moveType is not None and moveLoop is
        // 0. DoMovement is called on every frame while the nearest player is within
        // moveTriggerDist.
        if (obPrefabData != null && obPrefabData.moveType != (int)ObstacleMoveType.None && obPrefabData.moveLoop == 0)
        {
            //玩家和障碍物最小的距离
            float minx = RaceScene.getInstance().DistMinToPlayer(transform.position);
            if(minx < obPrefabData.moveTriggerDist)
            {
                DoMovement();
            }
        }
        
        bool ispassed = DoMarioHit(false);

        if (ispassed)
        {
            boomEffect();
        }
    }
    
    public override void InitObstacle()
    {
        HideObstacle();
    }
    
    public override void FinishGenObstacle()
    {
        // Looping movers (moveLoop 1) start moving as soon as generation finishes. ActiveObstacle
        // does the same.
        if (obPrefabData != null && obPrefabData.moveLoop == 1)
        {
            DoMovement();
        }

    }

    public override void ShowObstacle()
    {
        gameObject.SetActive(true);

        // The perfect and good triggers come back only when their flags are on. HideObstacle turns
        // both off regardless of the flags.
        if (perfectIsOn)
        {
            perfectTrigger.gameObject.SetActive(true);
        }

        if (goodIsOn)
        {
            goodTrigger.gameObject.SetActive(true);
        }

        if (effect != null)
        {
            effect.SetActive(true);
        }
    } 

    public override void HideObstacle()
    {
        gameObject.SetActive(false);

        perfectTrigger.gameObject.SetActive(false);
        goodTrigger.gameObject.SetActive(false);
    }

    public override void ActiveObstacle()
    {
        if (obPrefabData != null && obPrefabData.moveLoop == 1)
        {
            DoMovement();
        }
    }
    
    public override void DisableCollider()
    {}

    public override void SetLayer4Guide(int layerId)
    {
    }

    public override void MovementFinish()
    {}

    public override void MovementReverseFinish() {}

    public override void DoSoul() 
    {}
    
    public override void ResetSoul() {}

    void OnTriggerEnter(Collider other)
    {
        if (isTriggerred)
        {
            return;
        }
        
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

            // A big-Mario player knocks the bomb away with a random factor between 0.3 and 0.8 and
            // scores a perfect pass. This return skips the explosion and FinishTrigger.
            if (player.racePlayerInfo.isBigMario)
            {
                ReadyMarioHit(player.transform, UnityEngine.Random.Range(0.3f, 0.8f), 0.5f);
                player.PlayerMarioHitEffect(transform.position);
                player.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
                return;
            }

            string playerId = player.racePlayerInfo.playerId;
            
            boomEffect();
            
            // A true result sends the player into LaunchGod and records a failure. Otherwise the
            // player still passes with Perfect.
            bool isLaunchGod = LaunchBuffEffect(playerId, true, ispPeak);
            if (isLaunchGod)
            {
                LaunchGod(playerId);
                player.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
            }
            else
            {
                player.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
            }

            // Unlike the barrel, this call uses FinishTrigger's default arguments.
            FinishTrigger();

            if (player.isPlayer)
            {
                AudioSource gameBgSound = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_BOMB, Camera.main.transform, 1f);
            }
            else
            {
                AudioSource gameBgSound = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_BOMB, player.transform, 1f);
            }
        }
    }

    void boomEffect() 
    {
        // Spawns the pooled "EffectBomb" at the bomb's pose and calls its PlayEffect.
        Transform tran = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn("EffectBomb", transform.position, transform.rotation);
        tran.gameObject.SendMessage("PlayEffect");
    }
}
