/*
 * Drives the character-creation cutscene and then hands off to the homeland scene. Awake sets
 * every prop, effect and speech bubble to its opening state, and Start loads the final-step lamp
 * prefab, the night lightmaps and the skybox. The public step methods stage the opening ship
 * attack. ShowStepFinal then moves the camera and schedules ChangeToRaceCoroutine, which plays the
 * timed boss scene and sends the create-player request. The reply arrives through DoCreatePlayer,
 * and the scene changes only once isLoginDataDone has also become true. The static instance is
 * whichever object last ran Awake.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Plugins;
using Colorful;

public class CreatePlayerScene : MonoBehaviour
{
    #region Property

    /// <summary>
    /// Start resets this to false. FinishCreateCoroutine keeps polling it and will not leave the
    /// scene until other code sets it to true.
    /// </summary>
    [HideInInspector]
    public bool isLoginDataDone;

    public Animation shipAnimation;

    public Animator devilAnimator;

    public Animator imgBgAnimator;
    public Animator dalsarex04Animator;

    public GameObject devilMesh1;
    public GameObject devilMesh2;

    public UnityEngine.UI.Image mask;

    public UIEye uiEye;

    public GameObject effectShipNormal;     
    public GameObject effectShipBoom;

    public GameObject effectFork;

    public GameObject effectBoss1;

    public Animator rabbitsAnimator;
    public Animator exclamationPointAnimator;

    public UIBubbleFollow uiTalk1;
    public UIBubbleFollow uiTalk1_1;
    public UIBubbleFollow uiTalk2;

    public GameObject effectBossLanding;
    public Animator effectBossAnimator;

    /// <summary>
    /// World position that PlayDevil moves the devil to at the end of its arc.
    /// </summary>
    private Vector3 _devilTargetPos = new Vector3(-0.77f, 0.25f, 6.28f);
    private PlayerEmotion _dalsarex04Emotion;


    #endregion

    /// <summary>
    /// PlayMakerFSM on the same GameObject. SendFinishStep0 sends it the "finishStep0" event.
    /// </summary>
    private PlayMakerFSM _fsm;
    /// <summary>
    /// Ship music source created in StartStep0. It stays null if PlayEffect returned none, so both
    /// places that use it check for null first.
    /// </summary>
    private AudioSource _shipMusicAudio;
    private static CreatePlayerScene _instance;
    public static CreatePlayerScene getInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;

        SingletonBase<AudioManager>.GetInstance().InitSFXPool();

        SingletonBase<AudioManager>.GetInstance().StopBgm(false);


        // Cached here because ShowStepFinal later plays a clip on the main camera's Animator.
        _camAnimator = Camera.main.GetComponent<Animator>();

        _fsm = GetComponent<PlayMakerFSM>();

        _dalsarex04Emotion = dalsarex04Animator.gameObject.GetComponent<PlayerEmotion>();
        _dalsarex04Emotion.ShowEmotion(7, 12);

        // Only the normal ship effect starts visible. The devil meshes and the fork, boss and
        // landing effects stay hidden until their step methods enable them.
        devilMesh1.SetActive(false);
        devilMesh2.SetActive(false);
        effectShipNormal.SetActive(true);
        effectShipBoom.SetActive(false);
        effectFork.SetActive(false);
        effectBoss1.SetActive(false);
        effectBossLanding.SetActive(false);

        imgBgAnimator.enabled = false;
        rabbitsAnimator.enabled = false;
        rabbitsAnimator.gameObject.SetActive(false);
        exclamationPointAnimator.enabled = false;
        exclamationPointAnimator.gameObject.SetActive(false);

        uiTalk1.HideAct(); 
        uiTalk1_1.HideAct();        
        uiTalk2.HideAct(); 
    }
	// Use this for initialization
	void Start () {
	    _isGaussianAct = false;
        isLoginDataDone = false;
        uiEye.InitMask4CreatePlayer();

	    // The lamp prefab is placed at the local origin of stepFinalGo, so it appears only when
	    // ShowStepFinal activates that object.
	    var lamp = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(@"Scene/Scene_01_2_simple", true);

        GameObject lampObj = (GameObject)GameObject.Instantiate(lamp);
        lampObj.transform.parent = stepFinalGo.transform;
        lampObj.transform.localPosition = Vector3.zero;
        lampObj.transform.localRotation = Quaternion.identity;

        //unity 4.5.3版本 后 光照贴图更换

        LightmapData[] lightmapDatas = new LightmapData[3];

        // Builds three lightmap slots, and slot i uses the far map loaded from Shamo_Night_i.
        for (int i = 0; i < 3; i++)
        {
            LightmapData lightData = new LightmapData();
            lightData.lightmapFar = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(@"Scene/LT_Scene_Desert/Shamo_Night_" + i, true) as Texture2D;
            lightmapDatas[i] = lightData;
        }


        LightmapSettings.lightmaps = lightmapDatas;//在这里创建一个新的Lightmapsetting
        RenderSettings.skybox = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(@"Scene/Skybox/sky_desert_night_1", true) as Material;

        // Reports whole seconds since startLoadTime, truncated: 7.8 minus 2.0 is 5.8, which
        // becomes 5. startLoadTime is then zeroed so the load is reported only once.
        if (GameManager.publisher == Publisher.QuaveLor && GameManager.startLoadTime != 0f)
        {
            int loadingTime = (int)(Time.time - GameManager.startLoadTime);
            BpBridge.getInstance().DlogLoadingComplete(loadingTime);
            GameManager.startLoadTime = 0f;
        }

        // Logs a custom analytics event when the story begins. ChangeToRaceCoroutine logs the
        // matching end event.
        BpBridge.getInstance().DlogCustomEvent("开始剧情", string.Empty, string.Empty, string.Empty);
	}

    void OnDestroy()
    {
        // Checks that the singleton exists first, so tearing down the scene does not create an
        // AudioManager just to stop it.
        if (Singleton.IsCreatedInstance("AudioManager"))
        {
            SingletonBase<AudioManager>.GetInstance().StopAllCoroutines();
        }
    }

	// Update is called once per frame
	void Update () {
	
	}


    public void StartStep0()
    {
        // Attaches the creation music to the ship's transform so the sound follows the ship. A
        // minDistance of 3 keeps it at full level within three units.
        _shipMusicAudio =  SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.BGM_CREATE_PLAYER, shipAnimation.transform);
        
        if (_shipMusicAudio != null)
        {
            _shipMusicAudio.minDistance = 3;
        }

        Sequence sequence = DOTween.Sequence();
    }

    public void PlayDevil()
    {
        devilMesh1.SetActive(true);
        devilMesh2.SetActive(false);

        // Flight time is 35/30, about 1.17 seconds.
        float time = 35.0f/30.0f;
        Vector3 start = devilAnimator.transform.position;
        // The control point is the midpoint raised by 5 units, which makes the path an arc. From
        // the origin to the target it is (-0.385, 5.125, 3.14).
        Vector3 mid = (devilAnimator.transform.position + _devilTargetPos) / 2 +
                      new Vector3(0, 5.0f, 0);
        Vector3 end = _devilTargetPos;

        Vector3[] paths = { start, mid, end };

        // CatmullRom passes through all three points. OutExpo makes the devil cover most of the
        // distance early and then settle at the target.
        devilAnimator.transform.DOPath(paths, time, PathType.CatmullRom).SetEase(Ease.OutExpo);

        effectBoss1.SetActive(true);

        
        
    }

    public void PlayDevilPunch()
    {
        imgBgAnimator.enabled = true;
        rabbitsAnimator.gameObject.SetActive(true);
        rabbitsAnimator.enabled = true;

        SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_SHIP_PUNCH, Camera.main.transform, 0.5f);
    }

    public void PlayShip()
    {
        shipAnimation.Play();
        devilAnimator.Play("AttackShip");
    }

    public void SendFinishStep0()
    {
        // Hands control back to the PlayMakerFSM, whose next state depends on the "finishStep0"
        // event.
        _fsm.SendEvent("finishStep0");
    }

    public GameObject stepFinalGo;
    public void ShowStepFinal()
    {
        // Hides the opening backdrop and the rabbits and clears the eye mask before the camera
        // jumps to the final-step view.
        imgBgAnimator.gameObject.SetActive(false);
        rabbitsAnimator.gameObject.SetActive(false);
        uiEye.HideMask4CreatePlayer();

        // Skybox clearing is needed so the desert sky loaded in Start shows behind the final step.
        Camera.main.clearFlags = CameraClearFlags.Skybox;
        Camera.main.transform.position = new Vector3(19.32f, 0.34f, 14.16f);
        Camera.main.transform.rotation = Quaternion.Euler(new Vector3(351.5661f, 0f, 0f));
        Camera.main.fieldOfView = 58f;

        uiEye.PlayEye4CreatePlayer();
        _camAnimator.Play("shexiangjizhenyan");

        Vector3 tempCamPos = Camera.main.transform.position;
        // The sequence waits 5 seconds and then calls ShowDevilEffect, which starts the boss
        // coroutine.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(5.0f);
        sequence.AppendCallback(ShowDevilEffect);


        stepFinalGo.SetActive(true);
    }


    public void ResumeBgm()
    {
        SingletonBase<AudioManager>.GetInstance().PlayBgm(SoundConstant.BGM_CREATE_PLAYER, 0.05f);
    }

    #region STEP2（Rabbit Start）

    public void ShowDevilEffect()
    {
        StartCoroutine(ChangeToRaceCoroutine());
    }
    #region camera

    Animator _camAnimator;

    bool _isGaussianAct;
    GaussianBlur _gaussianBlur;
    float _blurPasses = 0.0f;

    IEnumerator CamGaussianCoroutine()
    {
        yield return new WaitForSeconds(1.0f);

        _isGaussianAct = true;
    }
    #endregion

    /// <summary>
    /// Runs about eight seconds in all: 0.5 s to the boss sound, 0.5 s to the landing, 1.5 s to the
    /// first bubbles, 2.0 s plus 0.5 s to the second bubble, 2.0 s to the walk-off, then 1.0 s
    /// before the request is sent.
    /// </summary>
    IEnumerator ChangeToRaceCoroutine()
    {
        yield return new WaitForSeconds(0.5f);

        SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_NITRO_BOSS, effectBossAnimator.transform);
        effectBossAnimator.enabled = true;

        yield return new WaitForSeconds(0.5f);

        effectBossLanding.SetActive(true);

        devilAnimator.gameObject.SetActive(true);

        devilMesh1.gameObject.SetActive(true);
        devilMesh2.gameObject.SetActive(false);

        // Re-parents the devil under stepFinalGo, so its local position, rotation and 1.5x scale
        // are relative to the final-step set.
        devilAnimator.transform.parent = stepFinalGo.transform;
        devilAnimator.transform.localPosition = new Vector3(19.56f, 0.034f, 15.553f);
        devilAnimator.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        devilAnimator.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        // StandState is set to 1, 2 and 3 in turn through the talk and walk-off, driving the devil
        // Animator's transitions.
        devilAnimator.SetInteger("StandState", 1);


        yield return new WaitForSeconds(1.5f);

        SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_HAHA_BOSS, effectBossAnimator.transform);
        uiTalk1.ShowAct(0f);
        uiTalk1_1.ShowAct(0f);

        #region Talk

        yield return new WaitForSeconds(2.0f);

        devilAnimator.SetInteger("StandState", 2);

        uiTalk1.HideAct();
        uiTalk1_1.HideAct();

        yield return new WaitForSeconds(0.5f);


        uiTalk2.ShowAct(0f);
        #endregion

        yield return new WaitForSeconds(2.0f);

        effectBossAnimator.Play("bosszou");
        devilAnimator.SetInteger("StandState", 3);
        SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_NITRO_BOSS, effectBossAnimator.transform);
        

        uiTalk2.HideAct();

        yield return new WaitForSeconds(1.0f);

        dalsarex04Animator.gameObject.SetActive(false);

        devilAnimator.gameObject.SetActive(false);
        BpBridge.getInstance().DlogCustomEvent("看完剧情", string.Empty, string.Empty, string.Empty);
        // Sends the create-player request with the player's SDK user id and name. The reply comes
        // back through DoCreatePlayer.
        Message_Login.SendCreatePlayerMessage(GameManager._Player.SdkUserId, GameManager._Player.PlayerName);
    }

    #endregion


    #region Data receive

    /// <summary>
    /// Only a successful reply starts the exit. A failed one leaves the scene as it is and retries
    /// nothing.
    /// </summary>
    public void DoCreatePlayer(bool isSuccess)
    {
        if (isSuccess)
        {
            StartCoroutine(FinishCreateCoroutine());
        }
        else
        {
        }
    }
    
    /// <summary>
    /// Waits 2.2 s, then polls isLoginDataDone every 0.3 s. The exit therefore waits for whichever
    /// takes longer, rounded up to the poll step.
    /// </summary>
    IEnumerator FinishCreateCoroutine()
    {
        yield return new WaitForSeconds(2.2f);

        while (!isLoginDataDone)
        {
            yield return new WaitForSeconds(0.3f);
        }

        // Kills any DOTween tweens still running on the camera before the scene switch.
        Camera.main.transform.DOKill();

        // The mask is shown and given 0.5 s before the scene changes.
        uiEye.ShowMask4CreatePlayer(); 
        yield return new WaitForSeconds(0.5f);

        GameManager.ChangeScene(GameStateType.Game_Homeland, null);
    }
    #endregion

    public void EffectForkAttackShip()
    {
        // Swaps the intact-ship effect for the explosion and fades the ship music to silence over
        // 0.3 s. The null check covers StartStep0 not having produced a source.
        effectShipNormal.SetActive(false);
        effectShipBoom.SetActive(true);

        if (_shipMusicAudio != null)
        {
            _shipMusicAudio.DOFade(0, 0.3f);
        }

        SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_SHIP_BOOM, Camera.main.transform, 0.5f);
    }

    public void EffectFork()
    {
        effectFork.SetActive(true);
    }
}
