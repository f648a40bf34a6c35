using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using System.Globalization;

public class PlayerController : MonoBehaviour
{
    #region 公共变量
    /// <summary>
    /// Written by SetPlayerState, which also copies it into racePlayerInfo.playerState. Most
    /// per-frame logic branches on it.
    /// </summary>
    [HideInInspector] public PlayerState playerState { get; set; }

    /// <summary>
    /// Overwritten by Init from racePlayerInfo.isPlayer. When true, the racer drives the HUD, the
    /// camera, notifications and PVP sync. Other racers use nitroMgr or the AI instead.
    /// </summary>
    public bool isPlayer;
    //是否网络玩家（PVP中的对手）
    public bool isPlayerNetwork;
    /// <summary>
    /// Set by Init when the race type is ShowLevel. It switches on the talk bubbles in Start, the
    /// scripted fly-to-camera ending and the short stop in PlayerStopRunReal. SetPlayerState also
    /// returns at once for a PVP opponent after the start, because isPVPOpp is set in Init4PVP.
    /// </summary>
    public bool isShowLevel;
    //PVP体验赛（路人）
    public bool isPVPOpp;
    /// <summary>
    /// Optional. When assigned, it receives every state change that SetPlayerState accepts.
    /// </summary>
    public PlayerSubController playerSubController;
    #endregion

    #region 私有变量
    private CharacterMotor _motor;

    /// <summary>
    /// The CharacterController whose size is captured in Start. PlayerClimb and PlayerClimbForward
    /// shift its center along z.
    /// </summary>
    private CharacterController _controllerComponent;
    /// <summary>
    /// The model's capsule. SetPlayerState swaps it between the nitro and the default shape.
    /// </summary>
    private CapsuleCollider _capsuleCollider;

    //跳2段时记录时间
    private float _airSlideUpTime = 0;

    //跳2段时记录本次dtg
    private float _airSlideUpDTG = 0;

    //空中有效滑行dash时记录时间
    private float _airSlideDashTime = 0;

    /// <summary>
    /// Child "PlayerModel", found in Awake. Its material, animator and collider belong to this
    /// object, and PlayerMarioBegin nudges its position.
    /// </summary>
    private Transform _playerModel;

    /// <summary>
    /// Animator on the model. Init wraps its controller in _overrideController, and SetPlayerState
    /// drives it through an integer parameter.
    /// </summary>
    [HideInInspector]
    public Animator playerAnimator;
    private AnimatorOverrideController _overrideController;

    private SplineInput _splineInput;
    private PlayerInput _playerInput;
    private PlayerReplay _playerReplay;
    private PlayerAI _playerAI;
    private PlayerEmotion _playerEmotion;

    /// <summary>
    /// One fifth of the controller height, taken in Start. For example, a height of 1.0 gives 0.2.
    /// An airborne wall contact at or below this local height is not treated as a blocking hit.
    /// </summary>
    private float _lowHitPoint;

    private PlayerMagnet _playerMagnet;
    private PlayerBuffController _playerBuffController;
    private PlayerSkillController _playerSkillController;
    private PlayerEffectController _playerEffectController;

    #region 喷火平台
    //Nitro 道具
    private NitroEquipmentController _neController;
    /// <summary>
    /// Renderer objects whose materials are cached, swapped and restored by the Mat methods.
    /// HideMat and ShowMat toggle them.
    /// </summary>
    public GameObject[] modelGoArr;
    public GameObject packGo;
    /// <summary>
    /// Bone "Bip001" under the model. The nitro equipment instance is attached to it through
    /// NitroEquipmentController.Init.
    /// </summary>
    private Transform _neParent;

    /// <summary>
    /// Blob-shadow projector object. Awake turns it on only when the graphics setting has no shadow
    /// type.
    /// </summary>
    public GameObject shadowProjectorGo;

    /// <summary>
    /// Head bone that the talk bubble follows in SetShowDeadNoLoop.
    /// </summary>
    public Transform headTrans;
    

    private Projector _shadowProjector;
    /// <summary>
    /// Projector far clip and orthographic size saved by PlayerMarioBegin, so PlayerMarioEnd can
    /// undo the 2.5x enlargement.
    /// </summary>
    private float _oldProjectorValue1;
    private float _oldProjectorValue2;

    /// <summary>
    /// Per-model copies of the original materials, made in Awake. ResetMat assigns them back after
    /// a transparent or skill shader swap.
    /// </summary>
    private Material[][] _modelOldMatArr;
    /// <summary>
    /// Shader found by name in Awake and used by ChangeMatToTransparent. The skill shader below is
    /// found only if Start reports an equipped skill.
    /// </summary>
    private Shader _transparentShader;
    private Shader _skillShader;
    /// <summary>
    /// 0 means original materials, 1 means transparent and 2 means skill shader. Each Change and
    /// Reset method returns early when the type already matches, so repeated calls cost nothing.
    /// </summary>
    private int _curMatType;

    /// <summary>
    /// Remembers that the skill shader was active. When a hit-protect shield ends or proximity
    /// transparency is reset, the skill shader is restored instead of the original materials.
    /// </summary>
    private bool _inSkillMat;
    #endregion

    #endregion

    /// <summary>
    /// Runtime data for this racer. Init must assign it before Start runs, because Start, Update
    /// and almost every method read it without a null check.
    /// </summary>
    [HideInInspector]
    public RacePlayerInfo racePlayerInfo;

    //是否刚进入跑的状态
    [HideInInspector]
    public float runningStateTime;

    /// <summary>
    /// Mirrors _motor.isFixedFollowWP. StartFollowY sets it, and EndFollowY uses it to ignore a
    /// second call.
    /// </summary>
    [HideInInspector]
    public bool isFixedFollowWP;

    /// <summary>
    /// Height of the board being ridden, or 0 when none is watched. PlayerOffBoard clears it once
    /// the player drops below it or the camera leader reaches it.
    /// </summary>
    [HideInInspector]
    public float boardHeight;

    /// <summary>
    /// Set when PlayerOffBoard detects leaving the board, and cleared again by OnLand.
    /// </summary>
    [HideInInspector]
    public bool isOffBoard;

    /// <summary>
    /// Lowest expected height of the scene. Update calls ResetPlayer once the player is more than
    /// 10 units below it. For example, with sceneMinY 0, a y of -10.5 gives 10.5 &gt; 10 and
    /// triggers the reset.
    /// </summary>
    public int sceneMinY;

    /// <summary>
    /// PlayerAccelerate grows speed only while this is true. Curve QTEs, platform respawn, FlyToCam
    /// and the boss methods clear it, and the matching end or coroutine sets it again.
    /// </summary>
    private bool _isAccelerate;
    /// <summary>
    /// True between ShowCurveQTEUI and HideCurveQTEUI. StartCurveQTE and EndCurveForce read it to
    /// show or hide the UI when needed.
    /// </summary>
    private bool _isCurveUI;

    /// <summary>
    /// True while a curve QTE is running, from StartCurveQTE until EndCurveQTE.
    /// </summary>
    private bool _isCurve;
    /// <summary>
    /// Set once DoCurveQTEExtra has recorded a grade for the current curve. EndCurveQTE grades the
    /// curve Bad if it is still false, and DoCurveQTEBase ignores calls once it is true.
    /// </summary>
    private bool _hasCurveResult;

    /// <summary>
    /// While true, jump-held air slides are blocked, the slide release is faked as old, and any
    /// active AirSlideDash ends. CancelOtherState and ShowCurveQTEUI set it. HideCurveQTEUI,
    /// PlayerRespawn and BackToRaceCoroutine clear it.
    /// </summary>
    private bool _isQTE;

    private bool _isNitro;

    //撞击无敌
    private bool _isHitProtect;
    /// <summary>
    /// Time.time when a HitProtect shield began, or 0. Update makes the model transparent once 0.6
    /// s have passed and then zeroes it, so the switch happens once per shield. The matching flag
    /// above marks the shield as active for IsHitProtect.
    /// </summary>
    private float _hitProtectTime;

    //不受伤害
    private bool _isGod;

    //复活落地
    private bool _isRespawnFall;

    //jump期间需要切换的状态
    private PlayerState _targetPlayerState;

    /// <summary>
    /// Reset to 0 by ShowCurveQTEUI and incremented by each StartCurveQTE.
    /// </summary>
    private int _curveQTECount;

    //当前曲线
    private CurveInfo _curveInfo;

    //脱离镜头
    private bool _isOutOfScreen;

    //避免抖动的落地时间
    private float _landTime;

    //mario状态下是否死亡
    private bool _isMarioEndInRespawnCountDown;

    /// <summary>
    /// Last waypoint given to ShowCurveQTEUI. A later call with null, as StartCurveQTE makes when
    /// the UI is not shown yet, reuses it.
    /// </summary>
    private AIWaypoint _lastCurveUIWP;

    //endless 爬墙结束后结束长按停留
    private bool _isClimbingEndless;

    /// <summary>
    /// When true, StartRun and PlayerDistReset leave the local player's head mark on instead of
    /// stopping it.
    /// </summary>
    private bool _isAlwaysShowHeadMark;

    //mario下落影响角色动画
    private bool _isMarioFall;

    /// <summary>
    /// Nitro state entered by StartNitro. Start chooses it from the equipment's rabbitActType and
    /// falls back to NitroCore01.
    /// </summary>
    private PlayerState _nitroCoreState;

    /// <summary>
    /// Set by DoReadyShow for the single-player drop-in. The next OnLand stops all motion and
    /// clears it, and ReadyShowCoroutine polls it before playing Landing2.
    /// </summary>
    private bool _isSceneShowFall;

    //改变了模型的碰撞 由于喷火兔子碰撞更大有更多障碍
    private bool _isChangedCapsule;

    /// <summary>
    /// Captured from the CharacterController in Start. When a nitro state ends, they are written
    /// back onto the model's capsule together with direction 1.
    /// </summary>
    private Vector3 _defaultCapsuleCenter;
    private float _defaultCapsuleRadius;
    private float _defaultCapsuleHeight;

    /// <summary>
    /// Nitro capsule shape parsed by InitNitroCapsule. A radius of -1 means no override, so
    /// SetPlayerState leaves the capsule alone in nitro states.
    /// </summary>
    private Vector3 _nitroCapsuleCenter;
    private float _nitroCapsuleRadius;
    private float _nitroCapsuleHeight;
    private int _nitroCapsuleDirction;

    /// <summary>
    /// Talk bubble, created only in Start and only for show levels. SetShowDeadNoLoop needs it to
    /// exist.
    /// </summary>
    private UIBubbleFollow _uiBubble;

    /// <summary>
    /// Position and rotation saved by FlyToCam in a show level. BackToRace returns the player to
    /// them.
    /// </summary>
    private Vector3 _oldFly2CamPos;
    private Quaternion _oldFly2CamRotation;


    //爬墙计时，超过一定时间还在爬则结束爬墙
    private float _climbTime;
    /// <summary>
    /// Seconds spent in ObstacleStay against a wall obstacle. At 3 s, LateUpdate applies the wall
    /// buff, plays the wall effect, switches to Hit01 and restarts the count. The climb timer above
    /// is the Time.time at which climbing began.
    /// </summary>
    private float _obsStayTime;
    /// <summary>
    /// Seconds spent in Hit01 after a wall hit. After 0.6 s the state goes back to ObstacleStay, so
    /// a blocked player is hit roughly every 3.6 s.
    /// </summary>
    private float _obsStayHitTime;
    /// <summary>
    /// Buff id applied by the wall loop. It is nonzero only after OnControllerColliderHit matched
    /// obstacle id 0 or 1. LateUpdate resets it once the state leaves ObstacleStay and Hit01.
    /// </summary>
    private int _wallBuffId;
    /// <summary>
    /// Wall obstacle that plays its attack effect each time the wall loop fires.
    /// </summary>
    private ObstacleModelBase _wallObsModel;

    //20151208 修正长时间无移动导致速度不正确
    public float maxMotorSpeedPerSec = 15;

    /// <summary>
    /// Scratch list of obstacle keys reused by PlayerPassObstacle. The pending list is read in one
    /// loop and the collected keys are removed afterwards, so no entry is removed while the list is
    /// being indexed.
    /// </summary>
    private List<string> tempList = new List<string>();

    #region 公共方法
    /// <summary>
    /// Runs before Init and Start. Fields that need only the hierarchy are filled here, and
    /// anything that needs racePlayerInfo waits for Start.
    /// </summary>
    private void Awake()
    {
        // FindChild returns null when the child is missing, so the model and the "PlayerMagnet"
        // child must exist or the next calls throw.
        _playerModel = transform.FindChild("PlayerModel");
        _playerModel.tag = DalsarexConstant.TAG_RACE_PLAYER_MODEL;
        _capsuleCollider = _playerModel.GetComponent<CapsuleCollider>();
        _neParent = _playerModel.FindChild("Bip001");

        _playerBuffController = GetComponent<PlayerBuffController>();
        _playerSkillController = GetComponent<PlayerSkillController>();
        _playerEffectController = GetComponent<PlayerEffectController>();
        playerAnimator = _playerModel.GetComponent<Animator>();

        _shadowProjector = shadowProjectorGo.GetComponent<Projector>();

        _playerMagnet = transform.FindChild("PlayerMagnet").GetComponent<PlayerMagnet>();
        // The magnet starts inactive. PlayerMagnetBegin activates it, and PlayerMagnetEnd or
        // PlayerMagnetForceEnd turns it off again.
        _playerMagnet.gameObject.SetActive(false);

        _splineInput = GetComponent<SplineInput>();
        _playerInput = GetComponent<PlayerInput>();
        _playerReplay = GetComponent<PlayerReplay>();
        _playerAI = GetComponent<PlayerAI>();
        _playerEmotion = GetComponent<PlayerEmotion>();

        _targetPlayerState = PlayerState.None;

        // Reading renderer.materials gives this renderer its own material instances. Each one is
        // copied again with new Material, so ResetMat can restore the original look after shaders
        // and colors were changed in place.
        _modelOldMatArr = new Material[modelGoArr.Length][];
        for (var i = 0; i < modelGoArr.Length; i++)
        {
            var go = modelGoArr[i];
            _modelOldMatArr[i] = new Material[go.renderer.materials.Length];
            for (var j = 0; j < go.renderer.materials.Length; j++)
            {
                var mat = new Material(go.renderer.materials[j]);
                _modelOldMatArr[i][j] = mat;
                // The anisotropic filtering level from the graphics setting is applied only to the
                // first material of the first model.
                if (i == 0 && j == 0)
                {
                    mat.mainTexture.anisoLevel = GameManager.graphicSetting.anisoLevel;
                }
            }
            go.renderer.receiveShadows = false;
        }

        _transparentShader = Shader.Find("iShader/TDiffuse");

        _isAccelerate = true;
        _isQTE = false;
        _isNitro = false;
        _isCurve = false;
        _isCurveUI = false;
        isFixedFollowWP = false;

        // The projector is shown only when the shadow type is None, and hidden otherwise.
        if (GameManager.graphicSetting.shadowType == ShadowType.None)
        {
            if (shadowProjectorGo != null)
                shadowProjectorGo.SetActive(true);
        }
        else
        {
            if (shadowProjectorGo != null)
                shadowProjectorGo.SetActive(false);
        }
    }

