/*
 * Drives an electric obstacle that shows its effect, triggers and sound when made visible and
 * shocks racers who touch it. Show and Hide switch the object, effect, trigger objects and sound
 * together, and the sound plays only while sound effects are on. On contact, big racers pass with
 * a Perfect result. Any other racer whose hit lands gets god state, has a failure recorded and
 * gets a pooled spark effect.
 */
using UnityEngine;
using PathologicalGames;

public class ElectricModel : ObstacleModelBase {
    public Renderer electricRenderer;
    public GameObject effect;
    public AudioSource sound;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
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
        effect.SetActive(true);
        if (perfectIsOn)
            perfectTrigger.gameObject.SetActive(true);
        if (goodIsOn)
            goodTrigger.gameObject.SetActive(true);

        // The sound is enabled and started only if sound effects are on at show time; otherwise it
        // stays disabled, as HideObstacle left it.
        if (SingletonBase<AudioManager>.GetInstance().isSFXOn)
        {
            sound.enabled = true;
            sound.Play();
        }        
    }

    public override void HideObstacle()
    {
        gameObject.SetActive(false);
        effect.SetActive(false);
        perfectTrigger.gameObject.SetActive(false);
        goodTrigger.gameObject.SetActive(false);
        // Disabling the AudioSource stops playback, so a hidden obstacle stays silent.
        sound.enabled = false;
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

            // ignoreCheck is forwarded to LaunchBuffEffect instead of returning early, so racers
            // that ignore this obstacle still reach FinishTrigger.
            if (pc.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType))
            {
                ignoreCheck = true;
            }

            // Big racers pass as Perfect without any spark, failure or god state.
            if (pc.racePlayerInfo.isBigMario)
            {
                pc.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
                return;
            }

            string playerId = pc.racePlayerInfo.playerId;
            
            bool hitStatus = LaunchBuffEffect(playerId, true, ignoreCheck);

            if (hitStatus)
            {
                LaunchGod(playerId);
                pc.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);

                // The spark comes from the shared pool and is parented to the racer at zero local
                // offset and rotation, so it follows them; PlayEffect is reached through
                // SendMessage.
                Transform effectTrans = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn("Effect_char_spark");
                effectTrans.parent = pc.transform;
                effectTrans.localPosition = Vector3.zero;
                effectTrans.localRotation = Quaternion.identity;
                effectTrans.gameObject.SendMessage("PlayEffect");                
            }

            // Runs for every racer that got past the early returns, whether hit or not.
            FinishTrigger();
        }
    }
}
