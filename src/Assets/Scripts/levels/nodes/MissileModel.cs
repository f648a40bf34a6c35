/*
 * Flies a missile along a spline held by its parent, reveals it after a delay, and ends it after a
 * set lifetime or on impact. Update advances two timers: _startTime reveals the missile once it
 * passes bornDelay, and _destoryTime calls FinishTrigger once it passes obPrefabData.duration.
 * InitObstacle zeroes both timers for reuse. Touching a racer applies the hit rules with extra
 * handling for show levels, touching a wall or barrier ends the missile, and a true result from
 * DoMarioHit spawns an explosion effect.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class MissileModel : ObstacleModelBase {

    public Renderer missileRenderer;

    public GameObject effect;
    public AudioSource sound;

    /// <summary>
    /// Seconds since init; FinishTrigger runs once this passes obPrefabData.duration.
    /// </summary>
    private float _destoryTime = 0;
    /// <summary>
    /// Seconds since init, compared against bornDelay to reveal the missile.
    /// </summary>
    private float _startTime = 0;
    private SplineInputSimple _splineInputSimple;

    /// <summary>
    /// False when particle quality is Low, which keeps the trail effect off for the whole flight.
    /// </summary>
    private bool _hasEffect;

    void Awake()
    {
        // Cached so that a big racer's smash can call StopRun on the spline input.
        _splineInputSimple = transform.parent.GetComponent<SplineInputSimple>();

        if (SingletonBase<AudioManager>.GetInstance().isSFXOn)
        {
            sound.enabled = true;
            sound.Play();
        }
        else
        {
            sound.enabled = false;
        }
    }
    
    // Use this for initialization
    void Start () {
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
	void Update () {
        if (missileRenderer.isVisible)
        {
            float distCamera = Vector3.Distance(transform.position, Camera.main.transform.position);
            // The trail shows only when the missile is visible, closer than 10 units to the camera
            // and allowed by quality; e.g. at 6 units on Low quality it stays off.
            if (distCamera < 10 && _hasEffect)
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

        _startTime += Time.deltaTime;
        // Reveals the missile on the first frame after bornDelay; e.g. with bornDelay 1.5 and 0.5
        // s frames, the totals are 0.5, 1.0, 1.5 and 2.0, so it shows on the fourth frame.
        if (!this.isShow && _startTime > this.bornDelay)
        {
            this.ShowSelf();
        }

        _destoryTime += Time.deltaTime;
        // Lifetime expiry uses the same FinishTrigger arguments as an impact.
        if (_destoryTime > obPrefabData.duration)
        {
            FinishTrigger(true, 0, true, true);
        }

        bool hitAtion = DoMarioHit(true);
        
        // A true result from DoMarioHit adds an explosion at the missile's current position.
        if (hitAtion)
        {
            boomEffect();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Once the missile has triggered, further contacts are ignored.
        if (isTriggerred)
            return;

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

            // On show levels only the local player can be hit; other racers pass straight through.
            if (pc.isShowLevel && !pc.isPlayer)
                return;

            bool ignoreCheck = false;

            // Show levels always pass ignoreCheck to LaunchBuffEffect.
            if (pc.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType) ||
                pc.isShowLevel)
            {
                ignoreCheck = true;
            }

            if (pc.racePlayerInfo.isBigMario)
            {
                // The first argument is drawn at random between 0.3 and 0.8 for each smash, and
                // the spline run is stopped; the early return skips FinishTrigger and the bomb
                // sound.
                ReadyMarioHit(pc.transform, UnityEngine.Random.Range(0.3f, 0.8f), 0.5f);
                pc.PlayerMarioHitEffect(transform.position);
                pc.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
                _splineInputSimple.StopRun();

                return;
            }

            string playerId = pc.racePlayerInfo.playerId;
            
            bool hitStatus = LaunchBuffEffect(playerId, true, ignoreCheck);

            if (hitStatus)
            {
                LaunchGod(playerId);

                // On show levels no failure is recorded; the racer is only sent flying toward the
                // camera.
                if (!pc.isShowLevel)
                {
                    pc.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
                }
                else
                {
                    pc.FlyToCam();
                }

                PlayMissileEffect(other.transform.parent, Vector3.zero);
            }
            else
            {
                // When the hit does not take effect, the racer is credited with a Perfect pass
                // instead.
                pc.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
            }

            // The missile is finished after any racer contact that got this far, hit or not.
            FinishTrigger(true, 0, true, true);

            if (pc.isPlayer)
            {
                AudioSource effectAS = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_BOMB,
                    Camera.main.transform, 1f);
            }
            else
            {
                AudioSource effectAS = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_BOMB,
                   pc.transform, 1f);
            }
        }
        else if (other.gameObject.CompareTag(DalsarexConstant.TAG_OBSTACLE))
        {
            ObstacleModelBase om = BpUtil.GetObstacleModel(other.transform);
            ObstacleType ot = (ObstacleType)om.obstacleType;

            // Only walls and barriers end the missile; the effect is placed 0.25 units back along
            // world -Z from the obstacle's parent.
            if (ot == ObstacleType.Wall || ot == ObstacleType.Barrier)
            {
                PlayMissileEffect(other.transform.parent, -Vector3.forward * 0.25f);

                FinishTrigger(true, 0, true, true);
            }

            // The bomb sound plays for any obstacle contact, including types that do not end the
            // missile.
            AudioSource effectAS = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_BOMB,
                    other.transform, 1f);            
        }
    }

    void PlayMissileEffect(Transform t, Vector3 v)
    {
        Transform effectTrans = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn("Effect_obj_missile_touch", transform.position, Quaternion.identity);
        // Racer targets keep the effect attached, with v as a local offset; any other target gets
        // a one-time world placement at t.position plus v.
        if (t.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            effectTrans.parent = t;
            effectTrans.localPosition = Vector3.zero + v;
        }
        else
        {
            effectTrans.position = t.position + v;
        }

        effectTrans.gameObject.SendMessage("PlayEffect");
    }

    void boomEffect()
    {
        Transform effectTrans = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn("Effect_obj_missile_touch", 
                    transform.position, 
                    Quaternion.identity);
        effectTrans.gameObject.SendMessage("PlayEffect");
    }

    public override void InitObstacle()
    {
        _destoryTime = 0;
        _startTime = 0;
        // Resets to the parent's origin, so a reused missile starts from the spline holder's
        // position.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        // Applies the sound-effect setting again, as in Awake, each time the missile is reused.
        if (sound != null)
        {
            if (SingletonBase<AudioManager>.GetInstance().isSFXOn)
            {
                sound.enabled = true;
                sound.Play();
            }
            else
            {
                sound.enabled = false;
            }
        }
    }

    public override void FinishGenObstacle()
    {
    }

    public override void ShowObstacle()
    {
        
    }

    public override void HideObstacle()
    {
    }

    public override void ActiveObstacle()
    {
    }

    public override void DisableCollider()
    {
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
}