    // Use this for initialization
    private void Start()
    {
        _motor = GetComponent<CharacterMotor>();
        _controllerComponent = GetComponent<CharacterController>();

        _defaultCapsuleCenter = _controllerComponent.center;
        _defaultCapsuleHeight = _controllerComponent.height;
        _defaultCapsuleRadius = _controllerComponent.radius;

        // For example, a controller height of 1.8 gives a low-hit threshold of 0.36 in local
        // space.
        _lowHitPoint = _defaultCapsuleHeight / 5;

        // Equipment is instantiated from its prefab when the racer has nitro equipment and the
        // rabbit id is not 15. rabbitActType 1 and 2 pick NitroCore01 and NitroCore02 with their
        // capsule strings, and any other value uses NitroCore03 with capsuleAdjust3. Without
        // equipment, the pose is NitroCore01 and InitNitroCapsule(null) turns the capsule override
        // off.
        if (racePlayerInfo.nitroEquipment != null && racePlayerInfo.rabbitBase.rabbitId != 15)
        {
            var asset = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(racePlayerInfo.nitroEquipment.modelPath);

            var go = Instantiate(asset) as GameObject;

            _neController = go.GetComponent<NitroEquipmentController>();
            _neController.Init(racePlayerInfo, this, _neParent);

            if (racePlayerInfo.nitroEquipment.rabbitActType == 1)
            {
                _nitroCoreState = PlayerState.NitroCore01;
                InitNitroCapsule(racePlayerInfo.rabbitBase.capsuleAdjust1);
            }
            else if (racePlayerInfo.nitroEquipment.rabbitActType == 2)
            {
                _nitroCoreState = PlayerState.NitroCore02;
                InitNitroCapsule(racePlayerInfo.rabbitBase.capsuleAdjust2);
            }
            else
            {
                _nitroCoreState = PlayerState.NitroCore03;
                InitNitroCapsule(racePlayerInfo.rabbitBase.capsuleAdjust3);
            }
        }
        else
        {
            _nitroCoreState = PlayerState.NitroCore01;
            InitNitroCapsule(null);
        }
        _playerEffectController.InitEffect();

        // A show level starts in Running, with a default emotion for the local player. Other race
        // types start in ReadyMove, which SetPlayerState pairs with the rabbit's readySpeed.
        if (SingletonBase<RaceManager>.getInstance().raceInfo.raceType != RaceType.ShowLevel)
        {
            SetPlayerState(PlayerState.ReadyMove);
        }
        else
        {
            if (isPlayer)
            {
                _playerEmotion.SetDefaultEmotion(4);
            }
            SetPlayerState(PlayerState.Running);
        }

        // These are the base motor values. PlayerBuffJumpEnd, OnJump1st, OnJump2nd and OnLand
        // restore baseHeight to jumpHeight after shoe or forced jumps change it.
        _motor.jumping.baseHeight = racePlayerInfo.jumpHeight;
        _motor.movement.gravity = racePlayerInfo.gravity;

        _motor.movement.airSlideGravity = racePlayerInfo.slideGravity;

        // The local player sets up its HP bar and score factor and turns off its network AI
        // component.
        if (isPlayer)
        {
            UIRacePlayerController.Instance.InitHpBar(racePlayerInfo.curHp.GetValue(), racePlayerInfo.totalHp.GetValue());
            UIRacePlayerController.Instance.UpdateScoreFactor(racePlayerInfo.GetTotalScoreFactor(), false);
            GetComponent<PlayerAINetwork>().enabled = false;
        }

        bool isEquipSkill;
        // The skill shader is looked up only when InitSkillInfo reports an equipped skill.
        _playerSkillController.InitSkillInfo(racePlayerInfo, out isEquipSkill);
        if (isEquipSkill)
        {
            _skillShader = Shader.Find("Self-Illumin/GU/Diffuse");
        }

        //音乐
        racePlayerInfo.InitAudioClip();

        // In a show level, the local player and the other racer each get a talk bubble with its
        // own prefab, offset and timing.
        if (isShowLevel)
        {
            if (isPlayer)
            {
                _uiBubble = UIRacePlayerController.Instance.ShowTalkBubble(DalsarexConstant.PREFAB_BUBBLE_2_Race);
                _uiBubble.SetTalk("Stop!");
                _uiBubble.StartFollow(transform, new Vector3(0, 0.7f, 0), new Vector2(-50, 0), 2.5f, false, 2.5f, 2);

            }
            else
            {
                _uiBubble = UIRacePlayerController.Instance.ShowTalkBubble(DalsarexConstant.PREFAB_BUBBLE_1_Race);
                _uiBubble.SetTalk("好重啊！！！");
                _uiBubble.StartFollow(transform, new Vector3(0, 0.7f, 0), new Vector2(70, 0), 2.5f, true, 2.8f, 0.7f);
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (SingletonBase<RaceManager>.getInstance().isPause)
        {
            return;
        }

        var raceInfo = RaceScene.getInstance().raceInfo;

        // During ReadyMove, the local player turns 10 degrees per second and keeps walking along
        // its own forward direction.
        if (raceInfo.raceState == RaceState.ReadyMove && isPlayer)
        {
            transform.Rotate(Vector3.up, 10 * Time.deltaTime);
            _motor.inputMoveDirection = transform.forward;
        }
        // After the finish, only the board check and the pending state run. The pending state is
        // usually the FinishRaceWin or FinishRaceLose queued by PlayerStopRunReal or PlayerEnding.
        if (racePlayerInfo.isFinish)
        {
            PlayerOffBoard();
            ChangeRunStateToTargetState();
            return;
        }

        // runTime grows while the race is running, or while this racer has started and not
        // finished. The local HUD and the level-mode-3 target notification are refreshed only on
        // even frames.
        if (raceInfo.raceState == RaceState.Racing || (racePlayerInfo.isStart && !racePlayerInfo.isFinish))
        {
            racePlayerInfo.runTime.AddValue(Time.deltaTime);
            if (isPlayer && Time.frameCount % 2 == 0)
            {
                if (raceInfo.raceType == RaceType.Level && raceInfo.dataLevel.levelMode == 3 ||
                    raceInfo.raceType == RaceType.Ladder || raceInfo.raceType == RaceType.PVP)
                {
                    UIRacePlayerController.Instance.UpdateRunTime(racePlayerInfo);
                }
                if (raceInfo.raceType == RaceType.Level && raceInfo.dataLevel.levelMode == 3)
                {
                    SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 1, NotificationPool.GetInstance().GetNote(1));
                }
            }
        }

        PlayerJump();
        PlayerAirSlide();
        PlayerAccelerate();
        CheckPlayerAirSlideDash();

        ChangeRunStateToTargetState();

        PlayerAnimationSpeed();

        // topSpeedDuration is zeroed by SetMotorMaxSpeed whenever speed drops below the maximum.
        // The notification fires once per full second of unbroken top speed. For example, at 2.05
        // s with the last mark at 1.02, the difference 1.03 is at least 1, so it posts and moves
        // the mark to 2.05.
        if (racePlayerInfo.isTopSpeed)
        {
            racePlayerInfo.topSpeedDuration += Time.deltaTime;
            racePlayerInfo.totalTopSpeedDuration += Time.deltaTime;
            if (isPlayer && (racePlayerInfo.topSpeedDuration - racePlayerInfo.lastTopSpeedDuration.GetValue()) >= 1)
            {
                SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 19, NotificationPool.GetInstance().GetNote(19));
                racePlayerInfo.lastTopSpeedDuration.SetValue(racePlayerInfo.topSpeedDuration);
            }
        }

        PlayerOffBoard();

        //撞击无敌时间控制
        if (_hitProtectTime != 0 && (Time.time - _hitProtectTime) > 0.6f)
        {
            ChangeMatToTransparent();

            _hitProtectTime = 0;
        }

        if (sceneMinY - transform.position.y > 10)
        {
            ResetPlayer();
        }
    }

    /// <summary>
    /// Runs after the motor has moved this frame. The frame's moveDistance and grounded state are
    /// final here, so buff speed, obstacle passing and distance are handled in this method.
    /// </summary>
    private void LateUpdate()
    {
        if (SingletonBase<RaceManager>.getInstance().isPause)
        {
            return;
        }

        if (racePlayerInfo.isStart && !racePlayerInfo.isFinish)
        {
            // A motor speed buff is applied here every frame. Update's PlayerAccelerate may have
            // just resynced the motor to curSpeed, and this call multiplies the result again.
            PlayerMotorSpeedBuffChange();

            PlayerPassObstacle();

            racePlayerInfo.distance.AddValue(_motor.movement.moveDistance);
            racePlayerInfo.distance4Endless += _motor.movement.moveDistance;
            if (SingletonBase<RaceManager>.getInstance().raceInfo.raceType == RaceType.Endless)
            {
                UIRacePlayerController.Instance.UpdateEndlessProgress(racePlayerInfo);
            }

            // Before control is handed over, distance covered while the key waypoint index is 0 or
            // 1 goes into distance2ndKeyWp. The first frame past that runs the one-time start-up:
            // HUD, camera follow, the first lap count and the starting nitro. Setting isCanControl
            // to true keeps it from running again.
            if (!racePlayerInfo.isCanControl && GetCurrentKeyWaypointIndex() <= 1)
            {
                racePlayerInfo.distance2ndKeyWp += _motor.movement.moveDistance;
            }
            else if (!racePlayerInfo.isCanControl)
            {
                var raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
                if (isPlayer)
                {
                    UIRacePlayerController.Instance.ShowDefault();
                    if (racePlayerInfo.isJustStart)
                    {
                        racePlayerInfo.isJustStart = false;
                        if (raceInfo.totalPlayerCount > 1)
                        {
                            RaceScene.getInstance().cameraLeaderController.RunFollowWP();
                            RaceScene.getInstance().cameraController.ResetCamera();
                        }
                    }
                }
                // curLoop 0 becomes 1 here, which counts the start crossing. In PVP, only the
                // local player counts it here.
                if (racePlayerInfo.curLoop == 0 && (raceInfo.raceType != RaceType.Endless))
                {
                    if (raceInfo.raceType == RaceType.PVP)
                    {
                        if (isPlayer)
                        {
                            FinishOneLoop();
                        }
                    }
                    else
                    {
                        FinishOneLoop();
                    }
                }

                AddNitro(racePlayerInfo.nitroMgr.startNitroValue);
                racePlayerInfo.isCanControl = true;
            }

            // Above 0.1 units from the ground counts as in the air for skill triggers, with 1
            // meaning in the air and 0 meaning grounded.
            if (_motor.distanceToGround > 0.1f)
            {
                _playerSkillController.DoTrigger(SkillTriggerType.InAir, 1);
            }
            else
            {
                _playerSkillController.DoTrigger(SkillTriggerType.InAir, 0);
            }

            if (isPlayer)
            {
                if (!_motor.isFixedFollowWP)
                {
                    // When the local player is more than 1.8 units from the ground, or the motor
                    // reports -1, the camera zooms out and widens once. The first LateUpdate after
                    // OnLand records _landTime resets it, because Time.time minus _landTime is
                    // already at least 0.
                    if (_motor.distanceToGround > 1.8f || (_motor.distanceToGround == -1))
                    {
                        if (!_isOutOfScreen)
                        {
                            RaceScene.getInstance().cameraController.ChangeDistance(4);
                            RaceScene.getInstance().cameraController.ChangeFov(DalsarexConstant.OUT_SCREEN_FOV);
                            _isOutOfScreen = true;
                        }
                    }
                }

                if (_isOutOfScreen && (_landTime != 0) && (Time.time - _landTime >= 0))
                {
                    RaceScene.getInstance().cameraController.ResetDistance();
                    RaceScene.getInstance().cameraController.ResetFov();

                    _isOutOfScreen = false;
                    _landTime = 0;
                }
            }
        }

        // Climbing cannot last longer than 2.5 s from PlayerClimb. After that the player is put
        // back into Running.
        if (playerState == PlayerState.Climbing && (Time.time - _climbTime > 2.5f))
        {
            SetPlayerState(PlayerState.Running);
        }

        // While blocked by a wall whose buff id was set, the player alternates between 3 s in
        // ObstacleStay and 0.6 s in Hit01, and each switch to Hit01 applies the wall buff again.
        // Any other state clears the wall data, which ends the loop.
        if (playerState == PlayerState.ObstacleStay)
        {
            if (_wallBuffId != 0)
            {
                _obsStayTime += Time.deltaTime;
                if (_obsStayTime >= 3f)
                {
                    _wallObsModel.PlayAttackEffect();
                    _playerBuffController.ConstructBuffTaskNode(_wallBuffId, null);
                    _playerEffectController.DoEffectWall();
                    SetPlayerState(PlayerState.Hit01);
                    _obsStayTime = 0;
                    _obsStayHitTime = 0;
                }
            }
        }
        else if (playerState == PlayerState.Hit01)
        {
            if (_wallBuffId != 0)
            {
                _obsStayHitTime += Time.deltaTime;
                if (_obsStayHitTime >= 0.6f)
                {
                    SetPlayerState(PlayerState.ObstacleStay);
                    _obsStayHitTime = 0;
                }
            }
        }
        else
        {
            _wallObsModel = null;
            _obsStayTime = 0;
            _wallBuffId = 0;
        }
    }

    #endregion

    #region 私有方法


    #region 初始化
    /// <summary>
    /// Must be called before Start. It swaps the listed animation slots for clips matching the
    /// avatar type through an override controller. It also sets isShowLevel from the race type.
    /// </summary>
    public void Init(RacePlayerInfo racePlayerInfo)
    {
        this.racePlayerInfo = racePlayerInfo;
        isPlayer = racePlayerInfo.isPlayer;
        _overrideController = new AnimatorOverrideController();
        _overrideController.runtimeAnimatorController = playerAnimator.runtimeAnimatorController;

        BpUtil.ChangeAnimationClip(_overrideController, "ReadyShow", racePlayerInfo.rabbitAvatar.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "RaceWin", racePlayerInfo.rabbitAvatar.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "RaceWin_loop", racePlayerInfo.rabbitAvatar.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "RaceLose", racePlayerInfo.rabbitAvatar.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "RaceLose_loop", racePlayerInfo.rabbitAvatar.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "AirSlide", racePlayerInfo.rabbitAvatar.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "Idle", racePlayerInfo.rabbitAvatar.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "MoveToStartLine", racePlayerInfo.rabbitAvatar.avatType);
        BpUtil.ChangeAnimationClip(_overrideController, "Landing1_1", racePlayerInfo.rabbitAvatar.avatType);

        playerAnimator.runtimeAnimatorController = _overrideController;

        var raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        if (raceInfo.raceType == RaceType.ShowLevel)
        {
            isShowLevel = true;
        }
        else if (raceInfo.raceType == RaceType.GVG)
        {
            // In GVG, the pair whose original clip is named "Idle" is found, and its original clip
            // fills both RaceLose slots, so a losing racer plays the idle clip.
            for (var i = 0; i < _overrideController.clips.Length; i++)
            {
                var pair = _overrideController.clips[i];
                if (pair.originalClip.name == "Idle")
                {
                    _overrideController["RaceLose"] = pair.originalClip;
                    _overrideController["RaceLose_loop"] = pair.originalClip;
                    break;
                }
            }
        }
        else
        {
            isShowLevel = false;
        }
    }

    /// <summary>
    /// Local player only. It lifts the player 50 units, caps speed at 3 and starts nitro in
    /// scene-show mode, which skips the stats, audio and speed boost.
    /// </summary>
    public void DoSceneShow()
    {
        if (!isPlayer)
            return;

        transform.position += Vector3.up * 50;
        SetMotorMaxSpeed(3f);
        StartNitro(true);
        _motor.inputMoveDirection = transform.forward;
    }

    /// <summary>
    /// Local player only. It returns to the start position, ends the scene-show nitro and stops
    /// input. With isSceneShow set, EndNitro skips its "started and in nitro" guard.
    /// </summary>
    public void DoReadyShow()
    {
        if (!isPlayer)
            return;

        transform.position = racePlayerInfo.initPos;

        StopNitro(true);
        _motor.inputMoveDirection = Vector3.zero;

        var raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;

        if (raceInfo.raceType == RaceType.ShowLevel)
        {
            var cameraLeaderController = RaceScene.getInstance().cameraLeaderController;
            cameraLeaderController.transform.position = transform.position;
        }
        else if (raceInfo.totalPlayerCount == 1)
        {
            // For a single-player race, the player and the camera leader are lifted 20 units with
            // gravity off. ReadyShowCoroutine then drops them, and OnLand catches the landing
            // through _isSceneShowFall.
            transform.position += Vector3.up * 20;
            _isSceneShowFall = true;
            SetIgnoreGravity(true);
            var cameraLeaderController = RaceScene.getInstance().cameraLeaderController;
            cameraLeaderController.transform.position = transform.position;
            cameraLeaderController.SetIgnoreGravity(true);
        }
        
        StartCoroutine(ReadyShowCoroutine());
    }

    /// <summary>
    /// In a show level: wait 1 s, start music and camera, wait 0.5 s, start the AI, hold both this
    /// racer and the track-2 racer without acceleration for 4 s, then reset the camera and resume.
    /// In a single-player race: fall with gravity, move toward waypoint 0 unless resuming, play
    /// Landing1, wait for OnLand, then play Landing2. Any other race goes straight to ReadyMove.
    /// </summary>
    IEnumerator ReadyShowCoroutine()
    {
        var raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        if (raceInfo.raceType == RaceType.ShowLevel)
        {
            yield return new WaitForSeconds(1.0f);

            SingletonBase<AudioManager>.GetInstance().PlayPreloadBgm();

            RaceScene.getInstance().cameraController.StartFollow();
            RaceScene.getInstance().cameraController.AdjustShowLevelStartPos();

            yield return new WaitForSeconds(0.5f);

            RaceScene.getInstance().StartDevilAI();
            RaceScene.getInstance().FinishRaceReadyShow(racePlayerInfo);

            StopAccelerate();
            RaceScene.getInstance().GetPlayerControllerByTrackId(2).StopAccelerate();

            yield return new WaitForSeconds(4f);

            RaceScene.getInstance().FinishRaceReadyMove(racePlayerInfo);
            RaceScene.getInstance().cameraController.ResetCameraImmediate();

            ResumeAccelerate();
            RaceScene.getInstance().GetPlayerControllerByTrackId(2).ResumeAccelerate();


        }
        else if (raceInfo.totalPlayerCount == 1)
        {
            var leaderCameraController = RaceScene.getInstance().cameraLeaderController;
            

            SetPlayerState(PlayerState.Falling);
            _playerEffectController.DoEffectSpeedLineV(EffectOpType.Play);
            yield return new WaitForSeconds(0.5f);

            SingletonBase<AudioManager>.GetInstance().PlayPreloadBgm();

            SetIgnoreGravity(false);
            leaderCameraController.SetIgnoreGravity(false);
            yield return new WaitForSeconds(0.1f);

            SetMotorMaxSpeed(0.5f);
            leaderCameraController.SetMotorMaxSpeed(0.5f);

            if (!SingletonBase<RaceManager>.getInstance().raceInfo.isResume)
            {
                var pos = _splineInput.GetWaypointByIndex(0).transform.position;
                _splineInput.MoveToWaypoint(pos);
                leaderCameraController.MoveToWaypoint(pos);
            }

            RaceScene.getInstance().FinishRaceReadyMove(racePlayerInfo);

            yield return new WaitForSeconds(1.2f);

            yield return new WaitForSeconds(0.6f);

            SetPlayerState(PlayerState.Landing1);
            _playerEffectController.DoEffectLanding();
            // Polled every 0.1 s. If OnLand never runs, the coroutine keeps waiting and Landing2
            // is never played.
            while (_isSceneShowFall)
            {
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0.5f);
            RaceScene.getInstance().StartDevilShow();
            SetPlayerState(PlayerState.Landing2);

        }
        else
        {
            SetPlayerState(PlayerState.ReadyMove);
        }
    }

