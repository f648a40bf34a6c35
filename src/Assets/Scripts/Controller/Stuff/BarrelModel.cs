/*
 * Runs a barrel obstacle that waits for its birth delay, then appears and bobs down and back up
 * without end on a yoyo tween, and removes itself once the configured duration has passed.
 * InitObstacle must run first, because it reads the height and tween timing from obPrefabData.
 * After that, Update drives the appearance, the expiry and the base-class Mario-hit check on every
 * frame. A coroutine keeps the ground effect in step with the bounce. OnTriggerEnter handles
 * contact with a player model: a big-Mario player knocks the barrel away, and any other eligible
 * player makes it explode and get the buff outcome.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using PathologicalGames;

public class BarrelModel : ObstacleModelBase
{
    public EffectLife moveEffect;
    
    public Renderer barrelRenderer;
    
    /// <summary>
    /// Holds obPrefabData.bornHeight after InitObstacle and stays -1 until then. The bounce depth,
    /// the tween duration and the effect position all derive from it.
    /// </summary>
    private float _height = -1;
    private float _curHeight = -1;
    private float _downSpeed = -1;
    private float _upSpeed = -1;
    
    /// <summary>
    /// Seconds since InitObstacle, counted even before the barrel is shown, and compared against
    /// obPrefabData.duration for expiry.
    /// </summary>
    private float _destoryTime;
    /// <summary>
    /// Seconds since InitObstacle, compared against bornDelay to decide when the barrel appears.
    /// </summary>
    private float _startTime;

    private bool _downFlag = true;
    
    /// <summary>
    /// Length of one leg of the yoyo tween, from 0 to -_height or back again. A full down-and-up
    /// cycle lasts twice this.
    /// </summary>
    private float _duration;

    /// <summary>
    /// Taken from the parent in Awake, so the barrel must sit under an object that has a
    /// SplineInputSimple. It is stopped when a big-Mario player hits the barrel.
    /// </summary>
    private SplineInputSimple _splineInputSimple;

    public BarrelModel()
    {
    }

    void Awake()
    {
        _splineInputSimple = transform.parent.GetComponent<SplineInputSimple>();
    }
    
    // Use this for initialization
    void Start()
    {
    }

    
    // Update is called once per frame
    void Update()
    {
        _startTime += Time.deltaTime;
        // This block runs on every frame where isShow is false and the delay has passed, so it
        // depends on ShowSelf marking the barrel as shown.
        if (!isShow && _startTime > bornDelay)
        {
            ShowSelf();

            // Kills any earlier tween so two yoyo tweens never stack. It also resets the barrel to
            // its local origin, so the bounce always spans 0 to -_height.
            transform.DOKill();
            transform.localPosition = Vector3.zero;
            transform.DOLocalMoveY(-_height, _duration, false).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);

            // The effect coroutine is timed from the same _duration, so each effect plays when the
            // barrel reaches the bottom of a drop.
            StartCoroutine(DoPlayMoveEffect());
        }

        _destoryTime += Time.deltaTime;
        // Expiry uses the same FinishTrigger arguments as the explosion path in OnTriggerEnter.
        if (_destoryTime > obPrefabData.duration)
        {
            FinishTrigger(true, 0f, true, true);
        }

        // When the base-class Mario-hit check reports a pass, the explosion effect is spawned here
        // as well.
        bool ispassed = DoMarioHit(true);

        if (ispassed)
        {
            boomEffect();
        }
    }

    public override void InitObstacle()
    {
        _height = obPrefabData.bornHeight;
        // Only _height, _duration and the two timers are read back in this class.
        _downSpeed = _height/0.8f;
        _upSpeed = _height/0.7f;
        _curHeight = _height;
        
        // The value is the time to fall _height under an acceleration of 5. For example, a
        // bornHeight of 2.5 gives sqrt(5 / 5) = 1 second per leg and 2 seconds per full cycle.
        _duration = Mathf.Sqrt((2*_height)/5f);
        
        _destoryTime = 0f;
        _startTime = 0f;

        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }
    
    public override void FinishGenObstacle()
    {}
    
    public override void ShowObstacle()
    {}
    
    public override void HideObstacle()
    {}
    
    public override void ActiveObstacle()
    {}

    public override void DisableCollider()
    {
    }

    public override void SetLayer4Guide(int layerId)
    {
    }

    public override void MovementFinish()
    {
    }
    
    public override void MovementReverseFinish() {}

    public override void DoSoul() {}
    
    public override void ResetSoul() {}

    private IEnumerator DoPlayMoveEffect()
    {
        // Waits one leg, so the first effect lines up with the bottom of the first drop.
        yield return new WaitForSeconds(_duration);

        if (barrelRenderer.isVisible)
        {
            // The effect plays only while the barrel is rendered and lies within 10 units of the
            // main camera. Otherwise the effect object is switched off.
            float dist = Vector3.Distance(transform.position, Camera.main.transform.position);
            if (dist < 10)
            {
                // Places the effect 0.2 below the lowest point of the bounce and 0.2 forward.
                moveEffect.transform.localPosition = new Vector3(0, -_height - 0.2f, 0.2f);
                moveEffect.gameObject.SetActive(true);
                moveEffect.PlayEffect();
            }
            else
            {
                moveEffect.gameObject.SetActive(false);
            }
        }
        else
        {
            moveEffect.gameObject.SetActive(false);
        }

        while (true)
        {
            // Two legs make one full cycle, so the effect repeats at every later bottom. The loop
            // has no exit and ends only when Unity stops the coroutine.
            yield return new WaitForSeconds(_duration * 2);
            if (barrelRenderer.isVisible)
            {
                float dist = Vector3.Distance(transform.position, Camera.main.transform.position);
                if (dist < 10)
                {
                    moveEffect.transform.localPosition = new Vector3(0, -_height - 0.2f, 0.2f);
                    moveEffect.gameObject.SetActive(true);
                    moveEffect.PlayEffect();
                }
                else
                {
                    moveEffect.gameObject.SetActive(false);
                }
            }
            else
            {
                moveEffect.gameObject.SetActive(false);
            }
        }

    }
    

    void OnTriggerEnter(Collider other)
    {
        // Once the barrel has been triggered, further contacts are ignored.
        if (isTriggerred)
        {
            return;
        }
        
        // The tagged collider is the player's model, and its PlayerController is expected on the
        // model's parent.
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
            // When the player ignores this obstacle type, the flag is passed to LaunchBuffEffect.
            if (player.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType))
            {
                ispPeak = true;
            }

            // A big-Mario player knocks the barrel away with a random factor between 0.3 and 0.8.
            // The hit counts as a perfect pass, and the spline run stops so the barrel stops
            // following its path. This return skips the explosion and FinishTrigger.
            if (player.racePlayerInfo.isBigMario)
            {
                ReadyMarioHit(player.transform, Random.Range(0.3f, 0.8f), 0.5f);
                player.PlayerMarioHitEffect(transform.position);
                player.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
                _splineInputSimple.StopRun();
                return;
            }

            string playerId = player.racePlayerInfo.playerId;

            boomEffect();
            
            // A true result sends the player into LaunchGod and records a failure. Otherwise the
            // contact still counts as a perfect pass.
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

            FinishTrigger(true, 0f, true, true);

            // For the local player the sound is attached to the main camera; for other racers it
            // is attached to that racer's transform.
            if (player.isPlayer)
            {
                AudioSource gameBgSound = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_BARREL, Camera.main.transform, 1f);
            }
            else
            {
                AudioSource gameBgSound = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_BARREL, player.transform, 1f);
            }
        }
    }

    void boomEffect()
    {
        // Spawns the pooled "EffectObstacle04" at the barrel's pose. SendMessage needs a
        // PlayEffect receiver on that object.
        Transform tran = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn("EffectObstacle04", transform.position, transform.rotation);
        tran.gameObject.SendMessage("PlayEffect");
    }
}