    public void FinishLanding2()
    {
        RaceScene.getInstance().FinishRaceReadyShow(racePlayerInfo);
    }

    /// <summary>
    /// For a non-local racer with no replay string, this racer becomes a static network opponent:
    /// the animator is set to value 99, and this component and the motor are disabled. A racer with
    /// a replay runs normally.
    /// </summary>
    public void Init4PVP()
    {
        if (isPlayer)
            return;

        if (string.IsNullOrEmpty(racePlayerInfo.playerReplay))
        {
            playerAnimator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, 99);

            enabled = false;
            _motor.enabled = false;
            isPlayerNetwork = true;
            isPVPOpp = true;
        }
        else
        {
            isPlayerNetwork = false;
        }
    }

    public void FinishPvp()
    {
        if (isPlayer)
            return;

        racePlayerInfo.isFinish = true;
        RaceScene.getInstance().ShowPause4PVPLadder();
    }

    #endregion

    /// <summary>
    /// A pending state is applied only when playerState is a running state and the animator is
    /// really in a running clip. Applying it resyncs the motor to curSpeed, which drops any
    /// temporary motor boost. Returns true when a state was applied.
    /// </summary>
    private bool ChangeRunStateToTargetState()
    {
        if (_targetPlayerState != PlayerState.None
            && IsRunningState() && CheckAnimatorState(PlayerState.Running))
        {
            Debug.Log("_targetPlayerState=" + _targetPlayerState + " racePlayerInfo.curSpeed=" + racePlayerInfo.curSpeed);
            SetPlayerState(_targetPlayerState);
            _targetPlayerState = PlayerState.None;
            SyncMotorMaxSpeed();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Looks up the layer and state name for the enum value in ANIMATION_STATE. For Running, it
    /// also accepts the states in entries 26 and 27 of that table.
    /// </summary>
    public bool CheckAnimatorState(PlayerState state)
    {
        var stateInfo = DalsarexConstant.ANIMATION_STATE[(int)state];
        var check = playerAnimator.GetCurrentAnimatorStateInfo(stateInfo.layer).IsName(stateInfo.stateName);

        if ((!check) && (state == PlayerState.Running))
        {
            stateInfo = DalsarexConstant.ANIMATION_STATE[26];
            check = playerAnimator.GetCurrentAnimatorStateInfo(stateInfo.layer).IsName(stateInfo.stateName);

            if (!check)
            {
                stateInfo = DalsarexConstant.ANIMATION_STATE[27];
                check = playerAnimator.GetCurrentAnimatorStateInfo(stateInfo.layer).IsName(stateInfo.stateName);
            }
        }

        return check;
    }

    public bool IsNitroState()
    {
        return IsNitroState(playerState);
    }

    public bool IsNitroState(PlayerState state)
    {
        return (state == PlayerState.NitroCore01 ||
                state == PlayerState.NitroCore02 ||
                state == PlayerState.NitroCore03);
    }

    public bool IsRunningState()
    {
        return IsRunningState(playerState);
    }

    public bool IsRunningState(PlayerState state)
    {
        return (state == PlayerState.Running ||
                state == PlayerState.Running1 ||
                state == PlayerState.Running2);
    }

    /// <summary>
    /// Central state switch. Any running request is first turned into Running, Running1 or Running2
    /// from the current motor speed. runningStateTime is updated even if the request is ignored
    /// later. Unless isRespawn is set, asking for the current state, or asking while in
    /// FinishRaceLose, FinishRaceWin or ShowDead, changes nothing.
    /// </summary>
    private void SetPlayerState(PlayerState state, bool isRespawn = false)
    {
        if (racePlayerInfo.isStart && isPVPOpp)
        {
            return;
        }

        // Resets any animation speed scaling. PlayerAnimationSpeed sets it again on the next
        // Update.
        playerAnimator.speed = 1f;

        if(IsRunningState(state))
        {
            runningStateTime = Time.time;
            var curSpeed = GetMotorSpeed();
            // For example, a motor speed above PLAYER_CHANGE_RUN_STYLE_SPEED1 but not above SPEED2
            // turns any running request into Running1.
            if (curSpeed <= DalsarexConstant.PLAYER_CHANGE_RUN_STYLE_SPEED1)
            {
                state = PlayerState.Running;
            }
            else if (DalsarexConstant.PLAYER_CHANGE_RUN_STYLE_SPEED1 < curSpeed && curSpeed <= DalsarexConstant.PLAYER_CHANGE_RUN_STYLE_SPEED2)
            {
                state = PlayerState.Running1;
            }
            else if (DalsarexConstant.PLAYER_CHANGE_RUN_STYLE_SPEED2 < curSpeed)
            {
                state = PlayerState.Running2;
            }
        }
        else if(playerState == PlayerState.FinishRaceLose)
        {
            SingletonBase<ObstacleManager>.getInstance().GetNearestObs(transform.position).HideObstacle();
        }

        if(!isRespawn)
        {
            if (playerState == state || 
                playerState == PlayerState.FinishRaceLose || 
                playerState == PlayerState.FinishRaceWin ||
                playerState == PlayerState.ShowDead)
                return;
        }

        playerState = state;
        racePlayerInfo.playerState = playerState;

        var stateAnimationStr = DalsarexConstant.ANIMATION_STATE[(int)state].stateName;
        // Network opponents and states with an empty name in the table do not touch the animator
        // parameter.
        if (stateAnimationStr != string.Empty && !isPlayerNetwork)
            playerAnimator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)state);

        // The start-curve bool is only set here, never cleared.
        if ((state == PlayerState.CurveLeft0) || (state == PlayerState.CurveRight0))
            playerAnimator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_START_CURVE, true);

        _playerEffectController.PlayStateEffect(state);

		if(playerSubController != null)
			playerSubController.SetPlayerState(state);

        // Any state other than Climbing clears all climb flags and the climb timer, so the motor
        // stops its climb movement.
        if (state != PlayerState.Climbing)
        {
            _motor.isClimbHang = false;
            _motor.isClimbUp = false;
            _motor.isClimbFoward = false;
            _motor.isClimb = false;
            _climbTime = 0;
        }

        // Some states come with a motor speed: ObstacleStay and ReadyShow stop the player,
        // ReadyMove uses the rabbit's ready speed, and BalanceBeam uses a fixed speed.
        if (state == PlayerState.ObstacleStay)
        {
            SetMotorMaxSpeed(0);
        }

        if (state == PlayerState.ReadyMove)
        {
            SetMotorMaxSpeed(racePlayerInfo.rabbitBase.readySpeed);
        }

        if(state == PlayerState.ReadyShow)
        {
            SetMotorMaxSpeed(0);
        }
        
        if(state == PlayerState.BalanceBeam)
        {
            SetMotorMaxSpeed(DalsarexConstant.SPEED_BALANCE_BEAM_PERFECT);
        }

        // For the local player the sound follows the camera; for other racers it plays at the
        // racer.
        if (state == PlayerState.Hit01 || state == PlayerState.Hit02 || state == PlayerState.Hit03)
        {
            if (isPlayer)
            {
                var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(racePlayerInfo.audioClipHit,
                    Camera.main.transform, 1, true);
            }
            else
            {
                var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(racePlayerInfo.audioClipHit, transform);
            }
        }
        else if(state == PlayerState.BuffDash)
        {
            if (isPlayer)
            {
                var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_SPRINT, Camera.main.transform, 1, true);
            }
            else
            {
                var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_SPRINT, transform);
            }
        }

        _playerEmotion.ShowEmotionWithState(state);

        // The state is already assigned here, so IsNitroState() sees the new state. Entering nitro
        // shows the equipment and applies the parsed capsule when one exists. Leaving it restores
        // the default capsule with direction 1, the Y axis, but only if the capsule was changed.
        if (IsNitroState())
        {
            ShowNitroEquipment();
            if (_nitroCapsuleRadius != -1)
            {
                _capsuleCollider.center = _nitroCapsuleCenter;
                _capsuleCollider.radius = _nitroCapsuleRadius;
                _capsuleCollider.height = _nitroCapsuleHeight;
                _capsuleCollider.direction = _nitroCapsuleDirction;
                _isChangedCapsule = true;
            }
        }
        else
        {
            HideNitroEquipment();
            if (_isChangedCapsule)
            {
                _capsuleCollider.center = _defaultCapsuleCenter;
                _capsuleCollider.radius = _defaultCapsuleRadius;
                _capsuleCollider.height = _defaultCapsuleHeight;
                _capsuleCollider.direction = 1;
                _isChangedCapsule = false;
            }
        }
        
    }

    /// <summary>
    /// Ends nitro and whatever the player is doing, so that a finish state can follow. A curve is
    /// ended and set to Running, and a grounded player is set to Running. A climbing player is only
    /// flagged, so OnLand can stop it after the finish. Then slide and jump input are cleared and
    /// _isQTE is set. Returns false only in the climbing case, so callers keep the move direction.
    /// </summary>
    private bool CancelOtherState()
    {
        var stopNitro = true;

        if (_isNitro)
        {
            if (isPlayer)
            {
                UIRacePlayerController.Instance.StopPlayerNitro();
            }
            else
            {
                racePlayerInfo.nitroMgr.StopNitro(this);
            }
        }

        if (IsRunningState() && CheckAnimatorState(PlayerState.Running))
        {
        }
        else
        {
            if (playerState == PlayerState.CurveLeft0 || playerState == PlayerState.CurveRight0)
            {
                EndCurveQTE();
                HideCurveQTEUI(null);
                SetPlayerState(PlayerState.Running);
            }
            else if (playerState == PlayerState.Climbing)
            {
                _isClimbingEndless = true;
                stopNitro = false;
            }
            else if (IsGrounded())
            {
                SetPlayerState(PlayerState.Running);
            }

            _isQTE = true;
            _motor.inputAirSlide = false;
            _motor.inputJump = false;
        }

        // Drops any queued buff or hit state, so only a finish or curve state can still be
        // pending.
        ResetBuffSpeed();


        return stopNitro;
    }

    public void PlayerSyncPos(PlayerActionInfo actionInfo)
    {
    }

    /// <summary>
    /// Sets Running right away and queues the finish state. ChangeRunStateToTargetState applies it
    /// once the animator is in a running clip.
    /// </summary>
    public void PlayerEnding(bool isWin)
    {
        SetPlayerState(PlayerState.Running);

        if (isWin)
        {
            _targetPlayerState = PlayerState.FinishRaceWin;
        }
        else
        {
            _targetPlayerState = PlayerState.FinishRaceLose;
        }
    }

    /// <summary>
    /// With isForce, the camera leader is reset and the board is no longer watched. Otherwise,
    /// while a board height is set, the same reset happens once the player is below it or the
    /// camera leader has reached it.
    /// </summary>
    public void PlayerOffBoard(bool isForce = false)
    {
        if (isForce)
        {
            RaceScene.getInstance().cameraLeaderController.ResetCamLeaderPos();
            boardHeight = 0;
        }
        else if (boardHeight != 0)
        {
            if (transform.position.y < boardHeight ||
                RaceScene.getInstance().cameraLeaderController.transform.position.y >= boardHeight)
            {
                RaceScene.getInstance().cameraLeaderController.ResetCamLeaderPos();
                boardHeight = 0;
                isOffBoard = true;
            }
        }
    }

    public void ThrowItem()
    {
    }

    #region 动画播放速度
    /// <summary>
    /// Scales animation playback to movement: motor speed divided by each style's reference speed,
    /// capped at ANIMATION_MAX_SPEED. For example, BuffDash at motor speed 6 gives 6 / 4 = 1.5
    /// unless the cap is lower. Other states play at 1.
    /// </summary>
    private void PlayerAnimationSpeed()
    {
        float speed = 1;
        if (playerState == PlayerState.Running)
        {
            speed = Mathf.Min(_motor.movement.maxForwardSpeed / DalsarexConstant.PLAYER_INIT_SPEED0, DalsarexConstant.ANIMATION_MAX_SPEED);
        }
        else if (playerState == PlayerState.Running1)
        {
            speed = Mathf.Min(_motor.movement.maxForwardSpeed / DalsarexConstant.PLAYER_INIT_SPEED1, DalsarexConstant.ANIMATION_MAX_SPEED);
        }
        else if (playerState == PlayerState.Running2)
        {
            speed = Mathf.Min(_motor.movement.maxForwardSpeed / DalsarexConstant.PLAYER_INIT_SPEED2, DalsarexConstant.ANIMATION_MAX_SPEED);
        }
        else if (playerState == PlayerState.BuffSlowRun)
        {
            speed = Mathf.Min(_motor.movement.maxForwardSpeed / 1.5f, DalsarexConstant.ANIMATION_MAX_SPEED);
        }
        else if (playerState == PlayerState.BuffDash)
        {
            speed = Mathf.Min(_motor.movement.maxForwardSpeed / 4f, DalsarexConstant.ANIMATION_MAX_SPEED);
        } 
        else if (playerState == PlayerState.AirSlideDash)
        {
            speed = Mathf.Min(_motor.movement.maxForwardSpeed / 4f, DalsarexConstant.ANIMATION_MAX_SPEED);
        }

        playerAnimator.speed = speed;
    }

    #endregion

    #region 加速
    /// <summary>
    /// While acceleration is on and the player is running or in BuffDash with nothing pending,
    /// curSpeed grows by one frame's worth and is pushed to the motor. Asking for Running again
    /// lets SetPlayerState change style when speed crosses a threshold, and repeats are ignored.
    /// BuffDash is left as it is.
    /// </summary>
    private void PlayerAccelerate()
    {
        if (_isAccelerate)
        {
            if (IsRunningState() || playerState == PlayerState.BuffDash)
            {
                if (_targetPlayerState == PlayerState.None)
                {
                    racePlayerInfo.DoDeltaSpeed(Time.deltaTime);

                    SyncMotorMaxSpeed();

                    if (playerState != PlayerState.BuffDash)
                    {
                        SetPlayerState(PlayerState.Running);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only an actual change is stored and synced. SetMotorMaxSpeed is also where the top-speed
    /// flag is updated.
    /// </summary>
    public void SetRacePlayerSpeed(float speed)
    {
        if (speed == racePlayerInfo.curSpeed)
            return;

        racePlayerInfo.SetCurSpeed(speed);
        SyncMotorMaxSpeed();
    }

    private void SyncMotorMaxSpeed()
    {
        SetMotorMaxSpeed(racePlayerInfo.curSpeed);
    }

    /// <summary>
    /// Motor speed = min(speed, maxMotorSpeedPerSec) x (1 + extraPercentMotorSpeed). For example,
    /// 20 with a cap of 15 and an extra of 0.1 gives 16.5. Reaching maxSpeedPerSec turns on the
    /// top-speed flag and skill trigger. Dropping below it turns them off and zeroes
    /// topSpeedDuration.
    /// </summary>
    public void SetMotorMaxSpeed(float speed)
    {
        _motor.movement.maxForwardSpeed = Mathf.Min(speed, maxMotorSpeedPerSec) * (1 + racePlayerInfo.extraPercentMotorSpeed);

        if (_motor.movement.maxForwardSpeed >= racePlayerInfo.maxSpeedPerSec)
        {
            _playerSkillController.DoTrigger(SkillTriggerType.TopSpeed, 1);
            racePlayerInfo.isTopSpeed = true;
        }
        else
        {
            _playerSkillController.DoTrigger(SkillTriggerType.TopSpeed, 0);
            racePlayerInfo.isTopSpeed = false;
            racePlayerInfo.topSpeedDuration = 0;
        }
    }

    /// <summary>
    /// percent is a fraction: 0.2 gives curSpeed x 1.2, and -1 gives 0.
    /// </summary>
    public void AddRacePlayerSpeed(float percent)
    {
        var changeValue = racePlayerInfo.curSpeed;
        changeValue*=(1 + percent);

        SetRacePlayerSpeed(changeValue);
    }
    #endregion

    #region 速度获取
    public float GetMotorSpeed()
    {
        return _motor.movement.maxForwardSpeed;
    }

    public Vector3 GetMotorVelocity()
    {
        return _motor.movement.velocity;
    }
    #endregion

    public void PlayerRun()
    {
        SetPlayerState(PlayerState.Running);
    }

    public CollisionFlags GetMotorCollisionFlag()
    {
        return _motor.movement.collisionFlags;
    }

    public bool IsGrounded()
    {
        return _motor.grounded;
    }

    public void StopAccelerate()
    {
        _isAccelerate = false;
    }

    public void ResumeAccelerate()
    {
        _isAccelerate = true;
    }

    /// <summary>
    /// Runs only while racing. At the apex of the first or second jump, a held jump button starts a
    /// slide and zeroes vertical velocity. Releasing the button ends the slide; if already gliding,
    /// the release time and height are recorded. When the glide has gone on longer than
    /// airSlideDashDiffTime after that release, it becomes AirSlideFall. A landing within that
    /// window becomes a dash in OnLand.
    /// </summary>
    private void PlayerAirSlide()
    {
        if (racePlayerInfo.IsRacing())
        {

            if (playerState == PlayerState.Jumping1st || playerState == PlayerState.Jumping2nd)
            {
                if ((!_motor.inputAirSlide) && _playerInput.jumpBtnDown.isClick && _motor.jumping.isReachApex && (!_isQTE))
                {
                    _motor.inputAirSlide = true;
                    _motor.movement.velocity.y = 0;
                    racePlayerInfo.slideCount.AddValue(1);

                    if (isPlayer)
                    {
                        SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 4, NotificationPool.GetInstance().GetNote(4));
                    }
                }
            }

            if (_playerInput.JumpBtnUp.isClick)
            {
                _playerInput.JumpBtnUp.isUsed = true;

                if (playerState == PlayerState.AirSliding)
                {
                    _airSlideUpTime = Time.time;
                    _airSlideUpDTG = _motor.distanceToGround;
                }

                _motor.inputAirSlide = false;
            }

            // During a QTE, the slide is forced off and the release is faked as five seconds old
            // at height 10. Unless airSlideDashDiffTime exceeds five seconds, this gives
            // AirSlideFall and no dash on landing.
            if (_isQTE)
            {
                _motor.inputAirSlide = false;
                _airSlideUpTime = Time.time - 5;
                _airSlideUpDTG = 10;
            }

            //从滑翔状态下落
            if (playerState == PlayerState.AirSliding && _airSlideUpTime != 0 &&
                _airSlideUpDTG != 0)
            {
                var diffTime = Time.time - _airSlideUpTime;
                if (diffTime > racePlayerInfo.airSlideDashDiffTime)
                {
                    SetPlayerState(PlayerState.AirSlideFall);
                }
            }
        }
    }

    /// <summary>
    /// Ends an AirSlideDash once airSlideDashDuration has passed or a QTE starts. The motor goes
    /// back to curSpeed, and Running is restored if the dash state is still active.
    /// </summary>
    private void CheckPlayerAirSlideDash()
    {
        if (_airSlideDashTime != 0)
        {
            var delta = Time.time - _airSlideDashTime;
            if (delta >= racePlayerInfo.airSlideDashDuration || _isQTE)
            {
                SyncMotorMaxSpeed();

                if (playerState == PlayerState.AirSlideDash)
                {
                    SetPlayerState(PlayerState.Running);
                }

                _airSlideDashTime = 0;
            }
        }
    }

    public void CancelAirSlide()
    {
        _motor.inputAirSlide = false;
    }

    /// <summary>
    /// Forced jumps skip input handling. A fresh press is marked used whether or not CanJump allows
    /// it, so one press gives at most one jump. A shoe buff charge is spent per jump and raises
    /// baseHeight until landing. A zero motor speed is raised to MIN_MOTOR_SPEED so the jump still
    /// moves forward.
    /// </summary>
    private void PlayerJump()
    {
        if (_motor.isForceJump)
            return;

        if (racePlayerInfo.IsRacing())
        {
            if (_playerInput.jumpBtnDown.isClick && !_playerInput.jumpBtnDown.isUsed)
            {
                if (CanJump())
                {
                    if (IsNitroState())
                    {
                        _motor.isFallJump = true;
                    }
                   
                    racePlayerInfo.jumpCount.AddValue(1);

                    if (racePlayerInfo.jumpHeightBuff != null && racePlayerInfo.jumpHeightBuff.buffCount > 0)
                    {
                        racePlayerInfo.jumpHeightBuff.buffCount--;
                        racePlayerInfo.jumpWithShoeCount.AddValue(1);
                        _motor.jumping.baseHeight = racePlayerInfo.jumpHeightBuff.BuffValue;

                        if (isPlayer)
                        {
                            SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 17, NotificationPool.GetInstance().GetNote(17));
                        }
                    }

                    if (_motor.movement.maxForwardSpeed == 0)
                    {
                        SetMotorMaxSpeed(DalsarexConstant.MIN_MOTOR_SPEED);
                    }

                    _motor.inputJump = true;
                    _airSlideUpTime = 0;
                    _airSlideUpDTG = 0;

                    string jumpMusicId;
                    // A press while already in Jumping1st is the second jump, so it gets the
                    // second-jump sound.
                    if (playerState == PlayerState.Jumping1st)
                    {
                        jumpMusicId = SoundConstant.EFFECT_JUMP_2ND;
                    }
                    else
                    {
                        jumpMusicId = SoundConstant.EFFECT_JUMP_1ST;
                    }

                    if (isPlayer)
                    {
                        var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(jumpMusicId, Camera.main.transform, 1f);
                    }
                    else
                    {
                        var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(jumpMusicId, transform, 1f);
                    }
                }

                _playerInput.jumpBtnDown.isUsed = true;

                if (SingletonBase<RaceManager>.getInstance().raceInfo.raceType == RaceType.PVP && isPlayer)
                {
                    PVPNetwork.getInstance().DoSyncAction(PlayerActType.BtnJumpDown);
                }
            }
            else if (!_motor.isForceJump)
            {
                _motor.inputJump = false;
            }
        }
    }

    /// <summary>
    /// Grounded and running-like states allow a jump, and Jumping1st allows the second one. A nitro
    /// pose counts only after the nitro flag has been cleared. AI racers can also jump out of Hit01
    /// to Hit03.
    /// </summary>
    private bool CanJump()
    {
        if (IsRunningState() || playerState == PlayerState.ObstacleStay || 
            (playerState == PlayerState.AirSlideDash) ||
            (playerState == PlayerState.Jumping1st) ||
            (playerState == PlayerState.BuffDash) ||
            (playerState == PlayerState.BuffSlowRun) ||
            (playerState == PlayerState.Falling) ||
            (IsNitroState() && !_isNitro))
        {
            return true;
        }

        if(racePlayerInfo.hasAI)
        {
            if (playerState == PlayerState.Hit01 || playerState == PlayerState.Hit02 || playerState == PlayerState.Hit03)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts a buff-driven jump of the given height whatever the input is. OnJump1st or OnJump2nd
    /// then clear the input and restore the height, and OnLand clears isForceJump.
    /// </summary>
    public void PlayerBuffJumpAuto(float height)
    {
        if (_isNitro)
        {
            StopNitro();
        }

        _motor.jumping.baseHeight = height;
        _motor.inputJump = true;
        _motor.isForceJump = true;
        _airSlideUpTime = 0;
        _airSlideUpDTG = 0;
    }

    public void PlayerBuffJumpBegin(JumpHeightBuff jumpBuff)
    {
        racePlayerInfo.jumpHeightBuff = jumpBuff;
        _playerEffectController.DoEffectJumpBuff(EffectOpType.Play);
    }

    public void PlayerBuffJumpEnd()
    {
        _motor.jumping.baseHeight = racePlayerInfo.jumpHeight;
        racePlayerInfo.jumpHeightBuff = null;
        _playerEffectController.DoEffectJumpBuff(EffectOpType.Stop);
    }

    public void PlayerThrow()
    {

    }

    /// <summary>
    /// A big-mario racer is not affected. Otherwise nitro is stopped and the motor is set to hang:
    /// the target y is the grab point minus climbHeightFix, speed drops to the minimum, and the
    /// controller center moves forward by the rabbit's climbZAdjust. PlayerClimbForward sets it
    /// back to z = 0. When isFailPass is set, the wall is also recorded as a failed obstacle.
    /// </summary>
    public void PlayerClimb(string obstacleGenId, Transform grabPoint, bool isFailPass)
    {
        if (racePlayerInfo.isBigMario)
            return;

        if (isPlayer)
        {
            UIRacePlayerController.Instance.StopPlayerNitro();
        }
        else
        {
            racePlayerInfo.nitroMgr.StopNitro(this);
        }

        _motor.firstClimbDelta = 0;
        _motor.climbTargetPosY = grabPoint.position.y - _motor.movement.climbHeightFix;
        _motor.isClimb = true;
        _motor.isClimbHang = true;
        SetRacePlayerSpeed(DalsarexConstant.MIN_MOTOR_SPEED);
        _controllerComponent.center = new Vector3(0, _controllerComponent.center.y, racePlayerInfo.rabbitBase.climbZAdjust);
        
        SetPlayerState(PlayerState.Climbing);

        _climbTime = Time.time;
        if (!isPVPOpp)
        {
            playerAnimator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_CLIMB_STATE, 1);
        }
        if (isFailPass)
        {
            FailToPassObstacle(obstacleGenId, ObstacleType.Wall);
        }
    }

    public void PlayerClimbUp()
    {
        _motor.isClimbUp = true;
    }

    public void PlayerClimbForward()
    {
        _motor.isClimbHang = false;
        _motor.isClimbUp = false;
        _motor.isClimbFoward = true;
        _motor.firstClimbDelta = 0;
        _controllerComponent.center = new Vector3(0, _controllerComponent.center.y, 0);
    }

    public void PlayerClimbFinish()
    {
        _motor.isClimbFoward = false;
    }

    /// <summary>
    /// Only slowing buffs, with a negative value, are handled when a buff starts.
    /// </summary>
    public void PlayerBuffSpeedBegin(SpeedBuffInfo speedBuffInfo)
    {
        if(speedBuffInfo.buffValue < 0)
        {
            PlayerSpeedDebuff(speedBuffInfo);
        }
    }

    /// <summary>
    /// Recomputes the combined speed debuff. A result of -99 is handled as no debuff remaining:
    /// speed is raised back to at least startSpeedPerSec and the debuff's look is cleared.
    /// Otherwise the debuff multiplies max(curSpeed, startSpeedPerSec). For example, curSpeed 4,
    /// start 6 and factor 0.5 give 3, which a non-super-slow debuff raises back to 6.
    /// </summary>
    private void PlayerSpeedDebuff(SpeedBuffInfo speedBuffInfo)
    {
        var buffState = PlayerState.BuffSlowRun;
        var buffValue = _playerBuffController.GetFinalSpeedBuffValue(ref buffState);
        if (buffValue == -99)
        {
            var changeValue = racePlayerInfo.curSpeed;
            changeValue = Mathf.Max(changeValue, racePlayerInfo.startSpeedPerSec);
            SetRacePlayerSpeed(changeValue);

            if (speedBuffInfo.buffState != PlayerState.None)
            {
                if (!_isNitro)
                {
                    SetPlayerState(PlayerState.Running);
                }

                if(speedBuffInfo.buffState == PlayerState.BuffSlowRun)
                {
                    _playerEffectController.DoEffectSlowRun(EffectOpType.Stop);
                }
                else if(speedBuffInfo.buffState == PlayerState.Hit01)
                {
                    SetIgnoreGravity(false);
                }

                ResetBuffSpeed();
            }
        }
        else
        {
            //drop speed
            var changeValue = racePlayerInfo.curSpeed;

            changeValue = Mathf.Max(changeValue, racePlayerInfo.startSpeedPerSec);
            changeValue *= buffValue;

            if (!speedBuffInfo.isSuperSlow)
            {
                changeValue = Mathf.Max(changeValue, racePlayerInfo.startSpeedPerSec);
            }
            SetRacePlayerSpeed(changeValue);

            // A Hit01 debuff turns gravity off. PlayerBuffSpeedEnd turns it back on.
            if (buffState == PlayerState.Hit01)
            {
                SetIgnoreGravity(true);
            }
            _playerEffectController.DoEffectSprint(EffectOpType.Stop);


            _motor.inputAirSlide = false;

            if (_isNitro)
            {
                if (isPlayer)
                {
                    UIRacePlayerController.Instance.StopPlayerNitro();
                }
                else
                {
                    racePlayerInfo.nitroMgr.StopNitro(this);
                }
            }

            if (buffState != PlayerState.None)
            {
                // BuffSlowRun is queued behind Running instead of being set directly, so it starts
                // only once the animator is in a running clip.
                if (buffState == PlayerState.BuffSlowRun)
                {
                    SetPlayerState(PlayerState.Running);
                    _targetPlayerState = PlayerState.BuffSlowRun; 
                }
                else
                {
                    SetPlayerState(buffState);
                }
            }
        }
    }

    /// <summary>
    /// For a debuff, Hit01 gravity is turned back on first, then the remaining debuffs are
    /// recomputed. For a boost, when no motor buff remains, a grounded player goes back to Running
    /// and an active nitro gets its speed applied again.
    /// </summary>
    public void PlayerBuffSpeedEnd(SpeedBuffInfo speedBuffInfo)
    {
        if (speedBuffInfo.buffValue < 0)
        {
            if(speedBuffInfo.buffState == PlayerState.Hit01)
            {
                SetIgnoreGravity(false);
            }
            PlayerSpeedDebuff(speedBuffInfo);
        }
        else
        {
            var buffState = PlayerState.BuffDash;
            var buffValue = _playerBuffController.GetFinalMotorSpeedBuffValue(ref buffState);
            if (buffValue == -99)
            {
                if (IsGrounded())
                {
                    SetPlayerState(PlayerState.Running);
                }

                if (_isNitro)
                {
                    var changeValue = racePlayerInfo.curSpeed * (1 + racePlayerInfo.nitroMgr.nitroSpeed);
                    SetMotorMaxSpeed(changeValue);
                }
            }
        }
    }

    /// <summary>
    /// Called every LateUpdate. An active motor buff sets the motor to curSpeed x factor without
    /// changing curSpeed; for example, 8 x 1.25 gives 10 before the cap. A factor above 1 shows
    /// BuffDash and any other factor shows BuffSlowRun, but only when grounded and not in nitro. A
    /// speed buff's own state is then applied under the same conditions.
    /// </summary>
    public void PlayerMotorSpeedBuffChange()
    {
        var buffState = PlayerState.BuffDash;
        var buffValue = _playerBuffController.GetFinalMotorSpeedBuffValue(ref buffState);
        if (buffValue != -99)
        {
            var delta = racePlayerInfo.curSpeed * buffValue;
            SetMotorMaxSpeed(delta);

            if (buffState != PlayerState.None)
            {
                if (buffValue > 1)
                {
                    buffState = PlayerState.BuffDash;
                }
                else
                {
                    buffState = PlayerState.BuffSlowRun;
                }

                if (IsGrounded() && !_isNitro)
                {
                    SetPlayerState(buffState);
                }
            }
        }

        var speedBuffState = PlayerState.BuffDash;
        var speedBuffValue = _playerBuffController.GetFinalSpeedBuffValue(ref speedBuffState);
        if(speedBuffValue != -99)
        {
            if (IsGrounded() &&
                !_isNitro &&
                speedBuffState != PlayerState.None)
            {
                SetPlayerState(speedBuffState);
            }
        }
    }

    /// <summary>
    /// Drops only pending buff or hit states. Pending finish and curve states are kept.
    /// </summary>
    public void ResetBuffSpeed()
    {
        if (_targetPlayerState == PlayerState.BuffDash || _targetPlayerState == PlayerState.BuffSlowRun ||
            _targetPlayerState == PlayerState.BuffBananaPeel ||
            _targetPlayerState == PlayerState.Hit01 || _targetPlayerState == PlayerState.Hit02)
        {
            _targetPlayerState = PlayerState.None;
        }
    }

    /// <summary>
    /// Runs once per start, guarded by isStart. A landing start calls FinishStartRun now; otherwise
    /// the StartRun state is set and FinishStartRun is called later. The local player's reaction
    /// time is graded against timeQteStartPerfect and TIME_QTE_START_REACTION_GOOD. For example,
    /// with a perfect limit of 0.2, a reaction of 0.15 is Perfect.
    /// </summary>
    public void StartRun(bool isLanding)
    {
        if (racePlayerInfo.isStart)
            return;

        racePlayerInfo.DoStartRun();
        SetMotorMaxSpeed(0);
        if (isLanding)
        {
            FinishStartRun();
        }
        else
        {
            SetPlayerState(PlayerState.StartRun);
        }

        //点击之后开始加速
        if (isPlayer)
        {
            var raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
            if (!RaceScene.getInstance().isDebug)
                Message_Level.SendRaceRun(raceInfo);
            if (raceInfo.totalPlayerCount > 1 && raceInfo.raceType != RaceType.ShowLevel && !raceInfo.isResume)
            {
                SingletonBase<AudioManager>.GetInstance().PlayPreloadBgm();
                if (racePlayerInfo.startReactionTime <= (racePlayerInfo.timeQteStartPerfect))
                {
                    UIRacePlayerController.Instance.ShowQTEResult(QTEResult.Perfect, QTEInfoType.StartRun);
                }
                else if (racePlayerInfo.timeQteStartPerfect < racePlayerInfo.startReactionTime &&
                    racePlayerInfo.startReactionTime <= DalsarexConstant.TIME_QTE_START_REACTION_GOOD)
                {
                    UIRacePlayerController.Instance.ShowQTEResult(QTEResult.Good, QTEInfoType.StartRun);
                }
                else
                {
                    UIRacePlayerController.Instance.ShowQTEResult(QTEResult.Bad, QTEInfoType.StartRun);
                }
            }
            RaceScene.getInstance().cameraLeaderController.StartRun();
            if (raceInfo.isResume)
            {
                RaceScene.getInstance().cameraLeaderController.RunFollowWP();
                RaceScene.getInstance().cameraController.ResetCamera(0f);
            }

            // In a one-lap race, the last-lap notice is shown right at the start.
            if (RaceScene.getInstance().raceInfo.loopCount == 1)
            {
                RaceScene.getInstance().LastLoop();
            }

            if (raceInfo.isResume)
            {
                UIRacePlayerController.Instance.ShowDefault();
            }
            else
            {
                UIRacePlayerController.Instance.DisableStartRun();
            }
        }

        // Applies every buff listed in startBuffIdList, then fires the start-run and HP-percent
        // skill triggers.
        for (int i = 0, c = racePlayerInfo.startBuffIdList.Count; i < c; i++)
        {
            var buffId = racePlayerInfo.startBuffIdList[i];
            _playerBuffController.ConstructBuffTaskNode(buffId, null);
        }
        _playerSkillController.DoTrigger(SkillTriggerType.StartRun, 1);
        _playerSkillController.DoTrigger(SkillTriggerType.HpPercent, racePlayerInfo.curHp.GetValue()/racePlayerInfo.totalHp.GetValue());

        if(!_isAlwaysShowHeadMark && isPlayer)
        {
            _playerEffectController.DoEffectHeadMark(EffectOpType.Stop);
        }
    }

    public void PlayReadyMove()
    {
        playerAnimator.Play("MoveToStartLine", -1, 0f);
    }

    /// <summary>
    /// With isSkip, the ReadyShow state is not set, but the idle sound and the report still happen.
    /// Random.Range(0, 100) returns 0 to 99, so the value is above 50 in 49 of 100 cases, which
    /// gives soundIdle2 49% of the time.
    /// </summary>
    public void FinishReadyMove(bool isSkip)
    {
        if (isSkip)
        {
        }
        else
        {
            SetPlayerState(PlayerState.ReadyShow);
        }

        var soundIdle = racePlayerInfo.rabbitBase.soundIdle1;
        if (Random.Range(0, 100) > 50)
        {
            soundIdle = racePlayerInfo.rabbitBase.soundIdle2;
        }

        if (isPlayer)
        {
            var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(soundIdle, Camera.main.transform, 1, true);
        }
        else
        {
            var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(soundIdle, transform);
        }

        RaceScene.getInstance().FinishRaceReadyMove(racePlayerInfo);
    }

    public void FinishReadyShow()
    {
        RaceScene.getInstance().FinishRaceReadyShow(racePlayerInfo);
    }

    /// <summary>
    /// A single-player race always gets a BuffDash start unless it is resuming. Otherwise the start
    /// depends on the graded reaction: Perfect and Good each add a BuffDash buff for
    /// durationStartRun, and a slower start just runs at startSpeedPerSec.
    /// </summary>
    public void FinishStartRun()
    {
        var raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        //单人练习
        if (raceInfo.totalPlayerCount == 1)
        {
            SetRacePlayerSpeed(racePlayerInfo.startSpeedPerSec);
            if (raceInfo.isResume)
            {
                SetPlayerState(PlayerState.Running);
            }
            else
            {
                SetPlayerState(PlayerState.BuffDash);
                _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.SPEED_START_REACTION_GOOD, PlayerState.BuffDash, racePlayerInfo.durationStartRun);
            }
            
        }
        else
        {
            if (racePlayerInfo.startReactionTime <= racePlayerInfo.timeQteStartPerfect)
            {
                _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.SPEED_START_REACTION_PERFECT, PlayerState.BuffDash,
                    racePlayerInfo.durationStartRun);


            }
            else if (racePlayerInfo.timeQteStartPerfect < racePlayerInfo.startReactionTime &&
                     racePlayerInfo.startReactionTime <= DalsarexConstant.TIME_QTE_START_REACTION_GOOD)
            {

                _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.SPEED_START_REACTION_GOOD, PlayerState.BuffDash,
                        racePlayerInfo.durationStartRun);

            }
            else
            {
                SetRacePlayerSpeed(racePlayerInfo.startSpeedPerSec);
                SetPlayerState(PlayerState.Running);
            }
        }
    }

    /// <summary>
    /// Passes isRespawn so Running is set even from a finish or ShowDead state. Clears the QTE, any
    /// pending state and the endless mario-death flag, then adds the respawn buff and restarts the
    /// camera leader.
    /// </summary>
    public void PlayerRespawn()
    {
        _isQTE = false;
        SetPlayerState(PlayerState.Running, true);

        racePlayerInfo.Respawn();
        if (isPlayer)
        {
            UIRacePlayerController.Instance.UpdateHpBar(racePlayerInfo.curHp.GetValue(), racePlayerInfo.totalHp.GetValue(), 0);
        }
        _targetPlayerState = PlayerState.None;
        _isMarioEndInRespawnCountDown = false;

        _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_RESPAWN_MARIO, null, false);

        RaceScene.getInstance().cameraLeaderController.StartRun();
        RaceScene.getInstance().cameraLeaderController.RunFollowWP();
        _playerSkillController.DoTrigger(SkillTriggerType.HpPercent, racePlayerInfo.curHp.GetValue() / racePlayerInfo.totalHp.GetValue());
        _playerSkillController.DoTrigger(SkillTriggerType.StartRun, 1);
    }

    /// <summary>
    /// Turning gravity off also clears the motor's jumping flag, so a jump in progress does not
    /// continue while floating.
    /// </summary>
    public void SetIgnoreGravity(bool isIgnore)
    {
        _motor.ignoreGravity = isIgnore;
        if (isIgnore)
        {
            _motor.jumping.isJumping = false;
        }
    }

    public float GetDTG()
    {
        return _motor.distanceToGround;
    }

    /// <summary>
    /// After a respawn, the first jump also restores start speed, as OnLand does, whichever comes
    /// first. For a forced jump, the input is cleared and the height is restored here, so it does
    /// not repeat.
    /// </summary>
    private void OnJump1st()
    {
        if (_isRespawnFall)
        {
            _isRespawnFall = false;
            SetRacePlayerSpeed(racePlayerInfo.startSpeedPerSec);
        }
        SetPlayerState(PlayerState.Jumping1st);
        playerAnimator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_2ND_END, false);
        playerAnimator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_FALL, false);

        if (_motor.isForceJump)
        {
            _motor.inputJump = false;
            _motor.jumping.baseHeight = racePlayerInfo.jumpHeight;
        }
    }



    private void OnJump2nd()
    {
        SetPlayerState(PlayerState.Jumping2nd);
        playerAnimator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_FALL, false);

        if (_motor.isForceJump)
        {
            _motor.inputJump = false;
            _motor.jumping.baseHeight = racePlayerInfo.jumpHeight;
        }
    }

    private void OnAirSlide()
    {
        SetPlayerState(PlayerState.AirSliding);
    }

    /// <summary>
    /// No Falling state while racing has stopped or while the post-mario drop is running.
    /// </summary>
    private void OnFall()
    {
        if (racePlayerInfo.IsRacing() && !_isMarioFall)
            SetPlayerState(PlayerState.Falling);
    }

    /// <summary>
    /// Landing handler, with early exits in order. The scene-show drop stops all speed and returns.
    /// A big-mario landing shakes the camera and plays its effect. An endless mario death stops
    /// processing. A finished racer goes to Running and, if it was climbing at the finish, stops
    /// moving. While racing, a release within airSlideDashDiffTime gives an AirSlideDash. For
    /// example, curSpeed 10 with airSlideDashValue 0.3 gives a motor speed of 13.
    /// </summary>
    private void OnLand()
    {
        if (_isSceneShowFall)
        {
            SetRacePlayerSpeed(0);
            RaceScene.getInstance().cameraLeaderController.SetMotorMaxSpeed(0);
            _isSceneShowFall = false;
            _playerEffectController.DoEffectSpeedLineV(EffectOpType.Stop);
            return;
        }

        if (_isOutOfScreen)
        {
            _landTime = Time.time;
        }
        isOffBoard = false;
        _motor.isForceJump = false;
        _motor.jumping.baseHeight = racePlayerInfo.jumpHeight;
        if (isPlayer && racePlayerInfo.isBigMario)
        {
            RaceScene.getInstance().cameraController.ShakeCam(new Vector2(0, 0.05f));
        }
        if (racePlayerInfo.isBigMario)
        {
            _playerEffectController.DoEffectMarioLand(EffectOpType.Play);
            if(isPlayer)
            {
                var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_MARIO_LAND,
                Camera.main.transform);
            }
            else
            {
                var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_MARIO_LAND,
                transform);
            }
        }
        if(_isMarioFall)
        {
            _isMarioFall = false;
        }

        if (_isMarioEndInRespawnCountDown)
            return;

        if (_isRespawnFall)
        {
            _isRespawnFall = false;
            SetRacePlayerSpeed(racePlayerInfo.startSpeedPerSec);
        }

        if (racePlayerInfo.isFinish)
        {
            SetPlayerState(PlayerState.Running);

            if(_isClimbingEndless)
            {
                _motor.inputMoveDirection = Vector3.zero;
                _isClimbingEndless = false;
            }
            return;
        }

        if (racePlayerInfo.IsRacing())
        {
            var diffTime = Time.time - _airSlideUpTime;
            if (_targetPlayerState == PlayerState.None
                && diffTime < racePlayerInfo.airSlideDashDiffTime)
            {
                _airSlideDashTime = Time.time;
                SetPlayerState(PlayerState.AirSlideDash);
                var changeValue = racePlayerInfo.curSpeed * (1 + racePlayerInfo.airSlideDashValue);
                SetMotorMaxSpeed(changeValue);

                if (isPlayer)
                {
                    UIRacePlayerController.Instance.ShowQTEResult(QTEResult.Perfect, QTEInfoType.SlideDash);
                }
            }
            else
            {
                // A landing during a curve or Hit01 keeps that state. Leaving Climbing restores at
                // least start speed, and Hit02 is also kept.
                if (playerState == PlayerState.CurveLeft0 || playerState == PlayerState.CurveRight0 || playerState == PlayerState.Hit01)
                {
                    return;
                }


                if (!_isNitro)
                {
                    if (playerState == PlayerState.Climbing)
                    {
                        var changeValue = racePlayerInfo.curSpeed;
                        changeValue = Mathf.Max(changeValue, racePlayerInfo.startSpeedPerSec);
                        SetRacePlayerSpeed(changeValue);
                    }
                    if (playerState != PlayerState.Hit02)
                    {
                        SetPlayerState(PlayerState.Running);
                    }
                }
            }
        }
    }

    /// <summary>
    /// At the apex of a jump while racing, a held button starts the slide at once; otherwise the
    /// fall animation flag is set.
    /// </summary>
    private void OnJumpApex()
    {
        if (RaceScene.getInstance().raceInfo.raceState == RaceState.Racing)
        {
            if (_playerInput.jumpBtnDown.isClick && !_isQTE)
            {
                _motor.inputAirSlide = true;

                _motor.movement.velocity.y = 0;
            }
            else
            {
                playerAnimator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_FALL, true);
            }
        }
    }

    /// <summary>
    /// Unity calls this when the CharacterController touches a collider. A big mario smashes walls
    /// and counts them as Perfect passes. Other racers lose nitro, and a wall stops them only if
    /// they are grounded or the contact is above _lowHitPoint and they are cleanly running. For
    /// example, with height 1, an airborne touch at local y 0.1 does nothing. Big mario also
    /// disables board colliders.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.collider.CompareTag(DalsarexConstant.TAG_OBSTACLE))
        {
            var go = hit.collider.transform;
            var localPoint = go.InverseTransformPoint(hit.point);
            var model = BpUtil.GetObstacleModel(go);
            var tag = (ObstacleType)model.obstacleType;

            //撞到墙壁
            if (tag == ObstacleType.Wall)
            {
                if (racePlayerInfo.isBigMario)
                {
                    if (GameManager.graphicSetting.canExplode)
                    {
                        model.DoMarioHitExplode();
                    }
                    else
                    {
                        model.ReadyMarioHit(transform);
                    }
                    PlayerMarioHitEffect(model.transform.position);
                    MarkToPassObstacle(model.GetGenerateId(), model.obPrefabData, QTEResult.Perfect);
                }
                else
                {
                    if (isPlayer)
                    {
                        UIRacePlayerController.Instance.StopPlayerNitro();
                    }
                    else
                    {
                        racePlayerInfo.nitroMgr.StopNitro(this);
                    }
                    var hitPos = transform.InverseTransformPoint(hit.point);

                    if ((hit.controller.collisionFlags & CollisionFlags.Below) != 0 || hitPos.y > _lowHitPoint)
                    {
                        if (IsRunningState() && CheckAnimatorState(PlayerState.Running))
                        {
                            SetPlayerState(PlayerState.ObstacleStay);

                            model.LaunchBuffEffect(racePlayerInfo.playerId, false);
                            
                            // Obstacle ids 0 and 1 each start the repeating wall loop in
                            // LateUpdate with their own buff id. Other ids only block the player.
                            if(model.obstacleId == 0)
                            {
                                _obsStayTime = 0;
                                _wallBuffId = 10029;
                                _wallObsModel = model;
                                _wallObsModel.PlayAttackEffect();
                            }
                            else if(model.obstacleId == 1)
                            {
                                _obsStayTime = 0;
                                _wallBuffId = 10002;
                                _wallObsModel = model;
                                _wallObsModel.PlayAttackEffect();
                            }

                            ResetBuffSpeed();

                            if(!racePlayerInfo.CheckObstaclePassed(model.GetGenerateId()))
                            {
                                FailToPassObstacle(model.GetGenerateId(), ObstacleType.Wall);
                            }
                        }
                    }
                }
            }
            else if (tag == ObstacleType.Board)
            {
                if (racePlayerInfo.isBigMario)
                {
                    model.DisableCollider();
                }
            }
        }
        //触发Terrain碰撞
        else if (hit.collider.CompareTag(DalsarexConstant.TAG_SCENE_TRIGGER))
        {
            Debug.Log("mlgb scene trigger is block");
            // The scene trigger is made a trigger collider, so the controller can pass through it
            // on later frames.
            hit.collider.isTrigger = true;
            return;
        }
    }

    /// <summary>
    /// Counts a lap, except when the spline's loop count is already reached on a looping track, the
    /// race is already complete, or the race is endless. For example, with loopCount 2, the start
    /// crossing makes 1, the next makes 2 and triggers LastLoop, and the one after makes 3, which
    /// finishes the race.
    /// </summary>
    public void FinishOneLoop()
    {
        if (racePlayerInfo.curLoop >= _splineInput.wpLoopCount && _splineInput.waypointParent.isLoop)
        {
            return;
        }

        if (racePlayerInfo.isCompleteLoop)
        {
            return;
        }

        var raceInfo = RaceScene.getInstance().raceInfo;
        if (raceInfo.raceType == RaceType.Endless)
        {
            return;
        }

        racePlayerInfo.curLoop++;

        if(isPlayer)
        {
            UIRacePlayerController.Instance.UpdateRaceLap(racePlayerInfo.curLoop, raceInfo.loopCount);
        }

        if (racePlayerInfo.curLoop > raceInfo.loopCount)
        {
            if(_isNitro)
            {
                racePlayerInfo.isNitroFinish = true;
            }
            racePlayerInfo.isCompleteLoop = true;
            RaceScene.getInstance().FinishRacing(this);
            _playerEffectController.DoEffectFinishLineHit(EffectOpType.Play);
            CancelOtherState();
        }
        else if(isPlayer && ((raceInfo.loopCount - racePlayerInfo.curLoop) == 0))
        {
            RaceScene.getInstance().LastLoop();
        }

        
    }

    /// <summary>
    /// At the finish line, speed is lowered to at most 3 and big mario ends without the god buff,
    /// then StopRun waits before stopping for real. In other cases the stop is immediate.
    /// </summary>
    public void PlayerStopRun(bool isFinishLoop)
    {
        if (isFinishLoop)
        {
            racePlayerInfo.isFinishWaiting = true;

            //先设置初速度便于制造完美控制
            SetRacePlayerSpeed(Mathf.Min(racePlayerInfo.startSpeedPerSec, 3f));
            PlayerMarioEnd(true);
            StartCoroutine(StopRun());
        }
        else
        {
            racePlayerInfo.isFinishWaiting = false;
            PlayerStopRunReal();
        }

        _playerSkillController.DoTrigger(SkillTriggerType.StartRun, 0);
    }

    /// <summary>
    /// Waits TIME_FINISH_LINE minus up to 0.5 s. Except in show levels, it then stops input and
    /// polls every 0.5 s until the race result arrives. After stopping, the local player's camera
    /// leader is moved to a fixed offset from the player.
    /// </summary>
    IEnumerator StopRun()
    {
        yield return new WaitForSeconds(DalsarexConstant.TIME_FINISH_LINE - Random.Range(0f, 0.5f));

        racePlayerInfo.isFinishWaiting = false;

        var raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
        if (raceInfo.raceType != RaceType.ShowLevel)
        {
            _motor.inputMoveDirection = Vector3.zero;

            while (!raceInfo.isGotRaceResult)
            {
                yield return new WaitForSeconds(0.5f);
            }
        }

        PlayerStopRunReal();

        if(isPlayer)
        {
            var camLeader = RaceScene.getInstance().cameraLeaderController;

            var localPos = camLeader.transform.InverseTransformPoint(transform.position);
            localPos.x = -0.345f + localPos.x;
            localPos.y = 0.36f;

            camLeader.SetCamLeaderPos(localPos);
        }
    }

    /// <summary>
    /// A show level only stops movement. Otherwise the magnet ends, and a grounded, cleanly running
    /// player gets the win or lose state at once, returning true. Any other state is cancelled and
    /// the finish state is queued for ChangeRunStateToTargetState. Movement stops unless the player
    /// is climbing, in which case OnLand stops it.
    /// </summary>
    private bool PlayerStopRunReal()
    {
        if (isShowLevel)
        {
            ResetBuffSpeed();
            _motor.inputMoveDirection = Vector3.zero;
            return true;
        }

        PlayerMagnetForceEnd();
        if (IsRunningState() && CheckAnimatorState(PlayerState.Running) && IsGrounded())
        {
            if (racePlayerInfo.isWin)
            {
                SetPlayerState(PlayerState.FinishRaceWin);
            }
            else
            {
                SetPlayerState(PlayerState.FinishRaceLose);
            }
            ResetBuffSpeed();
            _motor.inputMoveDirection = Vector3.zero;
            return true;
        }
        else
        {
            var stopNitroBool = CancelOtherState();
            if (racePlayerInfo.isWin)
            {
                _targetPlayerState = PlayerState.FinishRaceWin;
            }
            else
            {
                _targetPlayerState = PlayerState.FinishRaceLose;
            }

            if (stopNitroBool)
            {
                _motor.inputMoveDirection = Vector3.zero;
            }
        }

        return false;
    }

    /// <summary>
    /// Requires _uiBubble, which exists only in show levels. The bubble is moved one level up in
    /// the hierarchy and follows the head bone.
    /// </summary>
    public void SetShowDeadNoLoop()
    {
        playerAnimator.SetTrigger("isLastShowDead");
        
        _uiBubble.SetTalk("小花~~");

        _uiBubble.transform.parent = _uiBubble.transform.parent.parent;
        _uiBubble.StartFollow(headTrans, Vector3.zero, new Vector2(100, 100), 1f, true, -1f, 0.5f);
    }

    public void PackRaceItem(int obstalceType, int obstalceId, string luaFuncName)
    {

    }

    /// <summary>
    /// Returns the vector from the player to the current waypoint, without normalizing it.
    /// </summary>
    public Vector3 GetCurrentWaypointDirection()
    {
        var nextPoint = GetCurrentWaypointTransform();
        Vector3 destinationPoint;
        destinationPoint = nextPoint.position;

        var forwardToWaypoint = destinationPoint - transform.position;

        return forwardToWaypoint;
    }

    public Transform GetCurrentWaypointTransform()
    {
        return GetWaypointTransformWithIndex(_splineInput.currentWaypointIndex);
    }

    /// <summary>
    /// The index wraps by the waypoint count. For example, 12 with 10 waypoints gives 2. The C# %
    /// operator keeps the sign, so the index must not be negative.
    /// </summary>
    public Transform GetWaypointTransformWithIndex(int index)
    {
        index %= _splineInput.waypointList.Count;

        return _splineInput.waypointList[index].transform;
    }

    /// <summary>
    /// Wraps the key index the same way and returns the first waypoint index of that key segment.
    /// </summary>
    public int ConvertKeyIndex(int keyIndex)
    {
        keyIndex %= _splineInput.keyInfoList.Count;
        SplineKeyInfo keyInfo = _splineInput.keyInfoList[keyIndex];

        return keyInfo.startIndex;
    }

    public string GetWaypointsName()
    {
        return _splineInput.waypointsName;
    }

    public int GetCurrentWaypointIndex()
    {
        return _splineInput.currentWaypointIndex;
    }

    public int GetWpLoopCount()
    {
        return _splineInput.wpLoopCount;
    }

    public AIWaypoint GetWaypoint(int index)
    {
        return _splineInput.GetWaypointByIndex(index);
    }

    public int GetCurrentKeyWaypointIndex()
    {
        return _splineInput.currentKeyWaypointIndex;
    }

    public int GetWaypointsLength()
    {
        return _splineInput.waypointList.Count;
    }

    public float GetDistanceToPrevWp()
    {
        return _splineInput.GetDistanceToPrevWp();
    }

    public float GetFinishedTotalDistance()
    {
        return _splineInput.totalDist + GetDistanceToPrevWp();
    }

    /// <summary>
    /// A fall off a platform: speed and acceleration stop, fall damage is applied (and may end the
    /// race), the obstacle counts as Bad, and after 0.5 s the player is placed at the current key
    /// waypoint.
    /// </summary>
    public void Respawn4Platform()
    {
        SetRacePlayerSpeed(0);
        _isAccelerate = false;

        AddHp(racePlayerInfo.fallDamage, true);
        if (isPlayer)
        {
            UIRacePlayerController.Instance.ShowQTEResult(QTEResult.Bad, QTEInfoType.Obstacle);
        }
        else
        {
            ProcessQteResult(QTEResult.Bad);
        }
        StartCoroutine(PutPlayerToCurKeyWaypoint(0.5f));
    }

    public void PutPlayerToKeyWp(int keyWpIndex, Vector3 diff)
    {
        _splineInput.PutPlayerToKeyWp(keyWpIndex, diff);
    }

    /// <summary>
    /// Turns the spline and acceleration back on, adds the god buff and places the player one unit
    /// above the current key waypoint. _isRespawnFall makes the next landing or jump restore start
    /// speed. For two scene resource ids, the local player's camera leader is forced to follow.
    /// </summary>
    IEnumerator PutPlayerToCurKeyWaypoint(float time)
    {
        yield return new WaitForSeconds(time);
        _splineInput.enabled = true;
        _isAccelerate = true;
        _isRespawnFall = true;
        _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_GOD, null, false);
        _splineInput.PutPlayerToKeyWp(_splineInput.currentKeyWaypointIndex, Vector3.up);

        var sceneResId = RaceScene.getInstance().sceneResId;
        if(sceneResId == 140 || sceneResId == 141)
        {
            if (isPlayer)
            {
                RaceScene.getInstance().cameraLeaderController.ForceFollowPlayer(true);
            }
        }
    }

    /// <summary>
    /// Does nothing while curSpeed is 0, which is the case during the Respawn4Platform wait and
    /// after FlyToCam. Otherwise it works like the delayed respawn, without damage.
    /// </summary>
    public void ResetPlayer()
    {
        if (racePlayerInfo.curSpeed == 0)
            return;

        _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_GOD, null, false);
        _splineInput.PutPlayerToKeyWp(_splineInput.currentKeyWaypointIndex, Vector3.up);

        RaceScene.getInstance().cameraLeaderController.ForceFollowPlayer(true);
    }
    #endregion

    #region 筋斗

    /// <summary>
    /// A null waypoint reuses the last one, and with neither available the call does nothing. Nitro
    /// stops, and the local player gets the curve UI and the waypoint's camera or a default curve
    /// camera. A player who is not cleanly running is put in QTE mode so slides cannot start.
    /// Acceleration stays off until HideCurveQTEUI.
    /// </summary>
    public void ShowCurveQTEUI(AIWaypoint waypoint)
    {
        if (waypoint == null)
        {
            waypoint = _lastCurveUIWP;
        }
        else
        {
            _lastCurveUIWP = waypoint;
        }

        if (waypoint == null)
            return;
        _curveInfo = waypoint.curve;

        if (isPlayer)
        {
            UIRacePlayerController.Instance.ShowCurveQTEUI();
            UIRacePlayerController.Instance.StopPlayerNitro();

            CameraInfo cam;
            if (waypoint.waypointCam.HasValue())
            {
                cam = waypoint.waypointCam;
                cam.camOwner = CamOwner.Curve;
            }
            else
            {
                cam = new CameraInfo();
                cam.DefaultCurve();
            }

            RaceScene.getInstance().cameraController.AdjustCamera(cam);
        }
        else
        {
            racePlayerInfo.nitroMgr.StopNitro(this);
        }

        _curveQTECount = 0;

        if (IsRunningState() && CheckAnimatorState(PlayerState.Running))
        {
        }
        else
        {
            _isQTE = true;
        }

        _isCurveUI = true;
        _isAccelerate = false;
    }

    /// <summary>
    /// Undoes ShowCurveQTEUI: resets the camera, switches to the next waypoint's camera when there
    /// is one, turns acceleration back on, ends QTE mode and drops a pending curve state.
    /// </summary>
    public void HideCurveQTEUI(AIWaypoint waypoint)
    {
        if (isPlayer)
        {
            RaceScene.getInstance().cameraController.ResetCamera();

            //切换下一镜头
            if (waypoint != null && waypoint.waypointCam.HasValue())
            {
                var cam = waypoint.waypointCam;
                cam.camOwner = CamOwner.WayPoint;
                RaceScene.getInstance().cameraController.AdjustCamera(cam);
            }

            UIRacePlayerController.Instance.HideCurveQTEUI();
        }

        _isAccelerate = true;
        _isQTE = false;
        _isCurveUI = false;

        if(_targetPlayerState == PlayerState.CurveLeft0 || _targetPlayerState == PlayerState.CurveRight0)
        {
            _targetPlayerState = PlayerState.None;
        }
        _playerEffectController.DoEffectDrift(EffectOpType.Stop);
        _curveInfo = null;
    }

    /// <summary>
    /// Shows the UI first if needed, then lets the HUD (local player) or the AI (non-PVP) report
    /// the grade. The grade must come through DoCurveQTEExtra before EndCurveQTE, or it counts as
    /// Bad.
    /// </summary>
    public void StartCurveQTE(AIWaypoint waypoint)
    {
        if (!_isCurveUI)
        {
            ShowCurveQTEUI(null);
        }

        _curveInfo = waypoint.curve;

        if (isPlayer)
        {
            UIRacePlayerController.Instance.StartCurveQTE(_curveInfo);
        }
        else if (!isPVPOpp)
        {
            _playerAI.StartCurveQTE();
        }

        _curveQTECount++;
        _isCurve = true;

        _hasCurveResult = false;
    }

    /// <summary>
    /// Only acts while a curve is running. A curve without a reported grade is graded Bad.
    /// </summary>
    public void EndCurveQTE()
    {
        if (!_isCurve)
            return;

        if (isPlayer)
        {
            UIRacePlayerController.Instance.EndCurveQTE();
        }
        else if (!isPVPOpp)
        {
            _playerAI.EndCurveQTE();
        }

        _playerEffectController.DoEffectDrift(EffectOpType.Stop);
        _isCurve = false;
        _curveInfo = null;

        if (!_hasCurveResult)
        {
            DoCurveQTEExtra(QTEResult.Bad);
        }
    }

    /// <summary>
    /// Gives a base boost on the motor only, leaving curSpeed unchanged. For example, curSpeed 10
    /// with a SPEED_CURVE_BASE of 0.1 gives 11. It also enters the left or right curve state.
    /// Ignored with no curve or once a grade is in.
    /// </summary>
    public void DoCurveQTEBase()
    {
        if (_curveInfo == null || _hasCurveResult)
            return;

        var changeValue = racePlayerInfo.curSpeed * (1 + DalsarexConstant.SPEED_CURVE_BASE);
        SetMotorMaxSpeed(changeValue);

        if (_curveInfo.curveDirection == CurveDirection.Left)
        {
            SetPlayerState(PlayerState.CurveLeft0);
        }
        else
        {
            SetPlayerState(PlayerState.CurveRight0);
        }

        if(isPlayer)
        {
            var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_DRIFT, Camera.main.transform, 1);
        }
        else
        {
            var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_DRIFT, transform);
        }
    }

    /// <summary>
    /// Ignored after the finish. Perfect and Good add a BuffDash speed buff for DURATION_QTE_CURVE.
    /// Bad adds a buff with SPEED_CURVE_BASE and no state, then Stumble. Miss only Stumbles. Each
    /// grade is counted, and the grade flag stops a second Bad from EndCurveQTE.
    /// </summary>
    public void DoCurveQTEExtra(QTEResult result)
    {
        if(racePlayerInfo.isFinish)
        {
            return;
        }
        if (result == QTEResult.Perfect)
        {
            racePlayerInfo.curvePerfectCount.AddValue(1);
            _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.SPEED_CURVE_EXTRA_PERFECT, PlayerState.BuffDash, DalsarexConstant.DURATION_QTE_CURVE);
        }
        else if (result == QTEResult.Good)
        {
            racePlayerInfo.curveGoodCount.AddValue(1);
            _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.SPEED_CURVE_EXTRA_GOOD,
                PlayerState.BuffDash, DalsarexConstant.DURATION_QTE_CURVE);
        }
        else if (result == QTEResult.Bad)
        {
            racePlayerInfo.curveBadCount.AddValue(1);
            _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.SPEED_CURVE_BASE, PlayerState.None, DalsarexConstant.DURATION_QTE_CURVE);
            SetPlayerState(PlayerState.Stumble);
        }
        else if(result == QTEResult.Miss)
        {
            racePlayerInfo.curveMissCount.AddValue(1);
            SetPlayerState(PlayerState.Stumble);
        }
        _playerEffectController.DoEffectDrift(EffectOpType.Stop);
        if (isPlayer)
        {
            SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 3, NotificationPool.GetInstance().GetNote(3));
        }
        _hasCurveResult = true;
    }

    /// <summary>
    /// Ends the curve and hides its UI, skipping whichever is not active.
    /// </summary>
    public void EndCurveForce()
    {
        if (_isCurve)
        {
            EndCurveQTE();
        }
        if (_isCurveUI)
        {
            HideCurveQTEUI(null);
        }
    }

    #endregion
    /// <summary>
    /// The local player cannot start nitro in a hit state. Scene-show mode only sets the pose,
    /// gravity and flag. A real start resets jump count and slide release, raises curSpeed to at
    /// least start speed and sets the motor to curSpeed x (1 + nitroSpeed), capped at
    /// maxLimitNitroSpeed. For example, 10 x 1.5 = 15 with a limit of 14 gives 14, before
    /// SetMotorMaxSpeed's own cap.
    /// </summary>
    public bool StartNitro(bool isSceneShow = false)
    {
        if (isPlayer)
        {
            if (playerState == PlayerState.Hit01 || playerState == PlayerState.Hit02 || playerState == PlayerState.Hit03)
            {
                return false;
            }
        }

        _playerEffectController.DoEffectNitro(EffectOpType.Play);
        SetPlayerState(_nitroCoreState);
        SetIgnoreGravity(true);
        _isNitro = true;

        if (isSceneShow)
            return true;

        _playerEmotion.ShowEmotion(4, true);
        _motor.inputAirSlide = false;
        _motor.jumping.jumpCount = 0;

        _airSlideUpTime = Time.time - 5;
        _airSlideUpDTG = 10;

        if (racePlayerInfo.curSpeed < racePlayerInfo.startSpeedPerSec)
        {
            racePlayerInfo.SetCurSpeed(racePlayerInfo.startSpeedPerSec);
        }

        var nitroValue = racePlayerInfo.curSpeed * (1 + racePlayerInfo.nitroMgr.nitroSpeed);
        nitroValue = Mathf.Min(nitroValue, racePlayerInfo.maxLimitNitroSpeed);
        SetMotorMaxSpeed(nitroValue);
        racePlayerInfo.nitroCount.AddValue(1);
        racePlayerInfo.nitroMgr.nitroStartTime = Time.time;

        
        if (isPlayer)
        {
            if (UnityEngine.Random.Range(1, 100) < 200)
            {
                var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(racePlayerInfo.audioClipNitro,
                    Camera.main.transform, 1, true);
            }

            var audioSource2 = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_NITRO,
                Camera.main.transform, 1);

            RaceScene.getInstance().cameraController.ChangeFov(DalsarexConstant.NITRO_FOV);
        }
        else
        {
            if (UnityEngine.Random.Range(1, 100) < 200)
            {
                var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(racePlayerInfo.audioClipNitro, transform);
            }

            var audioSource2 = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_NITRO, transform);
        }

        _playerSkillController.DoTrigger(SkillTriggerType.Nitro, 0);
        _playerSkillController.DoSkillFXStart(1);
        if (SingletonBase<RaceManager>.getInstance().raceInfo.raceType == RaceType.PVP && isPlayer)
        {
            PVPNetwork.getInstance().DoSyncAction(PlayerActType.NitroStart);
        }

        // Clears jump input, so the press that may have come in this frame does not also jump.
        _motor.inputJump = false;
        return true;
    }

    public void StopNitro(bool isSceneShow=false)
    {
        EndNitro(isSceneShow);
    }

    /// <summary>
    /// Except in scene-show mode, it does nothing unless the race has started and nitro is active.
    /// An airborne player keeps the nitro pose until OnLand switches it to Running. Nitro time is
    /// logged, and the whole duration counts as air time if nitro ends above 0.1 units.
    /// </summary>
    public  void EndNitro(bool isSceneShow=false)
    {
        if(!isSceneShow)
        {
            if (!racePlayerInfo.isStart || !_isNitro)
                return;
        }

        _playerEffectController.DoEffectNitro(EffectOpType.Stop);

        if (IsNitroState() && IsGrounded())
        {
            SetPlayerState(PlayerState.Running);

            if (_neController != null)
            {
                _neController.Hide();
            }
        }

        SetIgnoreGravity(false);

        _isNitro = false;

        if (isSceneShow)
            return;

        SyncMotorMaxSpeed();
        if (isPlayer && !isSceneShow)
        {
            RaceScene.getInstance().cameraController.ResetFov();
        }
        
        _playerSkillController.DoTrigger(SkillTriggerType.Nitro, -1);
        _playerSkillController.DoSkillFXStop(1);
        _playerSkillController.DoSkillFXStop(2);

        //记录nitro时间
        racePlayerInfo.nitroTotalDuration.AddValue(Time.time - racePlayerInfo.nitroMgr.nitroStartTime);
        if (_motor.distanceToGround > 0.1f)
        {
            racePlayerInfo.airNitroTotalDuration += Time.time - racePlayerInfo.nitroMgr.nitroStartTime;
        }
        racePlayerInfo.nitroMgr.nitroStartTime = 0;

        SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 2, NotificationPool.GetInstance().GetNote(2));

        if (SingletonBase<RaceManager>.getInstance().raceInfo.raceType == RaceType.PVP && isPlayer)
        {
            PVPNetwork.getInstance().DoSyncAction(PlayerActType.NitroEnd);
        }
    }

    /// <summary>
    /// A value of zero is ignored. Negative values remove nitro, as AddHp does. The local player
    /// goes through the HUD nitro module, others through nitroMgr.
    /// </summary>
    public void AddNitro(int value)
    {
        if (value == 0)
            return;

        if (isPlayer)
        {
            UIRacePlayerController.Instance.nitroModule_Imp.CollectNitro(value);
        }
        else
        {
            racePlayerInfo.nitroMgr.AddNitroValue(value);
        }
    }

    public void ShowNitroEquipment()
    {
        if (_neController != null)
        {
            _neController.Show();
        }
    }

    public void HideNitroEquipment()
    {
        if (_neController != null)
        {
            _neController.Hide();
        }
    }

    public void ShowNitroTail()
    {
        if (_neController != null)
        {
            _neController.ShowTail();
        }
    }

    public void HideNitroTail()
    {
        if (_neController != null)
        {
            _neController.HideTail();
        }
    }

    /// <summary>
    /// Expects six comma-separated fields: center x, y and z, radius, height and direction. The
    /// floats are parsed with the invariant culture. For example, "0,0.5,0.2,0.3,1.2,2" gives
    /// center (0,0.5,0.2), radius 0.3, height 1.2 and the Z axis. With fewer fields it throws. An
    /// empty or null string disables the override with radius -1.
    /// </summary>
    private void InitNitroCapsule(string adjust)
    {
        if (!string.IsNullOrEmpty(adjust))
        {
            var adjusts = adjust.Split(',');
            _nitroCapsuleCenter = new Vector3(float.Parse(adjusts[0], CultureInfo.InvariantCulture), float.Parse(adjusts[1], CultureInfo.InvariantCulture), float.Parse(adjusts[2], CultureInfo.InvariantCulture));
            _nitroCapsuleRadius = float.Parse(adjusts[3], CultureInfo.InvariantCulture);
            _nitroCapsuleHeight = float.Parse(adjusts[4], CultureInfo.InvariantCulture);
            _nitroCapsuleDirction = int.Parse(adjusts[5]);
        }
        else
        {
            _nitroCapsuleCenter = Vector3.zero;
            _nitroCapsuleRadius = -1;
            _nitroCapsuleHeight = -1;
            _nitroCapsuleDirction = -1;
        }
    }

    /// <summary>
    /// Applies the nitro multiplier again after curSpeed changes while nitro is active.
    /// </summary>
    public void RefreshNitroSpeed()
    {
        if (_isNitro)
        {
            var nitroValue = racePlayerInfo.curSpeed * (1 + racePlayerInfo.nitroMgr.nitroSpeed);
            SetMotorMaxSpeed(nitroValue);
        }
    }

    public void HideMat()
    {
        for (int i = 0; i < modelGoArr.Length; i++)
        {
            var go = modelGoArr[i];
            go.SetActive(false);
        }
    }

    public void ShowMat()
    {
        for (int i = 0; i < modelGoArr.Length; i++)
        {
            var go = modelGoArr[i];
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Every slot gets the transparent shader and the first material's color with the fixed alpha.
    /// ResetMat undoes this by putting back the Awake copies.
    /// </summary>
    public void ChangeMatToTransparent()
    {
        if(_curMatType == 1)
        {
            return;
        }

        for (var i = 0; i < modelGoArr.Length; i++)
        {
            var go = modelGoArr[i];
            var color = go.renderer.material.color;
            color.a = 0.5f * 0.784313738f;
            for (var j = 0; j < go.renderer.materials.Length; j++)
            {
                go.renderer.materials[j].shader = _transparentShader;
                go.renderer.materials[j].color = color;
            }
        }

        _curMatType = 1;
    }

    /// <summary>
    /// Changes the shader and three named colors on every slot, and remembers the skill look for
    /// later restores.
    /// </summary>
    public void ChangeMatToSkillShader()
    {
        if (_curMatType == 2)
        {
            return;
        }

        for (var i = 0; i < modelGoArr.Length; i++)
        {
            var go = modelGoArr[i];
            var mainColor = Color.white;
            var baseColor = new Color(0.27450982f, 0.27450982f, 0.27450982f, 1);
            var rimColor =  new Color(0.09803922f, 0.22352941f, 0.2784314f, 1);;
            for (var j = 0; j < go.renderer.materials.Length; j++)
            {
                go.renderer.materials[j].shader = _skillShader;
                go.renderer.materials[j].SetColor("Main Color", mainColor);
                go.renderer.materials[j].SetColor("Emission Color", baseColor);
                go.renderer.materials[j].SetColor("Rim Color", rimColor);
                
            }
        }

        _inSkillMat = true;
        _curMatType = 2;
    }

    public void ChangeMatOutline()
    {
    }

    public void ResetMatOutline()
    {
    }

    /// <summary>
    /// Puts back the material copies made in Awake and clears the skill flag.
    /// </summary>
    public void ResetMat()
    {
        if(_curMatType == 0)
        {
            return;
        }

        for (int i = 0; i < modelGoArr.Length; i++)
		{
            var go = modelGoArr[i];
            go.renderer.materials = _modelOldMatArr[i];

		}

        _curMatType = 0;
        _inSkillMat = false;
    }

    /// <summary>
    /// The motor is set to follow waypoints even for a PVP opponent. Everyone else also enters Fly,
    /// loses nitro and gets a fixed speed, and the board check is forced off.
    /// </summary>
    public void StartFollowY(float speedFollowWP)
    {
        _motor.isFixedFollowWP = true;
        _motor.inputAirSlide = false;
        isFixedFollowWP = true;

        if (isPVPOpp)
            return;

        SetPlayerState(PlayerState.Fly);
        if (isPlayer)
        {
            UIRacePlayerController.Instance.StopPlayerNitro();
            UIRacePlayerController.Instance.HideDefault();
        }
        else
        {
            racePlayerInfo.nitroMgr.StopNitro(this);
        }
        SetMotorMaxSpeed(speedFollowWP);

        PlayerOffBoard(true);
    }

    /// <summary>
    /// Only acts if following. Afterwards the player falls freely, and the local HUD comes back.
    /// </summary>
    public void EndFollowY()
    {
        if (!isFixedFollowWP)
        {
            return;
        }
        _motor.isFixedFollowWP = false;
        isFixedFollowWP = false;

        if (isPVPOpp)
            return;

        SetPlayerState(PlayerState.Falling);
        if (isPlayer)
        {
            UIRacePlayerController.Instance.ShowDefault();
        }
    }

    /// <summary>
    /// Counts a cool jump, with type 1 or 2. The animation trigger plays only in Jumping1st and not
    /// in nitro or gliding.
    /// </summary>
    public void PlayerCool(string obstacleGenId, int coolType)
    {
        if(coolType == 0 || isPVPOpp)
            return;

        racePlayerInfo.coolCount.AddValue(1);

        if (isPlayer)
        {
            SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 9, NotificationPool.GetInstance().GetNote(9));
        }

        //1 2分别表示1跳和2跳成功
        if(_isNitro || playerState == PlayerState.AirSliding)
        {
            return;
        }
        if (coolType == 1 && playerState == PlayerState.Jumping1st)
        {
            playerAnimator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_COOL1);    
        }
        else if (coolType == 2 && playerState == PlayerState.Jumping1st)
        {
            playerAnimator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_COOL2);
        }
    }

    /// <summary>
    /// Called with no arguments every LateUpdate: pending obstacles past their checkTime are
    /// confirmed and rewarded. With an id, that entry is dropped without reward. isNow confirms all
    /// other entries at once. Score, UI and the type-14 fire-circle count apply to the local player
    /// only.
    /// </summary>
    public void PlayerPassObstacle(string obstacleGenId = null, bool isNow = false)
    {
        for (int i = 0, c = racePlayerInfo.toPassObstacleInfoList.Count; i < c; i++)
        {
            var info = racePlayerInfo.toPassObstacleInfoList[i];
            if(info.obsGenId == obstacleGenId)
            {
                tempList.Add(racePlayerInfo.GetObstacleKey(info.obsGenId));
                continue;
            }
            if (isNow || Time.time > info.checkTime)
            {
                racePlayerInfo.AddPassedObstacle(info);
                tempList.Add(racePlayerInfo.GetObstacleKey(info.obsGenId));
                
                if(isPlayer)
                {
                    var score = racePlayerInfo.AddFruitCount(info);
                    AddScore(score);
                    if(info.result == QTEResult.Perfect || info.result == QTEResult.Good)
                    {
                        UIRacePlayerController.Instance.ShowQTEResult(info.result, QTEInfoType.Obstacle, info.fruitType);
                    }

                    if (info.obstalceType == 14 && info.result == QTEResult.Perfect)
                    {
                        racePlayerInfo.fireCircle.AddValue(1);
                        SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 20, NotificationPool.GetInstance().GetNote(20));
                    }
                }

                if (info.result == QTEResult.Perfect)
                {
                    _playerEmotion.ShowEmotion(2, true);
                }
            }
        }
        for (int i = 0, c = tempList.Count; i < c; i++)
        {
            racePlayerInfo.RemoveToPassObstacle(tempList[i]);
        }
        tempList.Clear();
    }

    /// <summary>
    /// An obstacle already passed is ignored. Otherwise it waits in the pending list with its
    /// result until PlayerPassObstacle confirms it.
    /// </summary>
    public void MarkToPassObstacle(string obstacleGenId, DataObstaclePrefab obsInfo, QTEResult result)
    {
        if (racePlayerInfo.CheckObstaclePassed(obstacleGenId))
            return;

        racePlayerInfo.AddToPassObstacle(obstacleGenId, obsInfo, result);

        if (racePlayerInfo.isBigMario)
        {
            racePlayerInfo.marioHitObsCount++;
        }
    }

    /// <summary>
    /// Drops the failed obstacle from the pending list, confirms all other pending ones at once,
    /// then records the failure and its counters.
    /// </summary>
    public void FailToPassObstacle(string obstacleGenId, ObstacleType obsType)
    {
        PlayerPassObstacle(obstacleGenId, true);

        racePlayerInfo.AddPassedObstacleFail(obstacleGenId);

        if (isPlayer)
        {
            UIRacePlayerController.Instance.ShowQTEResult(QTEResult.Bad, QTEInfoType.Obstacle);
        }

        racePlayerInfo.failObsCount++;
        if (_isNitro)
        {
            racePlayerInfo.nitroFailObsCount++;
        }

        if (obsType == ObstacleType.Bomb)
        {
            _playerEmotion.ShowEmotion(6, true);
        }
    }

    public void AddGold(int value)
    {
        var count = racePlayerInfo.AddGold(value);

        if (isPlayer && SingletonBase<RaceManager>.getInstance().raceInfo.treasureType == TreasureSpaceType.Gold)
        {
            UIRacePlayerController.Instance.UpdateTreasureSpaceValue(racePlayerInfo.curGold.GetValue());
        }
    }

    /// <summary>
    /// Multiplies the gold factor, and EndGoldTimes divides by the same value. For example, 1 x 2 =
    /// 2 and 2 / 2 = 1, so start and end calls must be paired.
    /// </summary>
    public void AddGoldTimes(float value)
    {
        racePlayerInfo.goldFactor.MultiValue(value);
        _playerEffectController.DoEffectGoldTimes(EffectOpType.Play);
    }

    public void EndGoldTimes(float value)
    {
        racePlayerInfo.goldFactor.DivisionValue(value);
        _playerEffectController.DoEffectGoldTimes(EffectOpType.Stop);
    }

    public void AddScore(int value)
    {
        var count = racePlayerInfo.AddScore(value);

        if (isPlayer)
        {
            UIRacePlayerController.Instance.UpdateScore(racePlayerInfo.curScore.GetValue());
            SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 5, NotificationPool.GetInstance().GetNote(5));
        }
    }

    /// <summary>
    /// The effect shows while the factor is 2 or more. For example, 1.5 x 1.5 = 2.25 starts it, and
    /// dividing by 1.5 leaves 1.5, which stops it.
    /// </summary>
    public void AddScoreTimes(float value)
    {
        racePlayerInfo.scoreFactor.MultiValue(value);
        if (racePlayerInfo.scoreFactor.GetValue() >= 2f)
        {
            _playerEffectController.DoEffectScoreTimes(EffectOpType.Play);
        }

        if (isPlayer)
        {
            UIRacePlayerController.Instance.UpdateScoreFactor(racePlayerInfo.GetTotalScoreFactor(), true);
        }
    }

    public void EndScoreTimes(float value)
    {
        racePlayerInfo.scoreFactor.DivisionValue(value);
        if (racePlayerInfo.scoreFactor.GetValue() < 2f)
        {
            _playerEffectController.DoEffectScoreTimes(EffectOpType.Stop);
        }

        if (isPlayer)
        {
            UIRacePlayerController.Instance.UpdateScoreFactor(racePlayerInfo.GetTotalScoreFactor(), false);
        }
    }

    /// <summary>
    /// A Perfect adds 2 and a Good adds 1. When IsReachTotalCombo reports milestone 1, 2 or 3, the
    /// local player gets the matching buff and a bonus sound.
    /// </summary>
    private void AddCombo(int count)
    {
        racePlayerInfo.curCombo.AddValue(count);
        racePlayerInfo.totalCombo.AddValue(count);

        if (isPlayer)
        {
            UIRacePlayerController.Instance.UpdateScoreFactor(racePlayerInfo.GetTotalScoreFactor(), false);
            SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 7, NotificationPool.GetInstance().GetNote(7));

            int i = racePlayerInfo.IsReachTotalCombo();
            if(i == 1){
                _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_COMBO1, null);
                SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_SCORE_BONUS, Camera.main.transform, 1);
            }
            else if(i == 2){
                _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_COMBO2, null);
                SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_SCORE_BONUS, Camera.main.transform, 1);
            }
            else if(i == 3){
                _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_COMBO3, null);
                SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_SCORE_BONUS, Camera.main.transform, 1);
            }
        }
    }

    /// <summary>
    /// Keeps the best combo before resetting the current one to 0.
    /// </summary>
    private void BreakCombo()
    {
        if (racePlayerInfo.curCombo.GetValue() > racePlayerInfo.maxCombo.GetValue())
        {
            racePlayerInfo.maxCombo.SetValue(racePlayerInfo.curCombo.GetValue());
        }
        racePlayerInfo.curCombo.SetValue(0);
        if(isPlayer)
        {
            UIRacePlayerController.Instance.UpdateScoreFactor(racePlayerInfo.GetTotalScoreFactor(), false);
        }
    }

    /// <summary>
    /// Perfect adds to combo and nitro, and steps the perfect sound through suffixes 1 to 10, so a
    /// count of 11 wraps to 1. Bad and Miss reset the sound count and break the combo.
    /// </summary>
    public void ProcessQteResult(QTEResult result)
    {
        if (result == QTEResult.Perfect)
        {
            racePlayerInfo.perfectCount.AddValue(1);
            racePlayerInfo.soundPerfectCount++;
            AddCombo(2);
            if (isPlayer)
            {
                if (UnityEngine.Random.Range(1, 100) < 200)
                {
                    var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(racePlayerInfo.audioClipPerfect, Camera.main.transform, 1, true);
                }

                if (racePlayerInfo.soundPerfectCount > 10)
                {
                    racePlayerInfo.soundPerfectCount = 1;
                }
                string perfectSound = SoundConstant.EFFECT_PERFECT + racePlayerInfo.soundPerfectCount;

                var audioSource2 = SingletonBase<AudioManager>.GetInstance().PlayEffect(perfectSound, Camera.main.transform, 1);
                UIRacePlayerController.Instance.nitroModule_Imp.CollectNitro(DalsarexConstant.PERFECT_NITRO_BASE, true);
                SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 8, NotificationPool.GetInstance().GetNote(8));
            }
            else
            {
                if (UnityEngine.Random.Range(1, 100) < 200)
                {
                    var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(racePlayerInfo.audioClipPerfect, transform);
                }
            }

            _playerSkillController.DoTrigger(SkillTriggerType.Perfect, 1);
        }
        else if (result == QTEResult.Good)
        {
            racePlayerInfo.goodCount.AddValue(1);
            AddCombo(1);
        }
        else if (result == QTEResult.Bad)
        {
            racePlayerInfo.badCount.AddValue(1);
            racePlayerInfo.soundPerfectCount = 0;
            BreakCombo();
        }
        else
        {
            racePlayerInfo.missCount.AddValue(1);
            racePlayerInfo.soundPerfectCount = 0;
            BreakCombo();
        }
    }

    /// <summary>
    /// Healing at full HP does nothing. With isObs, the change is scaled by the endless damage
    /// factor or the level factor. For example, -10 with a factor of 1.5 gives -15. Only the local
    /// player updates the HUD and ends the race on death, passing isPlatform on.
    /// </summary>
    public void AddHp(float deltaValue, bool isPlatform = false, bool isObs=true)
    {
        if(deltaValue > 0 && racePlayerInfo.curHp.GetValue() >= racePlayerInfo.totalHp.GetValue())
        {
            return;
        }

        RaceInfo raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;

        
        if(isObs)
        {
            if (raceInfo.raceType == RaceType.Endless)
            {
                deltaValue *= raceInfo.GetEndlessDamageFactor();
            }
            else
            {
                deltaValue *= raceInfo.dataLevel.levelDamageFactor;
            }
        }

        var isLose = racePlayerInfo.AddHp(deltaValue);
        if(isPlayer)
        {
            UIRacePlayerController.Instance.UpdateHpBar(racePlayerInfo.curHp.GetValue(), racePlayerInfo.totalHp.GetValue(), deltaValue);

            if(GameManager.publisher == Publisher.QuaveLor && deltaValue < 0 && raceInfo.raceType == RaceType.Endless)
            {
                BpBridge.getInstance().DlogCustomEvent("掉血点", racePlayerInfo.distance.GetValue().ToString(), string.Empty, string.Empty);
                if(isLose)
                {
                    BpBridge.getInstance().DlogCustomEvent("死亡点", racePlayerInfo.distance.GetValue().ToString(), string.Empty, string.Empty);
                }
            }

            if (isLose)
            {
                RaceScene.getInstance().FinishRacingWithResult(false, this, false, LoseType.Hp, isPlatform);
                if (SingletonBase<RaceManager>.getInstance().raceInfo.raceType == RaceType.PVP)
                {
                    PVPNetwork.getInstance().DoSyncAction(PlayerActType.PVPDead);
                }
            }
        }
        _playerSkillController.DoTrigger(SkillTriggerType.HpPercent, racePlayerInfo.curHp.GetValue() / racePlayerInfo.totalHp.GetValue());

        // Damage can also drop nitro: a pickup obstacle is spawned and tweened over 0.5 s along a
        // Catmull-Rom curve from the player to half a unit ahead and one unit up, with the
        // midpoint raised another unit. Then loseNitro is subtracted.
        if (deltaValue < 0 && racePlayerInfo.CanLoseNitro() && !isShowLevel)
        {

            var data = SingletonBase<ConfigDataModel>.getInstance().GetObstacleEle(11, 1);
            var model = SingletonBase<ObstacleManager>.getInstance().GenObstacleGo(data, null);
            if (model != null)
            {
                var endPos = transform.position + 0.5f * transform.forward;
                endPos += Vector3.up;

                var startPos = transform.position;
                var middle = (startPos + endPos) / 2 + Vector3.up;
                var grabPoint = endPos;

                var paths = new Vector3[] {startPos, middle, grabPoint};
                if (model.isChildGo)
                {
                    model.transform.parent.position = transform.position;
                    model.transform.parent.DOPath(paths, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.OutCubic);
                }
                else
                {
                    model.transform.position = transform.position;
                    model.transform.DOPath(paths, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.OutCubic);
                }

                model.genPlayerId = racePlayerInfo.playerId;
                model.genTime = Time.time;
                model.SetOldTransformInfo();
                model.ShowObstacle();
            }

            AddNitro(-racePlayerInfo.nitroMgr.loseNitro);
        }
    }

    public void AddEnergy(int value)
    {
        var count = racePlayerInfo.AddEnergy(value);

        if (isPlayer && SingletonBase<RaceManager>.getInstance().raceInfo.treasureType == TreasureSpaceType.Energy)
        {
            UIRacePlayerController.Instance.UpdateTreasureSpaceValue(racePlayerInfo.curEnergy.GetValue());
        }
    }

    /// <summary>
    /// HitProtect starts the transparency timer that Update checks. RabbitSkill2 hides the model
    /// and makes the player invulnerable. Skill shields and other shields play their own effects.
    /// </summary>
    public void PlayerShieldBegin(ShieldBuff shieldBuff)
    {
        if(shieldBuff.shieldType == ShieldType.HitProtect)
        {
            _isHitProtect = true;
            _hitProtectTime = Time.time;
        }
        else if(shieldBuff.shieldType == ShieldType.RabbitSkill2)
        {
            HideMat();
            _playerEffectController.DoEffectShieldSkill2();
            _isGod = true;
        }
        else if(shieldBuff.skillInfo != null)
        {
            _playerEffectController.DoEffectShieldSkill(EffectOpType.Play);
        }
        else
        {
            //All shield use this FX!
            _playerEffectController.DoEffectShield(EffectOpType.Play);
        }
    }

    /// <summary>
    /// Restores whatever the matching begin changed. Shared shield effects stop only when
    /// CheckInShield reports no other shield of that kind left.
    /// </summary>
    public void PlayerShieldEnd(ShieldBuff shieldBuff)
    {
        if(shieldBuff.shieldType == ShieldType.HitProtect)
        {
            if (_inSkillMat)
            {
                ChangeMatToSkillShader();
            }
            else
            {
                ResetMat();
            }

            _isHitProtect = false;
            _hitProtectTime = 0;
        }
        else if (shieldBuff.shieldType == ShieldType.RabbitSkill2)
        {
            ShowMat();
            _playerEffectController.DoEffectShieldSkill2();
            _isGod = false;
        }
        else if (shieldBuff.skillInfo != null)
        {
            if (!_playerBuffController.CheckInShield(true))
            {
                _playerEffectController.DoEffectShieldSkill(EffectOpType.Stop);
                _playerEffectController.DoEffectShieldSkillEnd();
                _playerSkillController.DoEndSkillEffect(shieldBuff.skillInfo);
            }
        }
        else
        {
            //All shield use this FX!
            if (!_playerBuffController.CheckInShield())
            {
                _playerEffectController.DoEffectShield(EffectOpType.Stop);
                _playerEffectController.DoEffectShieldEnd();
            }
        }
    }

    /// <summary>
    /// A finished racer counts as invulnerable and hit-protected.
    /// </summary>
    public bool IsGod()
    {
        return _isGod || racePlayerInfo.isFinish;
    }

    public bool IsHitProtect()
    {
        return _isHitProtect || racePlayerInfo.isFinish;
    }

    public void PlayerMagnetBegin(float radius)
    {
        _playerMagnet.gameObject.SetActive(true);
        _playerMagnet.SetMagnetInfo(radius, racePlayerInfo.trackId);
        _playerEffectController.DoEffectMagnet(EffectOpType.Play);
    }

    /// <summary>
    /// Only the last magnet buff turns the magnet off. PlayerMagnetForceEnd turns it off
    /// regardless.
    /// </summary>
    public void PlayerMagnetEnd()
    {
        if (!_playerBuffController.CheckInMagnet())
        {
            _playerMagnet.gameObject.SetActive(false);
            _playerEffectController.DoEffectMagnet(EffectOpType.Stop);
        }
    }

    public void PlayerMagnetForceEnd()
    {
        _playerMagnet.gameObject.SetActive(false);
        _playerEffectController.DoEffectMagnet(EffectOpType.Stop);
    }

    /// <summary>
    /// Runs once per big-mario phase. For the local player, collisions between the Player layer and
    /// the WallCollider and Board layers are turned off globally. The scale tween goes 2.8, 2, 2.5
    /// over 0.4 s after stopping older transform tweens. Skin width and the shadow projector grow
    /// with it.
    /// </summary>
    public void PlayerMarioBegin()
    {
        if (racePlayerInfo.isBigMario)
            return;

        if (isPlayer)
        {
            var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_MARIO,
                Camera.main.transform, 1);
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("WallCollider"));
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Board"));
        }
        else
        {
            var audioSource = SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_MARIO,
                transform, 1);
        }



        racePlayerInfo.isBigMario = true;
        var seq = DOTween.Sequence();
        transform.DOKill();

        seq.Append(transform.DOScale(new Vector3(2.8f, 2.8f, 2.8f), 0.2f));
        seq.Append(transform.DOScale(new Vector3(2f, 2f, 2f), 0.1f));
        seq.Append(transform.DOScale(new Vector3(2.5f, 2.5f, 2.5f), 0.1f));

        _playerModel.position = _playerModel.position + Vector3.up * 0.015f;
        _motor.bpSkinWidth = 0.08f;

        _oldProjectorValue1 = _shadowProjector.farClipPlane;
        _oldProjectorValue2 = _shadowProjector.orthographicSize;

        _shadowProjector.farClipPlane *= 2.5f;
        _shadowProjector.orthographicSize *= 2.5f;

        _playerEffectController.DoEffectMarioRun(EffectOpType.Play);
        racePlayerInfo.bigMarioCount.AddValue(1);

        if (isPlayer)
        {
            SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 18, NotificationPool.GetInstance().GetNote(18));
        }

        _playerEmotion.ShowEmotion(2);
    }

    /// <summary>
    /// An endless finish during big mario sets the flag that stops OnLand processing until
    /// PlayerRespawn. The player shrinks back over 1 s, is lifted 0.2, and Falling is suppressed
    /// until the next landing. The god buff is skipped at the finish, and layer collisions are
    /// turned back on for the local player.
    /// </summary>
    public void PlayerMarioEnd(bool isFinish = false)
    {
        if (racePlayerInfo.isBigMario)
        {
            if (SingletonBase<RaceManager>.getInstance().raceInfo.raceType == RaceType.Endless && racePlayerInfo.isFinish)
            {
                _isMarioEndInRespawnCountDown = true;
            }

            transform.DOKill();
            transform.DOScale(new Vector3(1, 1, 1), 1).SetEase(Ease.OutExpo);

            _playerModel.localPosition = Vector3.zero;

            racePlayerInfo.isBigMario = false;
            transform.position += transform.up * 0.2f;
            _isMarioFall = true;

            _shadowProjector.farClipPlane = _oldProjectorValue1;
            _shadowProjector.orthographicSize = _oldProjectorValue2;

            _motor.bpSkinWidth = 0.04f;

            _playerEffectController.DoEffectMarioRun(EffectOpType.Stop);
            _playerEmotion.ShowEmotion(0, false);
            if (!isFinish)
            {
                _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_GOD, null, false);
            }

            if (isPlayer)
            {
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("WallCollider"), false);
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Board"), false);
            }
        }
    }

    public void PlayerFireEffect()
    {
        _playerEffectController.DoEffectFireCircle();
    }

    public void PlayerMarioHitEffect(Vector3 pos)
    {
        _playerEffectController.DoEffectMarioHit(pos, _controllerComponent.height);
    }

    /// <summary>
    /// Overtaking during the race shows an emotion, and during nitro it is also counted.
    /// </summary>
    public void PlayerExceed()
    {
        if (RaceScene.getInstance().raceInfo.raceState == RaceState.Racing)
        {
            if (_isNitro)
            {
                racePlayerInfo.nitroExceed++;
                _playerEmotion.ShowEmotion(3, true);
            }
            else
            {
                _playerEmotion.ShowEmotion(1, true);
            }
        }
    }

    public void SaveReplayToString()
    {
        var str = _playerReplay.GetStrData(racePlayerInfo);
        racePlayerInfo.actReplay = str;
    }

    public void SaveReplay()
    {
        _playerReplay.SaveToFile(racePlayerInfo);
    }

    /// <summary>
    /// Near another racer, the local player shows its head mark and other racers turn transparent.
    /// PlayerDistReset undoes this, going back to the skill shader if it was active.
    /// </summary>
    public void PlayerDistTooClose()
    {
        if (racePlayerInfo.IsRacing())
        {
            if (isPlayer)
            {
                _playerEffectController.DoEffectHeadMark(EffectOpType.Play);
            }
            else
            {              
                ChangeMatToTransparent();
            }
        }
    }

    public void PlayerDistReset()
    {
        if(racePlayerInfo.IsRacing())
        {
            if (isPlayer)
            {
                if (!_isAlwaysShowHeadMark)
                {
                    _playerEffectController.DoEffectHeadMark(EffectOpType.Stop);
                }
            }
            else
            {
                if (_inSkillMat)
                {
                    ChangeMatToSkillShader();
                }
                else
                {
                    ResetMat();
                }
            }
        }
    }

    public void SetIsAlwaysShowHeadMark(bool v)
    {
        _isAlwaysShowHeadMark = v;
    }

    /// <summary>
    /// Knocks the player toward the camera: hit protection, state cancel, Hit03, speed 0, no
    /// gravity and no spline. The local player tweens over 0.8 s to a point in front of the camera
    /// and looks along the move, and in show levels slides to y = 0 after 1 s. Others are thrown 8
    /// up and 5 right.
    /// </summary>
    public void FlyToCam()
    {
        _isHitProtect = true;
        CancelOtherState();
        SetPlayerState(PlayerState.Hit03);
        playerAnimator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_HIT03);
        SetRacePlayerSpeed(0);

        _isAccelerate = false;
        SetIgnoreGravity(true);
        _splineInput.enabled = false;
        _isOutOfScreen = true;

        

        if (isPlayer)
        {
            RaceScene.getInstance().cameraController.PauseUpdate();
            RaceScene.getInstance().cameraLeaderController.pauseUpdate = true;
            RaceScene.getInstance().cameraLeaderController.StopCamLeaderRunImmediate();
            var moveTo = Camera.main.transform.position + racePlayerInfo.rabbitBase.flyCamUp * Camera.main.transform.up
                                                        + racePlayerInfo.rabbitBase.flyCamForward * Camera.main.transform.forward;
            
            if (isShowLevel)
            {
                moveTo += 0.2f * Camera.main.transform.up;
            }
            transform.DOMove(moveTo, 0.8f).SetEase(Ease.OutExpo);
            _playerEmotion.ShowEmotion(6, false);
            ChangeMatOutline();

            var rotateTo = Quaternion.LookRotation(moveTo - transform.position);
            transform.DORotateQuaternion(rotateTo, 0.8f).SetEase(Ease.OutExpo);

            if (isShowLevel)
            {
                RaceScene.getInstance().cameraController.ShowGlassesEffect(0.7f, 0.05f);
                moveTo.y = 0;
                transform.DOMove(moveTo, 2).SetDelay(1f);
            }
            else
            {
                RaceScene.getInstance().cameraController.ShowGlassesEffect(0.7f, -1);
            }

            SingletonBase<AudioManager>.GetInstance().PlayEffect(SoundConstant.EFFECT_CAR_CAM_HIT, Camera.main.transform, 1, false, false, 0.7f);

            RaceScene.getInstance().cameraController.ShakeCam(new Vector2(0.03f, 0), 0.7f);
        }
        else
        {
            var moveTo = transform.position + 8 * transform.up + 5 * transform.right;
            transform.DOMove(moveTo, 0.8f).SetEase(Ease.OutExpo);
            var rotateTo = Quaternion.LookRotation(moveTo - transform.position);
            transform.DORotateQuaternion(rotateTo, 0.8f).SetEase(Ease.OutExpo);
        }

        // transform.position is read before the tweens start moving, so the saved pose is where
        // the hit happened. Outside show levels the player returns there after 1.5 s; in show
        // levels it waits for BackToRace.
        if(!isShowLevel)
        {
            StartCoroutine(BackToRaceCoroutine(transform.position, transform.rotation, 1.5f));
        }
        else
        {
            _oldFly2CamPos = transform.position;
            _oldFly2CamRotation = transform.rotation;
        }
    }

    public void BackToRace()
    {
        StartCoroutine(BackToRaceCoroutine(_oldFly2CamPos, _oldFly2CamRotation));
    }

    /// <summary>
    /// Restores running, gravity, spline, camera and acceleration, and puts the player one unit
    /// above the saved pose. Show levels stop tweens first, so the tween cannot move the player
    /// away again, and set ShowDead one frame later. Other race types add a god buff.
    /// </summary>
    IEnumerator BackToRaceCoroutine(Vector3 oldPos, Quaternion oldRotation, float time = 0)
    {
        yield return new WaitForSeconds(time);

        SetPlayerState(PlayerState.Running);
        ResetMatOutline();
        _isOutOfScreen = false;
        SetIgnoreGravity(false);
        _splineInput.enabled = true;
        RaceScene.getInstance().cameraController.ResumeUpdate();
        RaceScene.getInstance().cameraLeaderController.pauseUpdate = false;
        RaceScene.getInstance().cameraLeaderController.RunFollowWP();

        _isAccelerate = true;
        _isRespawnFall = true;
        _isQTE = false;

        if (isShowLevel)
        {
            transform.DOKill();
        }

        transform.position = oldPos + Vector3.up;
        transform.rotation = oldRotation;

        if (isShowLevel)
        {
            yield return new WaitForEndOfFrame();
            SetPlayerState(PlayerState.ShowDead);
        }
        else
        {
            _playerBuffController.ConstructBuffTaskNode(DalsarexConstant.BUFF_ID_GOD, null, false);   
        }
    }

    /// <summary>
    /// Disables the AI, ends nitro and floats the player with zero speed in InvertedFly.
    /// </summary>
    public void BossInvertedFly()
    {
        _playerAI.enabled = false;
        _motor.inputAirSlide = false;
        StopNitro();
        SetIgnoreGravity(true);
        SetPlayerState(PlayerState.InvertedFly);
        _isAccelerate = false;
        SetRacePlayerSpeed(0);


        _playerEffectController.DoEffectBossAttack();
    }

    public void BossAttack()
    {
        SetPlayerState(PlayerState.BossAttack);
    }

    /// <summary>
    /// Stops spline movement and the motor. BossResumeRun turns both back on, but curSpeed and
    /// acceleration stay as they were.
    /// </summary>
    public void BossStopRun()
    {
        _splineInput.enabled = false;
        _motor.inputMoveDirection = Vector3.zero;
        _motor.enabled = false;
    }

    public void BossResumeRun()
    {
        _splineInput.enabled = true;
        _motor.enabled = true;
    }
}
