/*
 * Runs one race scene in Unity, from loading through the result screens. Start launches the
 * InitScene coroutine, which sets physics layer rules and builds the scene prefab, fog, skybox and
 * lightmaps. It then parses waypoint XML into pooled objects, spawns the players (and a boss in a
 * fresh Endless run), and finally hands control to a PlayMaker FSM by sending "FinishInit". The
 * FSM then drives the public Do/Finish methods in phase order: scene show, ready move, ready show,
 * countdown, racing, result. Each phase writes raceInfo.raceState, which Update reads every frame
 * to tick timers and ranks. Per-player controllers live in dictionaries filled by InitPlayer, and
 * finishing, respawning and result UI all funnel through FinishRacing and FinishRacingWithResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using PathologicalGames;
using DG.Tweening;
using System;
using System.Linq;
using CavEngine.UI;
using System.Globalization;

public class RaceScene : MonoBehaviour
{
    /// <summary>
    /// Becomes true only on the last steps of InitScene, after the loading screen is destroyed and
    /// the UI camera is switched on. NonSerialized keeps Unity from saving it, so every scene load
    /// starts with false.
    /// </summary>
    [System.NonSerialized]
    public bool isInitDone = false;

    public Camera uiCam;
    public Camera ui3DCam;

	[SerializeField] private Transform resultUITrans;
    [SerializeField] private UIResultEndless resultEndless;

	[SerializeField] private UICountDown countDown;

    public GameObject rewardBoxParentGo;

    public FadeInOut fadeInOut;

    public GameObject flareSetup;

    public bool haveObstacleDesign = false;
    public bool isDebug = false;
    public bool isSkipCamPath = false;
    public bool isDebugWP = false;

    /// <summary>
    /// InitScene forces this to true for every race type except Endless. In debug mode Awake first
    /// copies it from RaceSceneDebug.isRecord, so a debug Endless run keeps whatever the debug
    /// component says.
    /// </summary>
    [HideInInspector]
    public bool isRecordAct;

    [HideInInspector]
    public int sceneResId;

	[HideInInspector]
	public DataSceneRes sceneResData;

	[HideInInspector]
	public RaceSceneDebug raceSceneDebug;

	public CameraController cameraController;

	[HideInInspector]
	public CameraLeaderController cameraLeaderController;

    /// <summary>
    /// Set by MarkSceneIsDone half a second into the scene-show camera shot, just before
    /// FinishSceneShow runs.
    /// </summary>
    [HideInInspector]
    public bool isSceneDone = false;

    /// <summary>
    /// Fetched in InitScene after the loading waits; every FSM event this class sends (FinishInit,
    /// FinishSceneShow, FinishLanding, Respawn and so on) goes through it.
    /// </summary>
    private PlayMakerFSM raceFSM;
	/// <summary>
	/// The locally controlled player's controller, assigned in InitPlayer only when the
	/// RacePlayerInfo has isPlayer set. InitScene, the timers, ranking and respawn methods
	/// dereference it, so they depend on the local player having been spawned first.
	/// </summary>
	private PlayerController _playerController = null;
    private PlayerBuffController _playerBuffController = null;
	private PlayerSkillController _playerSkillController = null;
	/// <summary>
	/// Endless-only boss created by InitDevil on a fresh start; it stays null on resume and in
	/// other race types.
	/// </summary>
	private PlayerControllerSimple _bossController = null;
	/// <summary>
	/// Lets isDoingAI report true outside the Racing state; StartDevilAI sets it and DoBossAttack
	/// clears it.
	/// </summary>
	private bool _isDoingDevilAI = false;

	/// <summary>
	/// InitPlayer fills these tables: controllers and skill controllers keyed by trackId, buff
	/// controllers and both AI components keyed by playerId. Dictionary.Add throws on a repeated
	/// key, so two players sharing a trackId or playerId would abort initialization.
	/// ClearControllerInfo empties the three underscore tables but not the two AI tables.
	/// </summary>
	private Dictionary<int, PlayerController> _playerControllerDict = new Dictionary<int, PlayerController>();
	private Dictionary<string, PlayerBuffController> _playerBuffControllerDict = new Dictionary<string, PlayerBuffController>();
	private Dictionary<int, PlayerSkillController> _playerSkillControllerDict = new Dictionary<int, PlayerSkillController>();
    private Dictionary<string, PlayerAI> playerAIDict = new Dictionary<string, PlayerAI>();
    public Dictionary<string, PlayerAINetwork> playerAINetworkDict = new Dictionary<string, PlayerAINetwork>();

    [HideInInspector]
    public RaceInfo raceInfo;

    /// <summary>
    /// The waypoint set the race currently follows. In Endless mode it is paired with up to two
    /// preloaded successors and the set just left behind; UseNextWaypoints rotates them and
    /// ClearLastWp returns the old set to the pool.
    /// </summary>
    [HideInInspector]
    public SplinePathWaypoints waypointParent;

    [HideInInspector]
    public SplinePathWaypoints nextWaypointParent1;

    [HideInInspector]
    public SplinePathWaypoints nextWaypointParent2;

    [HideInInspector]
    public SplinePathWaypoints lastWaypointParent;

    /// <summary>
    /// Counts players that reported finishing the current ready phase; it goes back to 0 as soon as
    /// all totalPlayerCount players have reported.
    /// </summary>
    private int curReadyCount = 0;
    /// <summary>
    /// Highest finishing place handed out so far by FinishRacing; the first finisher gets 1.
    /// </summary>
    private int curFinishRank = 0;
	/// <summary>
	/// Time.time at which bullet time ends; 0 means bullet time is off, and Update only checks it
	/// while it is non-zero.
	/// </summary>
	private float _bulletEndTime = 0;

	private GameObject sceneGo;
	private GameObject sceneSpecialGo;
	/// <summary>
	/// Points at the finish gate when the track has a separate one, otherwise at the start gate; it
	/// stays null in Endless, where no gate is built.
	/// </summary>
	private FinishGo finishGoScript;

	/// <summary>
	/// The pooled checkpoint currently on the track, or null. GenCheckPoint spawns it and
	/// TriggerCheckpoint despawns it.
	/// </summary>
	public Transform curCheckpoint;
	/// <summary>
	/// Last timer value sent to the UI. Both UpdateEndlessTime and UpdateRemainTime share it, so
	/// the display is redrawn only when the value changes.
	/// </summary>
	private float lastRemainTime;

	private CanvasExtract raceResultExtract;
    private Coroutine _coroutinePauseBtn;
    private Coroutine _coroutineResume;

    /// <summary>
    /// Assigned inside InitScene after its first 0.1 s wait, not in Awake. During Awake, Start and
    /// the first frames, getInstance therefore returns whatever was stored before.
    /// </summary>
    private static RaceScene instance;

	/// <summary>
	/// Reused buffers that keep per-frame work allocation-free: _tempRankList for RefreshRank,
	/// wpTempList for ClearLastWp.
	/// </summary>
	private List<PlayerController> _tempRankList  = new List<PlayerController>();
	private List<Transform> wpTempList = new List<Transform>();

	public static RaceScene getInstance(){
		return RaceScene.instance;
	}

	/// <summary>
	/// In debug mode the scene is opened without the normal menu flow, so Awake sets up what that
	/// flow would: game state, a local server URL, config data, dummy race data, and the Endless
	/// difficulty, shadow type and frame rate taken from the RaceSceneDebug on this object.
	/// </summary>
	void Awake(){
        if (isDebug)
        {
            GameManager.SetCurrState(GameStateType.GameFight);
            SingletonBase<GameManager>.getInstance();
            SingletonBase<HttpClient>.getInstance().SetServerUrl(GlobalConstant.SERVER_LOCAL, string.Empty);
            SingletonBase<ConfigDataModel>.getInstance().initData();
            raceSceneDebug = GetComponent<RaceSceneDebug>();
			this.isRecordAct = this.raceSceneDebug.isRecord;
            SingletonBase<RaceManager>.getInstance().InitDummyData(raceSceneDebug);
            SingletonBase<RaceManager>.getInstance().raceInfo.SetEndlessDifficulty(raceSceneDebug.endlessDifficulty);
            SingletonBase<RaceManager>.getInstance().raceInfo.SetEndlessDamageFactor(raceSceneDebug.endlessDamageFactor);
            GameManager.graphicSetting.shadowType = raceSceneDebug.shadowType;
            Application.targetFrameRate = raceSceneDebug.FPS;
        }
        // Runs in both debug and normal mode, before any race setup.
        GameManager.FinishChangeScene();
        // The reward box parent starts hidden in every race type.
        rewardBoxParentGo.SetActive(false);
    }

    void Start(){
        // The UI camera stays off until InitScene has finished building the scene, so no
        // half-built UI is drawn.
        uiCam.enabled = false;
        StartCoroutine(InitScene());
    }

    IEnumerator InitScene(){

        // The short delay gives other objects one step of Unity's startup before the managers
        // below are used.
        yield return new WaitForSeconds(0.1f);

        SingletonBase<AudioManager>.GetInstance().InitSFXPool();
        SingletonBase<AudioManager>.GetInstance().InitClip4Race();
        // Objects on the "Ignore Collider" layer stop colliding with every layer listed below.
        // Players ignore each other, the camera-leader ground and SceneGo. The two calls that pass
        // false explicitly turn Player collisions with WallCollider and Board back on, whatever an
        // earlier setting left.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("Player"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("NormalObs"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("Flares"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("Default"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("Platform"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("SceneGo"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("WallCollider"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("Board"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("GroundCamLeader"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Player"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("SceneGo"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("WallCollider"), false);
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Board"), false);

        instance = this;

        this.curReadyCount = 0;
        this.curFinishRank = 0;

        // Both modes read race data from RaceManager; only the scene resource id comes from the
        // debug component in debug mode.
        raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;

        if(isDebug){
            
            sceneResId = raceSceneDebug.sceneResId;

        }else{
            
            sceneResId = raceInfo.sceneResId;

        }

        if(raceInfo.raceType != RaceType.Endless){
            isRecordAct = true;
        }

        // SetRaceState writes into raceInfo, so it has to follow the assignment above. While the
        // state is None, Update runs no race logic and DoSceneShow returns early.
        SetRaceState(RaceState.None);

		// Clears the controller tables so the Add calls in InitPlayer start from empty ones.
		ClearControllerInfo();

        // 刷新所有shader，防止加载场景后shader突然闪一下
        UnityEngine.Object shaderPrefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("Misc/ShadersList", true);
        // The shader-list prefab is created once up front; the comment above gives the reason.
        Instantiate(shaderPrefab);

        // load Flare
        UnityEngine.Object flarePrefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("Flare/Flare_" + sceneResId, true);
        // The flare prefab is optional per scene. flareSetup is switched on only when a
        // "Flare/Flare_" prefab named with this sceneResId loads.
        if(flarePrefab != null){
            flareSetup.SetActive(true);
            Instantiate(flarePrefab);
        }else{
            flareSetup.SetActive(false);
        }
        sceneResData = SingletonBase<ConfigDataModel>.getInstance().GetSceneRes(sceneResId);

        // ShowLevel always preloads a fixed music track; every other race type uses the track
        // named in the scene config.
        if(raceInfo.raceType == RaceType.ShowLevel){
            SingletonBase<AudioManager>.GetInstance().PreloadBgm("bgm_race_ice");
        }else{
            SingletonBase<AudioManager>.GetInstance().PreloadBgm(this.sceneResData.GetRaceBGM());
        }

        string finalPrefabName = sceneResData.prefabName;
        // light map
        int finalLightmapCount = sceneResData.lightmapCount;
        string lightmapSuffix = string.Empty;

        // On Low scene quality the prefab name gains "_low" when hasLow is 1, and lightmaps switch
        // to the low count and "Low_" infix unless lightmapCountLow is -1. For example, prefabName
        // "Forest_go", lightmapName "Forest_LM_", hasLow 1 and lightmapCountLow 2 load
        // "Forest_go_low" plus "Forest_LM_Low_0" and "Forest_LM_Low_1".
        if(GameManager.graphicSetting.sceneQuality == GraphicSetting.SettingLevel.Low)
        {
            if(sceneResData.hasLow == 1)
            {
                finalPrefabName += "_low";
            }

            if(sceneResData.lightmapCountLow != -1)
            {
                finalLightmapCount = sceneResData.lightmapCountLow;
                lightmapSuffix = "Low_";
            }
        }

       	// Scene GO
       	UnityEngine.Object scenePrefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(finalPrefabName, true);
        sceneGo = Instantiate(scenePrefab) as GameObject;
        // SceneLight is fetched now, but its DoStart is called only near the end of InitScene,
        // after the FSM has been started.
        var sceneLight = sceneGo.GetComponent<SceneLight>();

        // The special object's name comes from the base prefab name, not the low variant: "_go" is
        // removed and "_SpecialGo" appended, so "Forest_go" becomes "Forest_SpecialGo". When no
        // such prefab exists, sceneSpecialGo stays null; SendMessageToScene and DoRaceReadyMove
        // check for that.
        string specialName = sceneResData.prefabName.Replace("_go", string.Empty) + "_SpecialGo";
        UnityEngine.Object sceneSpecialPrefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(specialName, true);
        if(sceneSpecialPrefab != null)
        {
            sceneSpecialGo = Instantiate(sceneSpecialPrefab) as GameObject;
        }

        // skybox
        if(!string.IsNullOrEmpty(sceneResData.skyBoxName))
        {
            // The skybox is replaced only when the config names one; otherwise the current
            // RenderSettings skybox is kept.
            RenderSettings.skybox = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(sceneResData.skyBoxName, true) as Material;
        }

		// fog
        if(sceneResData.fogColor == "0")
        {
			RenderSettings.fog = false;
        }
        else
        {
            RenderSettings.fog = true;
            // fogType is cast straight to Unity's FogMode enum, so the config must store a valid
            // enum value. The colors are parsed from RGBA strings by BpUtil.
            RenderSettings.fogMode = (UnityEngine.FogMode)sceneResData.fogType;
            RenderSettings.fogColor = BpUtil.GetColorWithRGBA(sceneResData.fogColor);
            RenderSettings.fogDensity = sceneResData.fogDensity;
        }

		// ambient light
        RenderSettings.ambientLight = BpUtil.GetColorWithRGBA(sceneResData.ambientLight);

        // Builds one LightmapData per index from 0 to finalLightmapCount-1, filling only
        // lightmapFar. The whole array then replaces the scene's lightmaps, and a count of 0
        // leaves the scene with none.
        LightmapData[] mapDataArr = new LightmapData[finalLightmapCount];
        for(int i = 0; i < finalLightmapCount; i++){
        	LightmapData lightMapData = new LightmapData();
        	lightMapData.lightmapFar = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(sceneResData.lightmapName + lightmapSuffix + i, true) as Texture2D;
        	mapDataArr[i] = lightMapData;
        }
        LightmapSettings.lightmaps = mapDataArr;
        
        // If the scene has a "batching_go" child, its meshes are statically combined now, after
        // instantiation, when their positions are final.
        var batchingTrans = sceneGo.transform.FindChild("batching_go");
        if(batchingTrans != null)
        {
            StaticBatchingUtility.Combine(batchingTrans.gameObject);
        }

        // Sets the loading bar to 70 and yields each frame until its animation finishes; the same
        // pattern repeats at 80 and 100 below.
        if(!isDebug){
            LoadingScene.getInstance().SetLoadingPercentageAni(70);

            while(LoadingScene.getInstance().isLoading){
                yield return new WaitForEndOfFrame();
            }
        }

        raceFSM = GetComponent<PlayMakerFSM>();
        // The pools must exist before InitWaypoints, because GenWaypoints and GenCheckPoint spawn
        // from the waypoint pool, and obstacle setup uses the obstacle pool.
        SingletonBase<BPPoolManager>.getInstance().InitBPPool();
        SingletonBase<BPPoolManager>.getInstance().InitWpPool(raceInfo);
        SingletonBase<BPPoolManager>.getInstance().InitObsPool(raceInfo);

        // Builds the main waypoint set from "<waypointName>.xml"; a fresh Endless or Box-treasure
        // run also places its first checkpoint here.
        InitWaypoints(raceInfo.waypointName + ".xml");
        if(raceInfo.raceType == RaceType.Endless)
        {
            if(raceInfo.isResume)
            {
                // 解析出来wp->obs话，应该会落后一步
                int keyWpIndex = SingletonBase<RaceManager>.getInstance().serializeRaceInfo.GetCurrentKeyWaypointIndex();
                // On resume, obstacle setup starts from the saved key-waypoint index instead of 0;
                // the comment above covers why.
                SingletonBase<ObstacleManager>.getInstance().InitObstacle(waypointParent.endlessObstacle, raceInfo.waypointName, true, keyWpIndex);
            }
            else
            {
                // 随机用第一个endless wp group
                SingletonBase<ObstacleManager>.getInstance().InitObstacle(waypointParent.endlessObstacle, raceInfo.waypointName, true, 0);    
            }
            SingletonBase<WpTriggerController>.getInstance().InitTriggerObsPool(true);
            // 预加载第一个备用的生成器
            var nextWaypoints = waypointParent.GetNextWaypoints(raceInfo.GetNextDifficultyIndex());
            raceInfo.nextWaypointName1 = nextWaypoints;
            InitNextWaypoints1(nextWaypoints + ".xml");

            // 预加载下个wp的障碍，注意文件名00开头的
            SingletonBase<ObstacleManager>.getInstance().InitObstacle1(this.nextWaypointParent1.endlessObstacle, raceInfo.nextWaypointName1);
        }
        else
        {
            SingletonBase<ObstacleManager>.getInstance().InitObstacle(raceInfo.levelObstacle, raceInfo.waypointName, false, 0);
            SingletonBase<WpTriggerController>.getInstance().InitTriggerObsPool(false);
        }

        // Start and finish gates exist only outside Endless; InitStartFinishGo also copies
        // loopCount into raceInfo.
        if(raceInfo.raceType != RaceType.Endless){
            InitStartFinishGo(sceneResData.finishPrefab);
        }

        // Resume spawns only the local player, from yourRacePlayerInfo; no opponents and no boss
        // are created on this path.
        if(raceInfo.isResume)
        {
            var racePlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
            // 初始化的时候有摄像机的坐标问题，先空放到障碍物上方
            racePlayerInfo.initPos += Vector3.up;
            InitPlayer(racePlayerInfo);
        }
        else
        {
            // A fresh start spawns each of the first totalPlayerCount entries of racePlayerList,
            // placing every one relative to the first waypoint.
            var firstWpTran = waypointParent.allWpGoList[0].transform;
			for(int i = 0; i < raceInfo.totalPlayerCount; i++){

				var racePlayerInfo = SingletonBase<RaceManager>.getInstance().racePlayerList[i];

                racePlayerInfo.waypointsName = this.raceInfo.waypointName;

                var pos = Vector3.zero;

                // In ShowLevel every player starts at the first waypoint itself. Other modes
                // offset each player into its lane with BpUtil.GetStartingLinePos using trackId.
                if(raceInfo.raceType == RaceType.ShowLevel){
                    pos = firstWpTran.position;
                }else{
                    pos = BpUtil.GetStartingLinePos(firstWpTran, racePlayerInfo.trackId);
                }

                var initPos = Vector3.zero;

                // 起跳位置
                if(raceInfo.raceType == RaceType.ShowLevel){
                    if(racePlayerInfo.isPlayer)
                        initPos = pos - firstWpTran.forward * 8 + Vector3.up * 2;
                    else
                        initPos = pos - firstWpTran.forward * 7 + Vector3.up * 2;
                }else
                    initPos = pos - firstWpTran.forward * 1.5f + Vector3.up * 2;
				racePlayerInfo.initPos = initPos;
				
				InitPlayer(racePlayerInfo);

			}

            // A fresh Endless run also creates the boss in front of the first waypoint.
            if(raceInfo.raceType == RaceType.Endless){
                // 并生成boss
                InitDevil(firstWpTran);
            }
        }

		// If any non-local player uses the same avatar id as the local player, the local player's
		// head marker is always shown so the two can be told apart. This loop needs
		// _playerController, so the local player must already be spawned.
		for (int i = 0; i < raceInfo.totalPlayerCount; i++)
        {
            var racePlayerInfo = SingletonBase<RaceManager>.getInstance().racePlayerList[i];
            if(!racePlayerInfo.isPlayer &&
                racePlayerInfo.rabbitAvatar.avatId == _playerController.racePlayerInfo.rabbitAvatar.avatId)
            {
                _playerController.SetIsAlwaysShowHeadMark(true);
            }
        }

        if(!isDebug){
            LoadingScene.getInstance().SetLoadingPercentageAni(80);

            while(LoadingScene.getInstance().isLoading){
                yield return new WaitForEndOfFrame();
            }
        }
        
        UIRacePlayerController.Instance.InitNitroModule();

        // Picks the progress UI. Endless shows checkpoint distance, GVG a rank bar. Otherwise a
        // non-looping track counts as one lap over finishLineWpIndex + 1 waypoints, and a looping
        // track as loopCount laps over all waypoints; a finish line at index 9 gives a bar of 10
        // waypoints.
        if(raceInfo.raceType == RaceType.Endless){
			UIRacePlayerController.Instance.InitRaceProgress4Endless(this.raceInfo.nextCheckPointDist);
        }else if(raceInfo.raceType == RaceType.GVG){
            UIRacePlayerController.Instance.InitGVGRankBar();
        }else {
            if(!waypointParent.isLoop)
            {
                UIRacePlayerController.Instance.InitRaceProgress(1, waypointParent.finishLineWpIndex + 1);
            }
            else
            {
                UIRacePlayerController.Instance.InitRaceProgress(waypointParent.loopCount, waypointParent.allWpGoList.Count);
            }
        }

        if(raceInfo.raceType == RaceType.Level){

            UIRacePlayerController.Instance.InitRaceTarget();

        }

        // The pause button and scene-show UI stay hidden, and obstacles stay hidden until
        // FinishSceneShow calls ActiveObs.
        UIRacePlayerController.Instance.HidePauseBtn();
		UIRacePlayerController.Instance.Hide4SceneShow();

		SingletonBase<ObstacleManager>.getInstance().HideObs();

		fadeInOut.gameObject.SetActive(true);

        this.resultEndless.gameObject.SetActive(false);

		// 场景隐藏顶上的道具
		if(sceneResId == 120 || sceneResId == 121){

			// 编辑器调试，判断一下坐标
            if (_playerController.racePlayerInfo.initPos.y < 15)
            {
                sceneGo.SendMessage("HideUpper", UnityEngine.SendMessageOptions.DontRequireReceiver);
            }

		}
        else if(sceneResId == 140 || sceneResId == 141)
        {
            if (_playerController.racePlayerInfo.initPos.y < 5)
            {
                sceneGo.SendMessage("HideUpperCollider", UnityEngine.SendMessageOptions.DontRequireReceiver);
                this.sceneSpecialGo.transform.FindChild("RespawnGo1").gameObject.SetActive(true);
                this.sceneSpecialGo.transform.FindChild("RespawnGo2").gameObject.SetActive(false);
            }
            else
            {
                sceneGo.SendMessage("HideDownCollider", UnityEngine.SendMessageOptions.DontRequireReceiver);
                this.sceneSpecialGo.transform.FindChild("RespawnGo1").gameObject.SetActive(false);
                this.sceneSpecialGo.transform.FindChild("RespawnGo2").gameObject.SetActive(true);
            }   
        }

		SingletonBase<BPPoolManager>.getInstance().InitEffectPool(raceInfo);

        // The result UI is loaded and parented under resultUITrans now but stays hidden until
        // ShowResultUI toggles its canvas.
        raceResultExtract = LuaCavManager.LoadUIPrefab(UIRootType.RaceResult, false);
        if(!isDebug){
            LevelInfoController.Instance.SetRaceBeforePass1002();
        }

        uGUIPlayTool.SetRectParentFrame(raceResultExtract.Trans, resultUITrans, true);
        
        if(raceInfo.raceType == RaceType.ShowLevel)
        {
            // ShowLevel adds an extra prop prefab; no reference to it is kept.
            var qiePrefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("Misc/qielaoban", true);
            var qieGo = Instantiate(qiePrefab) as GameObject;
        }
        
        if(!isDebug){
            LoadingScene.getInstance().SetLoadingPercentageAni(100);

            while(LoadingScene.getInstance().isLoading){
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(0.3f);
        }
        // DoStartFSM sends "FinishInit" 0.1 s later; the rest of this method keeps running in the
        // same frame meanwhile.
        StartCoroutine(DoStartFSM());

        cameraController.DoStart();
        GuideManager.getInstance().DoStart();
		// cameraLeaderController was set by InitPlayer for the local player; from here the camera
		// leader starts updating.
		cameraLeaderController.pauseUpdate = false;
        sceneLight.DoStart();

        sceneGo.SendMessage("InitWindEffect", UnityEngine.SendMessageOptions.DontRequireReceiver);

        // Level and the default branch go black at once, and FinishSceneShow later fades them in.
        // ShowLevel fades in right away because it skips the scene-show shot.
        if(raceInfo.raceType == RaceType.Level){
            fadeInOut.BlackSceneImmediately();
        }else if(raceInfo.raceType == RaceType.ShowLevel){
            fadeInOut.BlackScene(false);
            fadeInOut.ClearScene(0.5f, 1.0f);
        }else{
            fadeInOut.BlackSceneImmediately();
        }

        if (!isDebug) {
            LoadingScene.getInstance().DestorySelf();
            yield return new WaitForSeconds(0.2f);
        }

        // Only now is setup reported complete and the UI camera shown; a resumed Endless run also
        // restores its UI here.
        isInitDone = true;
        uiCam.enabled = true;
        if (this.raceInfo.isResume)
        {
            UIRacePlayerController.Instance.Init4ResumeEndless();
        }
    }

    /// <summary>
    /// AudioManager is only touched when an instance has been created. The race, target, trigger
    /// and obstacle managers are released unconditionally.
    /// </summary>
    void OnDestroy(){
        if(Singleton.IsCreatedInstance("AudioManager")){
            SingletonBase<AudioManager>.GetInstance().StopAllCoroutines();
            SingletonBase<AudioManager>.GetInstance().ClearRaceAudio();
        }
        SingletonBase<RaceManager>.getInstance().Release();
        SingletonBase<RaceTargetManager>.getInstance().ClearTargetObserver();
        SingletonBase<RaceTargetManager>.getInstance().Release();
        SingletonBase<WpTriggerController>.getInstance().Release();
        SingletonBase<ObstacleManager>.getInstance().Release();
    }

	void ClearControllerInfo(){
		this._playerControllerDict.Clear();
        this._playerBuffControllerDict.Clear();
		this._playerSkillControllerDict.Clear();
	}

	/// <summary>
	/// Every phase change goes through raceInfo.raceState. Update, isDoingAI, ShowWaitInfo,
	/// DoSceneShow and FinishRacingWithResult all read it.
	/// </summary>
	public void SetRaceState(RaceState state){
		raceInfo.raceState = state;
	}

    /// <summary>
    /// Per-frame dispatch on race state. While Racing, non-Endless races refresh ranks, and the
    /// timer that runs depends on race type and level mode. After RaceEnd only GVG keeps counting.
    /// It sends the finish message on each frame where remainTime is 0 and isGVGFinish is still
    /// false.
    /// </summary>
    void Update(){
        if(raceInfo != null)
        {
            if(raceInfo.raceState == RaceState.Racing){

                if(raceInfo.raceType != RaceType.Endless){

                    RefreshRank();

                }

                if(raceInfo.raceType == RaceType.Level){
                    // Level modes 1 and 4 count down. Mode 2 also posts race-target notification
                    // 21 on each frame where the shown time was redrawn. Other level modes run no
                    // timer here.
                    if(raceInfo.dataLevel.levelMode == 1 || raceInfo.dataLevel.levelMode == 4)
                        UpdateRemainTime();
                    else if(raceInfo.dataLevel.levelMode == 2)
                    {
                        bool hasChanged = UpdateRemainTime();
                        if(hasChanged){
                            SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 21, NotificationPool.GetInstance().GetNote(21));
                        }
                    }
                }else if(raceInfo.raceType == RaceType.Treasure){
                    UpdateRemainTime();
                }else if(raceInfo.raceType == RaceType.GVG){
                    UpdateRemainTime();
                    // 3v3：队伍分数、名次，每2秒刷新分数条
                    int playerSideScore, oppSideScore;
                    // GVG scores are processed every frame with deltaTime, but the bar is redrawn
                    // only when frameCount is a multiple of twice the target FPS. At 30 FPS that
                    // is every 60th frame, about every 2 seconds.
                    SingletonBase<RaceManager>.getInstance().ProcessGvGScore(Time.deltaTime, out playerSideScore, out oppSideScore);
                    if(Time.frameCount % (2 * GameManager.graphicSetting.FPS) == 0){
                        UIRacePlayerController.Instance.UpdateGVGBar(playerSideScore, oppSideScore);
                    }
                }else if(raceInfo.raceType == RaceType.Endless){
                    UpdateEndlessTime();
                }
            }else if(raceInfo.raceState == RaceState.RaceEnd){
                if(raceInfo.raceType == RaceType.GVG){
                    UpdateRemainTime();
                    if(this.raceInfo.remainTime == 0 && !this.raceInfo.isGVGFinish){
                        Message_Multiplayer.SendFinishGame(SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo);
                        UIRacePlayerController.Instance.HidePVERaiseUI();
                    }
                }
            }
        }

		// Bullet time is ended here in every race state, once Time.time passes the stored end
		// time.
		if(this._bulletEndTime != 0 && Time.time > this._bulletEndTime){
			this.EndBulletTime();
		}
    }

	#region get和set方法

	/// <summary>
	/// These lookups use the dictionary indexer, so an unknown trackId or playerId throws
	/// KeyNotFoundException instead of returning null.
	/// </summary>
	public PlayerController GetPlayerControllerByTrackId(int trackId){
		return this._playerControllerDict[trackId];
	}

    public PlayerBuffController GetPlayerBuffController(string playerId)
    {
        return this._playerBuffControllerDict[playerId];
    }

    public PlayerSkillController GetPlayerSkillControllerByTrackId(int trackId)
    {
        return this._playerSkillControllerDict[trackId];
    }

	/// <summary>
	/// These return the local player's components, which stay null until InitPlayer has spawned the
	/// player with isPlayer set.
	/// </summary>
	public PlayerController GetYourPlayerController(){
		return this._playerController;
	}

    public PlayerBuffController GetYourPlayerBuffController()
    {
        return this._playerBuffController;
    }

    public PlayerSkillController GetYourPlayerSkillController()
    {
        return this._playerSkillController;
    }

    #endregion
    #region 生成地图方法

    /// <summary>
    /// 初始化Waypoints
    /// </summary>
    /// <param name="xmlName">Xml name.</param>
    public void InitWaypoints(string xmlName)
    {
        // Besides building the set, this feeds its total length into the random item distance
        // calculation. A first checkpoint from waypoint 0 is placed only on a fresh Endless start
        // or in a Box treasure race, and only when the waypoint pool exists.
        waypointParent = GenWaypoints(xmlName);
        // 初始化随机道具的距离
        raceInfo.ProcessRandomItemDist(this.waypointParent.totalDistance);

        if(raceInfo.raceType == RaceType.Endless &&
           PoolManager.Pools.ContainsKey(DalsarexConstant.BP_WP_POOL)){

            if (!raceInfo.isResume)
            {
                GenCheckPoint(waypointParent, 0);
            }

        }else if(raceInfo.treasureType == TreasureSpaceType.Box &&
            PoolManager.Pools.ContainsKey(DalsarexConstant.BP_WP_POOL)){

            GenCheckPoint(waypointParent, 0);
        }
    }

    /// <summary>
    /// Builds the preloaded successor set; unlike InitWaypoints it never places a checkpoint.
    /// </summary>
    public void InitNextWaypoints1(string xmlName)
    {
        nextWaypointParent1 = GenWaypoints(xmlName);
        // 初始化随机道具的距离
        raceInfo.ProcessRandomItemDist(this.nextWaypointParent1.totalDistance);
    }

    /// <summary>
    /// Builds the second successor from nextWaypointParent1, so that set must already exist. The
    /// chosen course name is stored in raceInfo.nextWaypointName2 for UseNextWaypoints to promote.
    /// </summary>
    public void InitNextWaypoints2()
    {
        int index = raceInfo.NextDifficultyIndex();
        string nextCourseName = this.nextWaypointParent1.GetNextWaypoints(index);
        raceInfo.nextWaypointName2 = nextCourseName;
        nextWaypointParent2 = GenWaypoints(nextCourseName + ".xml");
        // 初始化随机道具的距离
        raceInfo.ProcessRandomItemDist(this.nextWaypointParent2.totalDistance);
    }

    // 切换另一个难度的地图
    public string UseNextWaypoints()
    {
        // Shifts the sets one step: current goes to last, next1 to current, next2 to next1, and
        // next2 to null. With A current, B next1 and C next2, the result is last A, current B,
        // next1 C. The old set stays spawned until ClearLastWp, and Endless then gets a fresh
        // checkpoint from waypoint 0 of the new set.
        lastWaypointParent = waypointParent;
        waypointParent = nextWaypointParent1;
        nextWaypointParent1 = nextWaypointParent2;
        nextWaypointParent2 = null;
        // 更新当前的name
        raceInfo.waypointName = waypointParent.name;
        raceInfo.nextWaypointName1 = raceInfo.nextWaypointName2;

        if (raceInfo.raceType == RaceType.Endless && 
            PoolManager.Pools.ContainsKey(DalsarexConstant.BP_WP_POOL))
        {

            GenCheckPoint(waypointParent, 0);

        }

        return waypointParent.name;
    }
		
	/// <summary>
	/// Parses one waypoint XML file into pooled objects. The root element configures a spawned
	/// parent, and each child element becomes a waypoint. Names starting "E_" become event
	/// waypoints; all others go into allWpGoList in document order, so list index equals XML order.
	/// spWaypoints.Init runs last, once every child is attached.
	/// </summary>
	SplinePathWaypoints GenWaypoints(string xmlName){

        var waypointsXml = XmlUtil.readXml(GlobalConstant.WP_XML_DIR, xmlName, true);
        var rootName = waypointsXml.Attribute("wp_root_name");

		GameObject newWp = PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Spawn(DalsarexConstant.PREFAB_WAYPOINTS_PARENT_NAME).gameObject;
        newWp.name = rootName;
        AIWaypointBaseInfo wpBaseInfo = newWp.GetComponent<AIWaypointBaseInfo>();
        wpBaseInfo.parentName = newWp.name;
        wpBaseInfo.prefixName = waypointsXml.Attribute("wp_prefix_name");
        SplinePathWaypoints spWaypoints = newWp.GetComponent<SplinePathWaypoints>();

        // Pooled parents can be reused, so earlier data is reset before the new XML is applied.
        spWaypoints.ResetData();

        // Required root attributes use int.Parse, which throws when the attribute is missing or
        // not a number.
        spWaypoints.defaultSteps    = int.Parse(waypointsXml.Attribute("default_steps"));
        spWaypoints.loopCount       = int.Parse(waypointsXml.Attribute("loop_count"));
        spWaypoints.InitNextWpWithStr( waypointsXml.Attribute("wp_next_waypoints"));
        spWaypoints.InitRoundWpWithStr( waypointsXml.Attribute("wp_round_waypoints"));
        spWaypoints.endlessObstacle = waypointsXml.Attribute("endless_obstacle");
        spWaypoints.sceneObsInfo = waypointsXml.Attribute("scene_obs");

        bool isCloseLoop = false;
        // close_loop is optional: TryParse leaves false when it is missing or invalid.
        bool.TryParse(waypointsXml.Attribute("close_loop"), out isCloseLoop);
        spWaypoints.isCloseLoop = isCloseLoop;

        spWaypoints.show = false;

        var xmlChildren = waypointsXml.Children;
        for (int i = 0, imax = xmlChildren.Count; i < imax; i++)
        {
            SecurityElement wpXml = xmlChildren[i] as SecurityElement;

            String wpName = wpXml.Attribute("wp_name");
            Transform wpTran = null;

			//初始化事件
			if (wpName.IndexOf("E_") == 0) {
				// The "E_" prefix chooses the event prefab here and the event lists below, so both
				// checks must agree.
				wpTran = PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Spawn(DalsarexConstant.PREFAB_WAYPOINT_EVENT_NAME);
			} else {
				wpTran = PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Spawn(DalsarexConstant.PREFAB_WAYPOINT_NAME);
			}
				
            AIWaypoint wp = wpTran.GetComponent<AIWaypoint>();
			wp.Init();
            wpTran.name = wpName;
			wpTran.position = new Vector3(float.Parse (wpXml.Attribute("pos_x")), 
				float.Parse (wpXml.Attribute("pos_y")),
				float.Parse (wpXml.Attribute("pos_z")));

            // use_trigger, step and fixed_follow_wp are required and throw when absent; the
            // TryParse fields below are optional.
            wp.speed = float.Parse(wpXml.Attribute("speed"), CultureInfo.InvariantCulture);
			wp.useTrigger = bool.Parse(wpXml.Attribute("use_trigger"));
			wp.step = int.Parse (wpXml.Attribute("step"));
            wp.fixedFollowWP = bool.Parse(wpXml.Attribute("fixed_follow_wp"));
            // Optional integers fall back to 0 when missing or invalid, so 0 means unset for
            // guide_id, teleport and wp_index. isCloseLoop is reused below as a scratch bool for
            // each optional flag, and each flag ends up false when its attribute is absent.
            int tmpValue;
            int.TryParse(wpXml.Attribute("guide_id"), out tmpValue);
            wp.guideId = tmpValue;
            int.TryParse(wpXml.Attribute("teleport"), out tmpValue);
            wp.teleportKeyWpIndex = tmpValue;
            int.TryParse(wpXml.Attribute("wp_index"), out tmpValue);
            wp.eventWpIndex = tmpValue;
            isCloseLoop = false;
            bool.TryParse(wpXml.Attribute("lock_btn"), out isCloseLoop);
            wp.lockBtn = isCloseLoop;
            isCloseLoop = false;
            bool.TryParse(wpXml.Attribute("hide_nitro_bar"), out isCloseLoop);
            wp.hideNitroBar = isCloseLoop;
            isCloseLoop = false;
            bool.TryParse(wpXml.Attribute("is_danger"), out isCloseLoop);
            wp.isDangerous = isCloseLoop;
            isCloseLoop = false;
            bool.TryParse(wpXml.Attribute("is_kill_trigger"), out isCloseLoop);
            wp.isKillTrigger = isCloseLoop;
            float tmpSpeedFollow;
            // speed_follow_wp replaces the prefab's value only when it parses to a non-zero
            // number, so a missing attribute keeps the default.
            float.TryParse(wpXml.Attribute("speed_follow_wp"), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpSpeedFollow);
            if (tmpSpeedFollow != 0)
            {
                wp.speedFollowWP = tmpSpeedFollow;
            }
            isCloseLoop = false;
            bool.TryParse(wpXml.Attribute("finish_line"), out isCloseLoop);
            wp.isFinishLine = isCloseLoop;

            // 曲线
            wp.curve.InitWithString(wpXml.Attribute("wp_curve_info"));

            // 镜头
            wp.waypointCam.InitWithString(wpXml.Attribute("wp_cam_info"));

			// 触发器
            wp.triggerInfo.InitWithString(wpXml.Attribute("wp_trigger_info"));
			
			// Attached to the parent only after full configuration, so SplinePathWaypoints sees
			// finished children.
			wpTran.parent = newWp.transform;

			if (wpName.IndexOf("E_") == 0) {
			
				// An event waypoint records its position and eventWpIndex in a SplineKeyInfo; the
				// set uses these, with startIndex, to place events along the path.
				SplineKeyInfo keyInfo = new SplineKeyInfo();
				keyInfo.position = wpTran.transform.position;
				keyInfo.startIndex = wp.eventWpIndex;
				spWaypoints.eventInfoList.Add(keyInfo);
				
				spWaypoints.eventWpGoList.Add(wp);

			} else {

                spWaypoints.allWpGoList.Add(wp);

			}
        }

		
		//初始化整个waypoints
		spWaypoints.Init(this.isDebugWP);

        return spWaypoints;
    }

    /// <summary>
    /// Returns the set left behind by UseNextWaypoints to the pool. It does nothing when there is
    /// no previous set.
    /// </summary>
    public void ClearLastWp()
    {
        // 生成的时候赋值完了之后，这里会是空指针
        if(lastWaypointParent == null)
        {
            return;
        }

        wpTempList.Clear();
        // Each child is despawned while indexing by childCount, then re-parented under the pool in
        // a second loop. Re-parenting inside the first loop would remove children from this
        // transform and shift the indices being walked.
        for (int i = 0, imax = lastWaypointParent.transform.childCount; i < imax; i++)
        {
            Transform childTran = lastWaypointParent.transform.GetChild(i);
            PathologicalGames.PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Despawn(childTran);
            wpTempList.Add(childTran);
        }
        for (int i = 0, imax = wpTempList.Count; i < imax; ++i)
        {
            Transform childTran = wpTempList[i];
            childTran.parent = PoolManager.Pools[DalsarexConstant.BP_WP_POOL].transform;
        }

        PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Despawn(lastWaypointParent.transform);
    }

    /// <summary>
    /// Builds the start gate and, on non-looping tracks, a separate finish gate from the same
    /// prefab. Both read allWpGoList by index, so the set needs at least two waypoints. ShowLevel
    /// instead builds a finish ship holding a stone model and names it "startGo".
    /// </summary>
    void InitStartFinishGo(string prefabName){

        var startWpTran = waypointParent.allWpGoList[0].transform;
        var secondWpTran = waypointParent.allWpGoList[1].transform;

        if(raceInfo.raceType == RaceType.ShowLevel){
            var finishShipPrefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("Misc/FinishShipGo", true);
            var finishShipGo = Instantiate(finishShipPrefab) as GameObject;
            // Stone
            var finishShipPrefab2 = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("Scene/Scene_01_2_stone", true);
            var finishShipGo2 = Instantiate(finishShipPrefab2) as GameObject;
            finishShipGo2.transform.parent = finishShipGo.transform;
            finishShipGo2.transform.localPosition = Vector3.zero;
            finishShipGo2.transform.localRotation = Quaternion.identity;

            finishShipGo.transform.name = "startGo";
        }else{

            // start
            UnityEngine.Object startPrefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(prefabName, true);
            GameObject startGo = Instantiate(startPrefab) as GameObject;
            startGo.transform.name = "startGo";

            Vector3 pos = startWpTran.position;
            startGo.transform.position = pos;

            // The start gate faces the second waypoint with its height flattened to the first
            // waypoint's, so the gate stays upright on slopes.
            Vector3 lookAtTrans = secondWpTran.position;
            lookAtTrans.y = startWpTran.position.y;
            startGo.transform.LookAt(lookAtTrans);

            finishGoScript = startGo.GetComponent<FinishGo>();

            // 起点终点是一样的，无法制作不循环的地图
            if(!waypointParent.isLoop && raceInfo.raceType != RaceType.Endless){
                Transform finishWpTran;
                Transform wp1LostTran;

                // A finishLineWpIndex of 0 stands for the last waypoint. The gate faces onward
                // along the final segment: with the finish at (10,0,0) and the waypoint before it
                // at (8,0,0), it looks at (12,0,0).
                if(waypointParent.finishLineWpIndex == 0)
                {
                    int wpCount = waypointParent.allWpGoList.Count;
                    finishWpTran = waypointParent.allWpGoList[wpCount - 1].transform;
                    wp1LostTran = waypointParent.allWpGoList[wpCount - 2].transform;   
                }
                else
                {
                    finishWpTran = waypointParent.allWpGoList[waypointParent.finishLineWpIndex].transform;
                    wp1LostTran = waypointParent.allWpGoList[waypointParent.finishLineWpIndex - 1].transform;
                }


                GameObject finishGo = Instantiate(startPrefab) as GameObject;
                finishGo.transform.name = "finishGo";

                pos = finishWpTran.position;
                finishGo.transform.position = pos;

                lookAtTrans = finishWpTran.position + (finishWpTran.position - wp1LostTran.position);
                lookAtTrans.y = finishWpTran.position.y;
                finishGo.transform.LookAt(lookAtTrans);

                // finishGoScript is overwritten, so a non-looping track plays finish effects and
                // the finish line on the finish gate, not the start gate.
                finishGoScript = finishGo.GetComponent<FinishGo>();
            }
		}

        raceInfo.loopCount = waypointParent.loopCount;
	}

    /// <summary>
    /// 初始化玩家
    /// </summary>
	public void InitPlayer(RacePlayerInfo racePlayerInfo){

        UnityEngine.Object playerPrefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(racePlayerInfo.playerPrefabName, true);
		GameObject playerGo = Instantiate(playerPrefab) as GameObject;
        playerGo.tag = DalsarexConstant.TAG_RACE_PLAYER;
        playerGo.name = "player_" + racePlayerInfo.trackId;
        // PlayerController是游戏操控玩家控制类
        PlayerController playerController = playerGo.GetComponent<PlayerController>();
        SplineInput splineInput = playerGo.GetComponent<SplineInput>();

        // Resume positions come from the serialized key-waypoint index, and the lines below may
        // move that index forward before the player is placed.
        if(raceInfo.isResume){
            // 断点续玩
            SerializeRaceInfo serializeRaceInfo = SingletonBase<RaceManager>.getInstance().serializeRaceInfo;
            int pKeyWpIndex = serializeRaceInfo.GetCurrentKeyWaypointIndex();
            AIWaypoint pKeyWp = this.waypointParent.keyWpGoList[pKeyWpIndex];

            // Math.Max keeps the previous key index at 0 when resuming at the very first key
            // waypoint.
            int pBeforeKeyWpIndex = Mathf.Max(0, pKeyWpIndex - 1);
            AIWaypoint pBeforeKeyWp = this.waypointParent.keyWpGoList[pBeforeKeyWpIndex];

            // If the saved key waypoint or the one before it is a fixed-follow section, the search
            // moves forward to the first key waypoint without that flag. That point becomes both
            // the waypoint and key index, and the player is placed 1 unit above it. Example: saved
            // index 5 with 5 and 6 fixed and 7 free moves the player to key 7. If none is free,
            // the saved position stays.
            if(pKeyWp.fixedFollowWP || pBeforeKeyWp.fixedFollowWP){
                for (int i = pKeyWpIndex; i < this.waypointParent.keyWpGoList.Count; i++)
                {
                    pKeyWp = this.waypointParent.keyWpGoList[i];
                    if(!pKeyWp.fixedFollowWP){
                        SplineKeyInfo keyInfo = this.waypointParent.keyInfoList[i];
                        int wpIndex = keyInfo.startIndex;
                        serializeRaceInfo.SetCurrentWaypointIndex(wpIndex);
                        serializeRaceInfo.SetCurrentKeyWaypointIndex(i);
                        racePlayerInfo.initPos = this.waypointParent.allWpGoList[wpIndex].transform.position + Vector3.up;
                        break;
                    }
                }
            }
            else
            {
                // 碰撞检测点不同导致有时候刷出来卡住，强制踢到下个WP
                float distanceToGround = -1;
                // Otherwise it casts a ray 3 units down from the saved position against Ground,
                // Platform and Board. With no hit, the player is moved to the start waypoint of
                // the next key waypoint, 1 unit up.
                int collLayer = (1 << LayerMask.NameToLayer("Ground")) |
                    (1 << LayerMask.NameToLayer("Platform")) |
                    (1 << LayerMask.NameToLayer("Board"));
                RaycastHit hit;
                if (Physics.Raycast(racePlayerInfo.initPos, -Vector3.up, out hit, 3, collLayer))
                {
                    distanceToGround = hit.distance;
                }
                if(distanceToGround < 0){
                    int pKeyWpIndexTemp = serializeRaceInfo.GetCurrentKeyWaypointIndex() + 1;
                    SplineKeyInfo keyInfo = this.waypointParent.keyInfoList[pKeyWpIndexTemp];
                    int wpIndex = keyInfo.startIndex;
                    serializeRaceInfo.SetCurrentWaypointIndex(wpIndex);
                    serializeRaceInfo.SetCurrentKeyWaypointIndex(pKeyWpIndexTemp);
                    racePlayerInfo.initPos = this.waypointParent.allWpGoList[wpIndex].transform.position + Vector3.up;
                }
            }

            // 跳转到最新的wp
            splineInput.SetWaypointsName(waypointParent, serializeRaceInfo.GetCurrentWaypointIndex(), serializeRaceInfo.GetCurrentKeyWaypointIndex());

            // 调整角色和摄像机的朝向到当前WP的方向
            AIWaypoint aiWp = this.waypointParent.allWpGoList[serializeRaceInfo.GetCurrentWaypointIndex()];
            // The player faces one unit along the current waypoint's forward direction, with the
            // target height flattened so it does not tilt.
            Vector3 lookPos = aiWp.transform.position;
            Transform wpTrans = aiWp.transform;
            lookPos = lookPos + wpTrans.forward;
            playerGo.transform.position = racePlayerInfo.initPos;
            playerGo.transform.LookAt(new Vector3(lookPos.x, playerGo.transform.position.y, lookPos.z));

            // 展示当前的keywaypoints
            SingletonBase<ObstacleManager>.getInstance().ShowObsWithKeyWpRange(serializeRaceInfo.GetCurrentKeyWaypointIndex(), 3);
        }else{

            // 初始化时，指定第一个key wp
            splineInput.SetWaypointsName(waypointParent, 0, 0);
        }

        // Position is set again for both paths before Init, because the fresh path never placed
        // the object.
        playerGo.transform.position = racePlayerInfo.initPos;

        // 初始化runner
        playerController.Init(racePlayerInfo);
        // The scene's minimum height is handed to every racer.
        playerController.sceneMinY = sceneResData.minY;

        var playerAI = playerGo.GetComponent<PlayerAI>();
        var playerAINetwork = playerGo.GetComponent<PlayerAINetwork>();
        var playerBuffController = playerGo.GetComponent<PlayerBuffController>();
        var playerSkillController = playerGo.GetComponent<PlayerSkillController>();

        _playerControllerDict.Add(racePlayerInfo.trackId, playerController);
        _playerBuffControllerDict.Add(racePlayerInfo.playerId, playerBuffController);
        _playerSkillControllerDict.Add(racePlayerInfo.trackId, playerSkillController);
        playerAIDict.Add(racePlayerInfo.playerId, playerAI);
        playerAINetworkDict.Add(racePlayerInfo.playerId, playerAINetwork);

        // Only the local player is followed by the camera. The camera rig is found by the name
        // "CameraLeader" and must exist in the scene, and it starts at the resumed waypoint index
        // or at 0.
        if(racePlayerInfo.isPlayer){

            // 摄像机跟随
            var camLeader = GameObject.Find("CameraLeader");
            cameraController.SetTarget(camLeader.transform, playerGo.transform, Vector3.zero);

            _playerController = playerController;
            _playerBuffController = playerBuffController;
            _playerSkillController = playerSkillController;
            cameraLeaderController = camLeader.GetComponent<CameraLeaderController>();

            // 跳转到相应WP点
            if(raceInfo.isResume)
            {
                int wpIndex = SingletonBase<RaceManager>.getInstance().serializeRaceInfo.GetCurrentWaypointIndex();
                this.cameraLeaderController.InitPos(playerGo, waypointParent, wpIndex);
            }
            else
            {
                this.cameraLeaderController.InitPos(playerGo, waypointParent, 0);
            }
        }
	}

	/// <summary>
	/// Loads the boss prefab, scales it 1.5 times, places it 3 units ahead of the first waypoint
	/// and turns it to face a point 10 units to that waypoint's right at its own height. It is not
	/// added to the player tables.
	/// </summary>
	void InitDevil(Transform firstWpTran){
        UnityEngine.Object bossPrefab = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("Players/1502", true);
        var bossGo = Instantiate(bossPrefab) as GameObject;
		_bossController = bossGo.GetComponent<PlayerControllerSimple>();
		_bossController.Init(1502);
        _bossController.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        _bossController.transform.position = firstWpTran.position + firstWpTran.forward * 3;
        Vector3 pos = firstWpTran.position + firstWpTran.right * 10;
        pos.y = _bossController.transform.position.y;
        _bossController.transform.LookAt(pos);
	}

    #endregion
	/// <summary>
	/// Counts the Endless clock down by deltaTime and clamps it at 0. On even frames where the
	/// value changed, it redraws the time. At exactly 0 the race ends with LoseType.RemainTime;
	/// between 0 and 10 seconds the low-time effect plays. Once the clock sits at 0, lastRemainTime
	/// equals it, so the end call runs only once.
	/// </summary>
	void UpdateEndlessTime(){

        raceInfo.endlessTime -= Time.deltaTime;
        if(raceInfo.endlessTime < 0){
            raceInfo.endlessTime = 0;
        }

        if(Time.frameCount % 2 == 0 &&
           lastRemainTime != raceInfo.endlessTime){
            UIRacePlayerController.Instance.UpdateRunTime(raceInfo.endlessTime);

            lastRemainTime = raceInfo.endlessTime;

            if(raceInfo.endlessTime == 0){
                // 结束比赛
				FinishRacingWithResult(false, _playerController, false, LoseType.RemainTime);
                UIRacePlayerController.Instance.StopLessTimeEffect();
            }else if(0 < raceInfo.endlessTime && raceInfo.endlessTime < 10){
                UIRacePlayerController.Instance.PlayLessTimeEffect();
            }
            else{
                UIRacePlayerController.Instance.StopLessTimeEffect();
            }
        }
	}

    /// <summary>
    /// The same countdown logic for raceInfo.remainTime. It returns true only on frames where the
    /// time was redrawn, which Update uses to decide whether to post the mode-2 target
    /// notification.
    /// </summary>
    bool UpdateRemainTime(){

        raceInfo.remainTime -= Time.deltaTime;
        if(raceInfo.remainTime < 0){
            raceInfo.remainTime = 0;
        }

        if(Time.frameCount % 2 == 0 &&
           lastRemainTime != raceInfo.remainTime){

            UIRacePlayerController.Instance.UpdateRunTime(raceInfo.remainTime);

            lastRemainTime = raceInfo.remainTime;

            if(raceInfo.remainTime == 0){
                // 结束比赛
                FinishRacingWithResult(false, _playerController, false, LoseType.RemainTime);
                UIRacePlayerController.Instance.StopLessTimeEffect();
            }else if(0 < raceInfo.remainTime && raceInfo.remainTime < 10){
                UIRacePlayerController.Instance.PlayLessTimeEffect();
            }
            else{
                UIRacePlayerController.Instance.StopLessTimeEffect();
            }

            return true;
        }

        return false;

    }

	/// <summary>
	/// The delay lets the rest of InitScene run before the FSM starts, in line with the 0.1 s wait
	/// at its start.
	/// </summary>
	IEnumerator DoStartFSM(){
		yield return new WaitForSeconds(0.1f);
        raceFSM.SendEvent("FinishInit");
	}

    #region 动画处理
	/// <summary>
	/// Called by the FSM. It does nothing while the state is still None. ShowLevel skips the camera
	/// shot and goes straight to FinishSceneShow. Otherwise the camera is aimed at the player with
	/// an upward offset, and FinishSceneShow follows 0.5 s later through MarkSceneIsDone.
	/// </summary>
	public void DoSceneShow(){
        if (this.raceInfo.raceState == RaceState.None)
        { return; }

        // 是直接到位置，还是fsm控制
        if(raceInfo.raceType == RaceType.ShowLevel){
            FinishSceneShow();
            return;
        }

		SetRaceState(RaceState.SceneShow);
        
        _playerController.DoSceneShow();

		cameraController.SetTarget(this._playerController.transform, this._playerController.transform, Vector3.up);
        var cameraInfo = new CameraInfo();
        cameraInfo.DefaultSceneShow();
        cameraController.AdjustCameraImmediate(cameraInfo);
		cameraController.StartFollow();

        StartCoroutine(MarkSceneIsDone());
	}

    IEnumerator MarkSceneIsDone()
    {

        yield return new WaitForSeconds(0.5f);

        this.isSceneDone = true;

        this.FinishSceneShow();
    }

	/// <summary>
	/// Closes the scene-show phase. It signals the FSM, points the camera back through the camera
	/// leader and starts the player's ready show. A single racer gets the fall camera, reset over 1
	/// second; multiplayer gets the face-position shot at the avatar's readySpeed. Obstacles become
	/// active here, and every type except ShowLevel fades in.
	/// </summary>
	public void FinishSceneShow(){
        
		raceFSM.SendEvent("FinishSceneShow");
		cameraController.SetTarget(cameraLeaderController.transform, this._playerController.transform, Vector3.zero);
        _playerController.DoReadyShow();
        cameraController.ResetCameraImmediate();
        cameraController.EndFollow();


        UIRacePlayerController.Instance.HideBtnScreen();

        UIRacePlayerController.Instance.Show4FinishSceneShow();
        if(raceInfo.raceType == RaceType.ShowLevel){
            
        }else if(raceInfo.totalPlayerCount == 1){
            cameraController.StartFollow();
            var cameraInfo = new CameraInfo();
            cameraInfo.DefaultSceneFall();
            cameraController.AdjustCameraImmediate(cameraInfo);
            cameraController.ResetCamera(1f);
        }
        else{
            cameraController.AdjustFacePos(true, SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.rabbitBase.readySpeed);
        }

        SingletonBase<ObstacleManager>.getInstance().ActiveObs();

        if(raceInfo.raceType != RaceType.ShowLevel){

            fadeInOut.BlackScene(false);
            fadeInOut.ClearScene(0.5f, 1.0f);

        }

        SingletonBase<AudioManager>.GetInstance().TurnDownBgm(0.05f);
	}

	/// <summary>
	/// Only multiplayer races play a walk to the start line; a single racer skips to landing. Level
	/// races with a special scene object also get its scene sound.
	/// </summary>
	public void DoRaceReadyMove(){
		SetRaceState(RaceState.ReadyMove);
        // 多人：走到起跑线（单人是落地）
        if(raceInfo.totalPlayerCount > 1){
            foreach(var playerController in _playerControllerDict.Values){
                playerController.PlayReadyMove();
            }
        }

        if(raceInfo.raceType == RaceType.Level &&
            this.sceneSpecialGo != null)
        {
            this.sceneSpecialGo.SendMessage("PlaySceneSound", SendMessageOptions.DontRequireReceiver);
        }
	}

    /// <summary>
    /// Each racer reports once. When the count reaches totalPlayerCount the FSM gets
    /// "FinishReadyMove" and the count resets; with 4 racers, the fourth call fires it. The
    /// camera's face and ShowLevel start animations stop on every report.
    /// </summary>
    public void FinishRaceReadyMove(RacePlayerInfo racePlayerInfo){
        curReadyCount++;
        if(curReadyCount >= raceInfo.totalPlayerCount){
            raceFSM.SendEvent("FinishReadyMove");
            curReadyCount = 0;
        }

        // 取消摄像机face运动
        cameraController.StopFacePos();
        cameraController.StopShowLevelStartPos();
    }

	public void DoRaceReadyShow(){
		SetRaceState(RaceState.ReadyShow);
	}

    /// <summary>
    /// In ShowLevel the count jumps straight to totalPlayerCount, so the first report completes the
    /// phase.
    /// </summary>
    public void FinishRaceReadyShow(RacePlayerInfo racePlayerInfo){
        curReadyCount++;
        if(raceInfo.raceType == RaceType.ShowLevel){
            curReadyCount = raceInfo.totalPlayerCount;
        }
        if(curReadyCount >= raceInfo.totalPlayerCount){
            ProcessFinishRaceReadyShow();
        }
    }

    /// <summary>
    /// A solo race or ShowLevel has no countdown: the FSM gets "FinishLanding", racing starts right
    /// away and the player begins running. Multiplayer sends "FinishReadyShow" so the FSM moves on
    /// to the pose and countdown. Every scene except ids 140 and 141 is then told to ShowUpper.
    /// </summary>
    void ProcessFinishRaceReadyShow(){
        if(raceInfo.totalPlayerCount == 1 || raceInfo.raceType == RaceType.ShowLevel){
            raceFSM.SendEvent("FinishLanding");

            FinishRaceReadyCountDown();
            _playerController.StartRun(true);
        }else{
            raceFSM.SendEvent("FinishReadyShow");
        }

        if(sceneResId != 140 && sceneResId != 141){
            sceneGo.SendMessage("ShowUpper", SendMessageOptions.DontRequireReceiver);

        }

        curReadyCount = 0;
    }

	public void DoRaceReadyPose(){
		SetRaceState(RaceState.ReadyPose);
	}

	#region 倒数处理

	/// <summary>
	/// PVP reports that this side has loaded and shows a waiting hint instead of counting down;
	/// every other type starts the countdown here.
	/// </summary>
	public void DoRaceReadyCountDown(){
        if (raceInfo.raceType == RaceType.PVP)
        {
            // pvp一方先载入好之后，发送加载完成的信息
            SingletonBase<RaceManager>.getInstance().RaceSceneLoaded();
            StartCoroutine(ShowWaitInfo());
        }
        else
        {
            this.StartCountDown();
        }
	}

	/// <summary>
	/// Puts the race into Racing and, outside debug, tells the server the race started. The pause
	/// button is offered except in PVP, Ladder and GVG. PVP prepares every racer and starts network
	/// sync, and GVG starts its own sync. The respawn branch below takes priority over the normal
	/// start.
	/// </summary>
	public void FinishRaceReadyCountDown(){
		SetRaceState(RaceState.Racing);
        if(!isDebug){
            Message_Level.SendRaceStart(this.raceInfo);
        }
        if (raceInfo.raceType != RaceType.PVP && raceInfo.raceType != RaceType.Ladder && raceInfo.raceType != RaceType.GVG)
        {
            UIRacePlayerController.Instance.ShowPauseBtn();
        }

        if (raceInfo.raceType == RaceType.PVP)
        {
            List<RacePlayerInfo> racePlayerInfos = SingletonBase<RaceManager>.getInstance().racePlayerList;
            for (int i = 0; i < racePlayerInfos.Count; i++)
            {
                RacePlayerInfo racePlayerInfo = racePlayerInfos[i];
                PlayerController playerController = _playerControllerDict[racePlayerInfo.trackId];
                playerController.Init4PVP();

            }
            PVPNetwork.getInstance().StartSyncUpdate();
        }
        else if(raceInfo.raceType == RaceType.GVG)
        {
            // 载入完成，发送自己的状态消息
            GVGNetwork.getInstance().StartSyncUpdate();
        }

        // After a respawn countdown the local player respawns and the flag clears. Opponents
        // stopped by ShowPVERaise are restarted, and the music is turned down.
        if (SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.haveRespawn)
        {
            this._playerController.PlayerRespawn();
            SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.haveRespawn = false;

            SingletonBase<AudioManager>.GetInstance().TurnDownBgm(0.5f);
            // 取消暂停
            List<RacePlayerInfo> racePlayerInfos = SingletonBase<RaceManager>.getInstance().racePlayerOppList;
            for (int i = 0; i < racePlayerInfos.Count; i++)
            {
                RacePlayerInfo racePlayerInfo = racePlayerInfos[i];
                PlayerController playerController = GetPlayerControllerByTrackId(racePlayerInfo.trackId);
                playerController.BossResumeRun();
            }

        }else if(raceInfo.totalPlayerCount > 1){

            // 开启转向
            UIRacePlayerController.Instance.EnableStartRun();
            
            // Level races with a guide id on the first waypoint show that guide at the start;
            // multiplayer also re-enables turning before this.
            AIWaypoint startWp = this._playerController.GetWaypoint(0);

            if(raceInfo.raceType == RaceType.Level && startWp.guideId != 0)
            {
                GuideManager.getInstance().ShowGuide(startWp.guideId, false, false);                
            } 
        }
        else
        {                     
            AIWaypoint startWp = this._playerController.GetWaypoint(0);

            if(raceInfo.raceType == RaceType.Level && startWp.guideId != 0)
            {
                GuideManager.getInstance().ShowGuide(startWp.guideId, false, false);                
            }
        }
    }

    /// <summary>
    /// Waits two end-of-frame steps. If the countdown still has not begun, it shows the waiting
    /// effect at each opponent's position. With only one racer nothing is shown.
    /// </summary>
    IEnumerator ShowWaitInfo()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (raceInfo.raceState != RaceState.ReadyCountDown)
        {
            List<RacePlayerInfo> racePlayerInfos = SingletonBase<RaceManager>.getInstance().racePlayerList;
            if (racePlayerInfos.Count > 1)
            {
                for (int i = 0; i < racePlayerInfos.Count; i++)
                {
                    RacePlayerInfo racePlayerInfo = racePlayerInfos[i];
                    if (racePlayerInfo.isPlayer)
                    {
                        continue;
                    }
                    PlayerController playerController = _playerControllerDict[racePlayerInfo.trackId];
                    UIRacePlayerController.Instance.ShowEffectWait(playerController.transform.position);
                }
            }
        }
    }

	/// <summary>
	/// CountDown runs every second starting 1 second from now and keeps repeating until it cancels
	/// itself.
	/// </summary>
	public void StartCountDown(){
		SetRaceState(RaceState.ReadyCountDown);
		InvokeRepeating("CountDown", 1.0f, 1.0f);

        if (raceInfo.raceType == RaceType.PVP)
        {
            UIRacePlayerController.Instance.HideEffectWait();
        }


        SingletonBase<AudioManager>.GetInstance().TurnDownBgm(0);
	}

	/// <summary>
	/// Each tick shows the current value, then decrements it. Starting at 3, ticks show 3, 2, 1, 0
	/// and -1. The 0 tick starts racing and records startTime, and the -1 tick cancels the repeat.
	/// The camera start shot is adjusted only before the first respawn, so respawn countdowns skip
	/// it.
	/// </summary>
	public void CountDown(){
		
        if (SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.respawnCount == 0)
        {
            this.cameraController.AdjustStartPos(this.raceInfo.countDown);    
        }
        
		if(raceInfo.countDown == -1){
			
			CancelInvoke("CountDown");
		}
		else if(raceInfo.countDown == 0){
            raceFSM.SendEvent("FinishRaceReadyCountDown");
			this.FinishRaceReadyCountDown();

			this.raceInfo.startTime = Time.time;
		}

		countDown.UpdateCountDown(raceInfo.countDown);
		raceInfo.countDown --;
	}
	#endregion

	#region 结果处理

	/// <summary>
	/// Marks the race ended and signals the FSM. Only in debug with level mode 1 does it add the
	/// time bonus to the score itself and call ShowResult a second later.
	/// </summary>
	public void DoShowRaceResult(){

        SetRaceState(RaceState.RaceEnd);

        if(this.isDebug && this.raceInfo.dataLevel.levelMode == 1)
        {
            RacePlayerInfo yourRacePlayer = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
            int extraScore = yourRacePlayer.GetTimeExtraScore(this.raceInfo.remainTime);
            yourRacePlayer.curScore.AddValue(extraScore);
            this.Invoke("ShowResult", 1.0f);
        }

		raceFSM.SendEvent("FinishShowRaceResult");
    }
    #endregion
    #endregion

    /// <summary>
    /// Activates the finish line on the gate in finishGoScript. Endless and ShowLevel skip this;
    /// they either have no gate or only a ship.
    /// </summary>
    public void LastLoop()
    {
        if(raceInfo.raceType != RaceType.Endless && raceInfo.raceType !=   RaceType.ShowLevel){
            finishGoScript.ActiveFinishLine();    
        }
    }

    /// <summary>
    /// Ranks all racers each frame while racing. The order is laps descending, then current
    /// waypoint index descending, then distance past the previous waypoint descending. Example: two
    /// racers on lap 2 at waypoints 3 and 5 rank the one at 5 first. Ranks are 1-based, and
    /// PlayerExceed fires when a racer's rank number drops. A solo race returns at once.
    /// </summary>
    void RefreshRank(){
        List<RacePlayerInfo> racePlayerInfos = SingletonBase<RaceManager>.getInstance().racePlayerList;
        if(racePlayerInfos.Count <= 1){
            return;
        }
        _tempRankList.Clear();
        for (int i = 0; i < racePlayerInfos.Count; i++)
        {
            RacePlayerInfo racePlayerInfo = racePlayerInfos[i];
            PlayerController playerController = _playerControllerDict[racePlayerInfo.trackId];
            RaceRankInfo rankInfo = playerController.racePlayerInfo.raceRankInfo;
            rankInfo.wpLoop = playerController.GetWpLoopCount();
            rankInfo.currentWpIndex = playerController.GetCurrentWaypointIndex();
            rankInfo.distanceToPrevWp = playerController.GetDistanceToPrevWp();

            _tempRankList.Add(playerController);
        }

        // 从高到低排序
		_tempRankList.Sort( delegate(PlayerController p1, PlayerController p2) {
            RacePlayerInfo p1Info = p1.racePlayerInfo;
            RacePlayerInfo p2Info = p2.racePlayerInfo;

            if(p1Info.raceRankInfo.wpLoop > p2Info.raceRankInfo.wpLoop){
                return -1;
            }else if(p1Info.raceRankInfo.wpLoop == p2Info.raceRankInfo.wpLoop){
                if(p1Info.raceRankInfo.currentWpIndex > p2Info.raceRankInfo.currentWpIndex){
                    return -1;
                }else if(p1Info.raceRankInfo.currentWpIndex == p2Info.raceRankInfo.currentWpIndex){
                    if(p1Info.raceRankInfo.distanceToPrevWp > p2Info.raceRankInfo.distanceToPrevWp){
                        return -1;
                    }else{
                        return 1;
                    }
                }else{
                    return 1;
                }
            }else{
                return 1;
            }
        });

        for (int i = 0; i < _tempRankList.Count; i++)
        {
            PlayerController playerController = _tempRankList[i];
            int oldRank = playerController.racePlayerInfo.raceRank.GetValue();
            if(oldRank > i + 1){
                playerController.PlayerExceed();
            }
            playerController.racePlayerInfo.raceRank.SetValue(i + 1);

            // 每次刷新UI告诉一下名次
            UIRacePlayerController.Instance.UpdateRankName(i, playerController.racePlayerInfo.playerName);

            // Any opponent closer than 0.4 units to the local player puts both into the too-close
            // state; otherwise both are reset. The local player is reset or flagged once per
            // opponent, so the last opponent checked decides.
            if(!playerController.isPlayer){
                float dist = Vector3.Distance(this._playerController.transform.position, playerController.transform.position);
                if(dist < 0.4f){
                    playerController.PlayerDistTooClose();
                    this._playerController.PlayerDistTooClose();
                }else{
                    playerController.PlayerDistReset();
                    this._playerController.PlayerDistReset();
                }
            }else{
                playerController.racePlayerInfo.progressMark.UpdateRank(i+1);
            }
        }
        
	}

	#region 检查点
	/// <summary>
	/// Places the next checkpoint curTargetDist along the track, starting from waypoint startIndex.
	/// A null set means the current one, and in Box mode only one checkpoint may exist at a time.
	/// If the lookup finds no waypoint at that distance, curTargetDist is reduced by the leftover
	/// it reports and no checkpoint is placed.
	/// </summary>
	public void GenCheckPoint(SplinePathWaypoints wpParent, int startIndex){

        // 最多一个检测点
        if(raceInfo.treasureType == TreasureSpaceType.Box && curCheckpoint != null){
            return;
        }

        if(wpParent == null){
            wpParent = waypointParent;
        }

		var dist = raceInfo.curTargetDist;
        float outLeftDist;
        Transform checkPointRandomWp = wpParent.GetWpWithDistStartIndex(startIndex, dist, out outLeftDist);
        if(checkPointRandomWp != null){
            curCheckpoint = PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Spawn(DalsarexConstant.PREFAB_CHECK_POINT_NAME, 
                                                                              transform.position, 
                                                                              Quaternion.identity);
    		curCheckpoint.position = checkPointRandomWp.position;	
        }else{
            raceInfo.curTargetDist -= outLeftDist;
        }
	}

	/// <summary>
	/// 触发检查点
	/// </summary>
    public void TriggerCheckpoint(PlayerController playerController){
        if(playerController == null){
            playerController = this._playerController;
        }

		if(raceInfo.raceType == RaceType.Endless)
        {
            float newDist = raceInfo.RefreshCheckPoint(true);
            UIRacePlayerController.Instance.UpdateEndlessDist(raceInfo.nextCheckPointDist);

            int nextHitCount = playerController.racePlayerInfo.AddEatCheckPoint(true);

            // 加速一下
			var maxSpeed = playerController.racePlayerInfo.maxSpeedPerSec;
			maxSpeed += raceInfo.speedAddBase + raceInfo.speedAdd * (nextHitCount - 1);
			maxSpeed = Mathf.Min(maxSpeed, playerController.racePlayerInfo.maxLimitSpeed);
			
			// The speed-up effect plays only when the cap left room for an increase.
			if (maxSpeed > playerController.racePlayerInfo.maxSpeedPerSec) {
				UIRacePlayerController.Instance.PlaySpeedUpEffect();
			}
			
			playerController.racePlayerInfo.maxSpeedPerSec = maxSpeed;

            // 改变空涵数量
            UIRacePlayerController.Instance.UpdateEndlessBox(nextHitCount);
        }else if(raceInfo.treasureType == TreasureSpaceType.Box)
        {
            raceInfo.RefreshCheckPoint(false);

            int nextHitCount = playerController.racePlayerInfo.AddEatCheckPoint(false);

            UIRacePlayerController.Instance.UpdateTreasureSpaceValue(nextHitCount);
        }
        
        // 生成下一个检查点
        var tempObj = curCheckpoint;
        curCheckpoint = null;
        GenCheckPoint(null, playerController.GetCurrentWaypointIndex());
        if(tempObj != null)
        {
            // 特效
            Transform effectTrans = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn(
                DalsarexConstant.PREFAB_EFFECT_CHECK_POINT_HIT_NAME,
                tempObj.position,
                Quaternion.identity);
            effectTrans.position = tempObj.position;

            effectTrans.gameObject.SendMessage("PlayEffect");

            PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Despawn(tempObj);
        }

    }
	
	#region 子弹时间
	/// <summary>
	/// Only records when bullet time should end; Update ends it. A second call moves the end time
	/// rather than adding to it.
	/// </summary>
	public void StartBulletTime(float duration)
    {

        _bulletEndTime = Time.time + duration;
    }

	public void EndBulletTime(){
		
		this._bulletEndTime = 0;

	}

	#endregion

	#endregion

	#region 发送消息到场景
	/// <summary>
	/// Forwards a message to the scene's special object when the scene has one; nothing happens
	/// otherwise.
	/// </summary>
	public void SendMessageToScene(string message){
        if (sceneSpecialGo != null)
        {
            sceneSpecialGo.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
	}

	#endregion

	#region 计算到玩家最小距离

	/// <summary>
	/// Convenience overload that drops the flag telling whether the nearest racer is the local
	/// player.
	/// </summary>
	public float DistMinToPlayer(Vector3 pos){

		bool isPlayer;
		return DistMinToPlayer(pos, out isPlayer);
	}

    /// <summary>
    /// 计算和自己最近的玩家的距离
    /// </summary>
    /// <returns>最小距离</returns>
    public float DistMinToPlayer(Vector3 pos, out bool isPlayer){
        isPlayer = false;
		float minDist = float.MaxValue;
		for(int i = 0; i < raceInfo.totalPlayerCount; i++){
            var racePlayerInfo = SingletonBase<RaceManager>.getInstance().racePlayerList[i];
			var playerController = _playerControllerDict[racePlayerInfo.trackId];
			var dist = Vector3.Distance(playerController.transform.position, pos);
			if(dist < minDist){
				minDist = dist;
				isPlayer = racePlayerInfo.isPlayer;
			}
		}

		return minDist;
	}

	#endregion

	#region 玩家冲过终点线

	/// <summary>
	/// Called when a racer crosses the finish. A racer already finished just gets the current rank
	/// number back. Otherwise the next finishing place is assigned in crossing order, max combo is
	/// updated, and success is decided by race type before FinishRacingWithResult runs with
	/// isFinishLoop true.
	/// </summary>
	public int FinishRacing(PlayerController playerController){
		var playerInfo = playerController.racePlayerInfo;
		if(playerInfo.isFinish){
			return this.curFinishRank;
		}
		// 记录名次
		this.curFinishRank++;
		playerInfo.raceRank.SetValue(this.curFinishRank);

		if(playerInfo.curCombo.GetValue() > playerInfo.maxCombo.GetValue()){
			playerInfo.maxCombo.SetValue(playerInfo.curCombo.GetValue());
		}

        // 判断是胜利还是失败
        bool isSuccess = false;
		if(raceInfo.raceType == RaceType.Level){
			if(raceInfo.dataLevel != null){
				// Level mode 3 wins on a place at or better than the target. Mode 1 wins when
				// score plus time bonus reaches the target: 800 points plus a 300 bonus against a
				// target of 1000 succeeds. Mode 2 wins when run time is at or under the target. A
				// missing dataLevel counts as a loss.
				if(raceInfo.dataLevel.levelMode == 3){
					if(playerInfo.raceRank.GetValue() <= this.raceInfo.levelTargetValue1st){
						isSuccess = true;
						playerInfo.isWin = true;
					}else{
						isSuccess = false;
						playerInfo.isWin = false;
					}
				}else if(raceInfo.dataLevel.levelMode == 1){
                    int timeScore = playerInfo.GetTimeExtraScore(raceInfo.remainTime);
					int realScore = timeScore + playerInfo.curScore.GetValue();
					if(realScore >= this.raceInfo.levelTargetValue1st){
						isSuccess = true;
						playerInfo.isWin = true;
					}else{
						isSuccess = false;
						playerInfo.isWin = false;
					}
				}else if(raceInfo.dataLevel.levelMode == 2){
                    if(playerInfo.runTime.GetValue() <= this.raceInfo.levelTargetValue1st){
                        isSuccess = true;
                        playerInfo.isWin = true;
                    }else{
                        isSuccess = false;
                        playerInfo.isWin = false;
                    }
				}

                // Only the local player's finish re-checks race targets 10, 6 and 1.
                if(playerInfo.isPlayer){
                    // 随时更新目标是否达成
                    SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 10, NotificationPool.GetInstance().GetNote(10));
                    SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 6, NotificationPool.GetInstance().GetNote(6));
                    SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 1, NotificationPool.GetInstance().GetNote(1));
                }
				
			}else{
                isSuccess = false;
                playerInfo.isWin = false;
			}
        }
        else if(raceInfo.raceType == RaceType.Ladder)
        {
            // Ladder counts only first place as a win.
            if(playerInfo.raceRank.GetValue() <= 1)
            {
                isSuccess = true;
                playerInfo.isWin = true;
            }
            else
            {
                isSuccess = false;
                playerInfo.isWin = false;
            }
        }else if(raceInfo.raceType ==  RaceType.GVG)
        {
            // GVG结算后就不关注排名了，
            playerInfo.isWin = true;
        }
        FinishRacingWithResult(isSuccess, playerController, true, LoseType.None);	
        // When a Ladder opponent finishes first, the pause button appears after a second, but only
        // if the local player is still racing.
        if(raceInfo.raceType == RaceType.Ladder && !playerInfo.isPlayer)
        {
            this.ShowPause4PVPLadder();
        }

        // Cancels that pending pause button once the local player finishes.
        if (playerInfo.isPlayer && this._coroutinePauseBtn != null)
        {
            this.StopCoroutine(_coroutinePauseBtn);
            this._coroutinePauseBtn = null;
        }

        // 发送竞技场结果
        if(SingletonBase<RaceManager>.getInstance().raceInfo.raceType == RaceType.PVP)
        {
            if(playerInfo.isPlayer)
                PVPNetwork.getInstance().DoSyncAction(PlayerActType.PVPFinish);
        }
		return this.curFinishRank;
	}

	/// <summary>
	/// Closes out one racer exactly once; a repeat call returns at the isFinish check. For the
	/// local player it ends the race state, signals the FSM, plays finish camera work, saves
	/// replays, and, outside debug, chooses between a respawn offer and sending the result.
	/// Opponents only trigger the result-time update after the race has ended, and not in PVP.
	/// </summary>
	public void FinishRacingWithResult(bool isSuccess, PlayerController playerController, bool isFinishLoop, LoseType loseType, bool isPlatform = false){
		var playerInfo = playerController.racePlayerInfo;
		if(playerInfo.isFinish){
			return;
		}
		playerInfo.isFinish = true;

		if(playerInfo.curCombo.GetValue() > playerInfo.maxCombo.GetValue()){
			playerInfo.maxCombo.SetValue(playerInfo.curCombo.GetValue());
		}
		playerController.PlayerStopRun(isFinishLoop);
		if(playerInfo.isPlayer){
			UIRacePlayerController.Instance.HidePauseBtn();

			// 记录下这把是不是胜利
			this.raceInfo.isWin = isSuccess;

			// RaceEnd here stops the Racing branch of Update, so ranks and timers stop for
			// everyone.
			this.SetRaceState(RaceState.RaceEnd);
            this.raceFSM.SendEvent("FinishRacing");

            if(isSuccess){
                this.cameraController.ShowFinishCamEffect();

                if(this.finishGoScript != null){
                    this.finishGoScript.FinishEffect();
                }

            }

			// 保存回放
            if(raceSceneDebug != null && raceSceneDebug.isRecord){
				playerController.SaveReplay();
            }

			// 镜头最后一段跟随
			this.cameraLeaderController.StopCamLeaderRun(isFinishLoop);

			if(raceInfo.raceType == RaceType.Level){

                UIRacePlayerController.Instance.HideDefault();

            }else{

				UIRacePlayerController.Instance.HideDefault();

			}

            if (this.raceInfo.raceType != RaceType.ShowLevel)
            {
    			// 镜头切出去
                var camInfo = new CameraInfo();
                // Endless and Treasure use the back-facing finish camera, and other types the
                // finish-line camera; isPlatform is passed to both. ShowLevel keeps its camera.
                if(raceInfo.raceType == RaceType.Endless || raceInfo.raceType == RaceType.Treasure){
                    camInfo.DefaultBackFinishLine(isPlatform);
                }else{
                    camInfo.DefaultFinishLine(isPlatform);   
                }
        		cameraController.AdjustCamera(camInfo);
            }

			// 关闭子弹时间
			this.EndBulletTime();

			if (!isDebug) {

				// 保存结果并且结算
				playerController.SaveReplayToString();

				// Endless offers a respawn after 2 seconds when respawnDiamond is not -1; with -1
				// it shows the Endless panel and sends the result at once.
				if (raceInfo.raceType == RaceType.Endless) {
                    if (this.raceInfo.respawnDiamond != -1)
                    {
                        this.StartCoroutine(this.ShowEndlessRespawnCoroutine());
                    }
                    else
                    {
                        // Endless提示
                        this.resultEndless.gameObject.SetActive(true);
                        this.resultEndless.HideAll();

                        // Endless不希望此界面可以关闭，所以跳过此界面
                        Message_Level.SendLevelResultMessage(this.raceInfo, SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo);
                    }

                }
                else if (raceInfo.raceType == RaceType.Level || raceInfo.raceType == RaceType.Treasure)
                {
                    // Level and Treasure send the result when the finish line was crossed or when
                    // pveRespawnDiamond2 is -1. Otherwise the respawn offer appears, and a
                    // LoseType of None shows nothing.
                    if (isFinishLoop)
                    {
                        Message_Level.SendLevelResultMessage(this.raceInfo, SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo);                        
                    }
                    else if(this.raceInfo.pveRespawnDiamond2 == -1)
                    {
                        Message_Level.SendLevelResultMessage(this.raceInfo, SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo);
                    }
                    else
                    {
                        this.ShowPVERaise(loseType);
                    }
                    
                }
                else if(raceInfo.raceType == RaceType.GVG)
                {
                    // GVG ends the game over the network when no respawn price is set, and
                    // otherwise offers an HP respawn.
                    if(this.raceInfo.pveRespawnDiamond2 == -1){
                        Message_Multiplayer.SendFinishGame(SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo);
                    }else{
                        ShowPVERaise(LoseType.Hp);
                    }
                }
                else
                {
                    Message_Level.SendLevelResultMessage(this.raceInfo, SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo);
                }
			}

            // 竞技场断线当输了
            if(raceInfo.raceType == RaceType.PVP)
            {
                PVPNetwork.getInstance().StopSyncUpdate();
                if(!isFinishLoop)
                    PVPNetwork.getInstance().DoSyncAction(PlayerActType.PVPDead);
            }
            
		}else{

            if(raceInfo.raceState == RaceState.RaceEnd && raceInfo.raceType != RaceType.PVP)
            {
                this.UpdateOppRuntimeInResult(playerInfo);
            }

        }
    }

    public void UpdateOppRuntimeInResult(RacePlayerInfo opp)
    {

    }

    /// <summary>
    /// Applies the blur behind the result. In Endless, whether the player earned gold or not, the
    /// box-opening detail appears when box3ItemList has entries, and otherwise the plain result UI
    /// appears. Other types go straight to the result UI.
    /// </summary>
    public void ShowResult(){
        
		this.cameraController.ActiveGaussBlur();

        if(raceInfo.raceType == RaceType.Endless){

            // 奖励箱子判断
            RacePlayerInfo yourRacePlayer = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
            if (yourRacePlayer.curGold.GetValue() + yourRacePlayer.extraGold > 0)
            {
                // 开始金币奖励动画
                if(yourRacePlayer.box3ItemList.Count > 0)
                {
                    this.ShowResult3Endless();
                }
                else
                {
                    this.ShowResultUI();
                }
			}else{
                // 没有金币，直接开箱子
                if(yourRacePlayer.box3ItemList.Count > 0)
                {
                    this.ShowResult3Endless();
                }
                else
                {
                    this.ShowResultUI();
                }
			}

        }else{
            this.ShowResultUI();
		}

    }

    /// <summary>
    /// Endless hides its panel and race UI and shows the result canvas at once. Other types go
    /// through the coroutine, which waits for the ending talk. The canvas is reloaded if it is
    /// null.
    /// </summary>
    public void ShowResultUI()
    {

        if(raceInfo.raceType == RaceType.Endless){
            this.resultEndless.HideAll();
            UIRacePlayerController.Instance.HideAllRaceUI();
            if(raceResultExtract == null){
                raceResultExtract = LuaCavManager.LoadUIPrefab(UIRootType.RaceResult, false);
            }
            raceResultExtract.ToggleCanvas(true);

            return;
        }

        this.StartCoroutine(this.ShowResultUICoroutine());

    }

    /// <summary>
    /// A won Level race starts the ending talk. Then, if the talk is unfinished, the coroutine
    /// checks every 0.5 s until isTalkDone and waits 0.5 s more before showing results.
    /// </summary>
    IEnumerator ShowResultUICoroutine()
    {
        if (raceInfo.raceType == RaceType.Level && raceInfo.isWin)
        {
            UIRacePlayerController.Instance.ShowRaceTalk(TalkType.End);
        }

        if(!raceInfo.isTalkDone)
        {
            while (!raceInfo.isTalkDone)
            {
                yield return new WaitForSeconds(0.5f);
            }

            yield return new WaitForSeconds(0.5f);
        }

        UIRacePlayerController.Instance.HideAllRaceUI();
        if(raceResultExtract == null){
            raceResultExtract = LuaCavManager.LoadUIPrefab(UIRootType.RaceResult, false);
        }
        raceResultExtract.ToggleCanvas(true);
        yield break;
    }

    public void ShowResult3Endless()
    {
        this.resultEndless.ShowDetail3();
    }

    public void ShowResult5Endless()
    {
        this.resultEndless.ShowDetail5();
    }

	#endregion

	#region 复活

    /// <summary>
    /// 断网续玩倒计时
    /// </summary>
	public void CountDown4Resume(){
        this.countDown.ResetCountDown();
        this.raceInfo.countDown = DalsarexConstant.RACE_COUNT_DOWN;
        UIRacePlayerController.Instance.HidePauseBtn();
        
        _coroutineResume = StartCoroutine(DoCountDown4Resume());
	}

    public void StopCountDown4Resume()
    {
        if(_coroutineResume != null){
            StopCoroutine(_coroutineResume);
        }
    }

    /// <summary>
    /// Counts down in real seconds, which keep passing when Time.timeScale is not 1. Starting from
    /// N it shows N, N-1, ..., 0, and -1, one per second. On 0 it ends bullet time, restores
    /// timeScale to 1, clears both pause flags, shows the pause button and, outside debug, tells
    /// the server play resumed. It exits on -1.
    /// </summary>
    IEnumerator DoCountDown4Resume(){
        while(true){
            if(raceInfo.countDown == -1){
                break;
            }
            else if(raceInfo.countDown == 0){
                this.EndBulletTime();

                Time.timeScale = 1;
                SingletonBase<RaceManager>.getInstance().isPause = false;
                SingletonBase<RaceManager>.getInstance().isPause4UI = false;
                UIRacePlayerController.Instance.ShowPauseBtn();

                if(!isDebug){
                    Message_Level.SendResumeRun(this.raceInfo);
                }
            }

            countDown.UpdateCountDown(raceInfo.countDown);
            raceInfo.countDown --;
            
            yield return StartCoroutine(BpUtil.WaitForRealSeconds(1.0f));
        }

        _coroutineResume = null;
    }

	/// <summary>
	/// Endless复活
       /// 复活时把之前弹出的界面掩藏掉；调整摄像机面向；设置复活效果；设置倒数；调整复活的坐标；复活
	/// </summary>
	public void ResetResultEndless(){
        RacePlayerInfo yourPlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;

        yourPlayerInfo.respawnCount++;
		yourPlayerInfo.haveRespawn = true;
		
        this.cameraController.ResetGaussBlur();
		// 隐藏Endless结算
        this.resultEndless.gameObject.SetActive(false);

        this.countDown.ResetCountDown();
		this.raceInfo.countDown = 0;
		this.raceFSM.SendEvent("Respawn");
        UIRacePlayerController.Instance.ShowAllRaceUI();
        UIRacePlayerController.Instance.ShowDefault(false);
        this._playerController.EndCurveForce();
        this._playerController.playerAnimator.Play("ReadyPose0");
        this.cameraController.ResetCamera(0f);
	}

	/// <summary>
	/// The GVG version of the same reset, which also closes the respawn offer UI and likewise
	/// starts racing on the first countdown tick.
	/// </summary>
	public void ResetResultGVG()
	{
		RacePlayerInfo yourPlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;

		yourPlayerInfo.respawnCount++;
		yourPlayerInfo.haveRespawn = true;
		this.cameraController.ResetGaussBlur();
		this.countDown.ResetCountDown();
		this.raceInfo.countDown = 0;
		this.raceFSM.SendEvent("Respawn");
		UIRacePlayerController.Instance.HidePVERaiseUI();
		UIRacePlayerController.Instance.ShowAllRaceUI();
		UIRacePlayerController.Instance.ShowDefault(false);
		this._playerController.EndCurveForce();
		this._playerController.playerAnimator.Play("ReadyPose0");
		this.cameraController.ResetCamera(0f);
	}
    /// <summary>
    /// Level复活
    /// </summary>
    public void ResetResultPVE(bool isMoney, LoseType loseType, int deltaValue, int respawnCost1, int respawnCost2){
        if(isMoney){
			SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.pveRespawnHp.SetValue(120);
            this.raceInfo.remainTime += 20;
        }else{
            if (loseType == LoseType.Hp)
            {
                SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.pveRespawnHp.SetValue(deltaValue);
            }
            else
            {
                this.raceInfo.remainTime += deltaValue;
                // 跟新剩余时间的目标达成
                SingletonBase<RaceTargetManager>.getInstance().UpdateRemainTimeTarget();
            }
            
			this.raceInfo.pveRespawnDiamond1 = respawnCost1;
			this.raceInfo.pveRespawnDiamond2 = respawnCost2;
        }

        RacePlayerInfo yourPlayerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;

        yourPlayerInfo.respawnCount++;
		yourPlayerInfo.haveRespawn = true;
        this.cameraController.ResetGaussBlur();
        this.countDown.ResetCountDown();
        this.raceInfo.countDown = DalsarexConstant.RACE_COUNT_DOWN;
        this.raceFSM.SendEvent("Respawn");
        UIRacePlayerController.Instance.HidePVERaiseUI();
        UIRacePlayerController.Instance.ShowAllRaceUI();
        UIRacePlayerController.Instance.ShowDefault(false);
        this._playerController.EndCurveForce();
        this._playerController.playerAnimator.Play("ReadyPose0");
        this.cameraController.ResetCamera(0f);
    }

    /// <summary>
    /// Endless raises a negative clock to 0, adds 20 seconds, sets respawn HP to 0 and resets; a
    /// clock at 3 becomes 23. Other types take the paid PVE respawn path.
    /// </summary>
    public void Respawn4Package()
    {
        if(this.raceInfo.raceType == RaceType.Endless)
        {
            if(this.raceInfo.endlessTime < 0)
            {
                this.raceInfo.endlessTime = 0;
            }
            this.raceInfo.endlessTime += 20;
            RacePlayerInfo playerInfo = SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo;
            playerInfo.pveRespawnHp.SetValue(0);
            this.ResetResultEndless();
        }
        else
        {
            this.ResetResultPVE(true, LoseType.None, 0, 0, 0);
        }
        
    }

    // 主要用于钻石不足时候的复活
    public void UpdateRespawnPrice()
    {
        if(raceInfo.raceType == RaceType.GVG)
        {
            raceInfo.pveRespawnDiamond2 = 0;
            UIRacePlayerController.Instance.UpdatePrice();
        }else if(raceInfo.raceType == RaceType.Endless)
        {
            this.raceInfo.respawnDiamond = 0;            
            this.resultEndless.UpdatePrice();
        }

        SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.packageId = 0;
    }
    #endregion

    /// <summary>
    /// Plays the ending pose on the racer found by trackId, using that racer's isWin.
    /// </summary>
    public void ShowPlayerEndingPose(RacePlayerInfo racePlayerInfo)
    {
        _playerControllerDict[racePlayerInfo.trackId].PlayerEnding(racePlayerInfo.isWin);
    }

    /// <summary>
    /// The handle is kept so FinishRacing can cancel the delayed button when the local player
    /// finishes during the wait.
    /// </summary>
    public void ShowPause4PVPLadder()
    {
        if (!SingletonBase<RaceManager>.getInstance().yourRacePlayerInfo.isFinish)
        {
            _coroutinePauseBtn = this.StartCoroutine(this.DoShowPause4PVPLadder());
        }
        
    }
	#region 其他

    IEnumerator DoShowPause4PVPLadder()
    {
        yield return new WaitForSeconds(1f);
        UIRacePlayerController.Instance.ShowPauseBtn();
    }

    /// <summary>
    /// Freezes every opponent and shows the respawn offer after 2 seconds. A LoseType of None
    /// returns before either happens. FinishRaceReadyCountDown restarts the opponents after a
    /// respawn.
    /// </summary>
    void ShowPVERaise(LoseType loseType)
    {
        if(loseType == LoseType.None)
        {
            return;
        }

        // 停其他人的动作
        List<RacePlayerInfo> racePlayerInfos = SingletonBase<RaceManager>.getInstance().racePlayerOppList;
        for (int i = 0; i < racePlayerInfos.Count; i++)
        {
            RacePlayerInfo racePlayerInfo = racePlayerInfos[i];
            PlayerController playerController = GetPlayerControllerByTrackId(racePlayerInfo.trackId);
            playerController.BossStopRun();
        }

        this.StartCoroutine(this.ShowPVERespawnCoroutine(loseType));
    }

    IEnumerator ShowEndlessRespawnCoroutine()
    {
        yield return new WaitForSeconds(2.0f);
        this.resultEndless.gameObject.SetActive(true);
        this.resultEndless.ShowDetail1();
    }

    IEnumerator ShowPVERespawnCoroutine(LoseType loseType)
    {
        yield return new WaitForSeconds(2.0f);
        UIRacePlayerController.Instance.ShowPVERaiseUI(loseType);
    }

	/// <summary>
	/// AI runs while racing, or during the devil phase between StartDevilAI and DoBossAttack.
	/// </summary>
	public bool isDoingAI(){
        return raceInfo.raceState == RaceState.Racing || _isDoingDevilAI;
	}

	public void StartDevilAI(){

		_isDoingDevilAI = true;

	}
	
	/// <summary>
	/// Only a fresh Endless run has a boss, so resumed runs skip this. The show uses the key
	/// waypoint at index 2, so the set needs at least three.
	/// </summary>
	public void StartDevilShow(){

        if(raceInfo.raceType == RaceType.Endless && !raceInfo.isResume){

            Transform wpTran = waypointParent.keyWpGoList[2].transform;
            _bossController.BossShow(wpTran);			

        }
		
	}

    #region Endless重新开始比赛
    /// <summary>
    /// 重新开始比赛
    /// </summary>
    /// <param name="raceId">即将出发的Race ID.</param>
	public void RestartRace(int raceId){
        if(raceInfo.dataLevel != null){
            SingletonBase<GameManager>.getInstance().lastRaceLevelId = this.raceInfo.dataLevel.levelId;
            SingletonBase<GameManager>.getInstance().lastRaceType = this.raceInfo.raceType;
            SingletonBase<GameManager>.getInstance().newRaceId = raceId;
        }
        GameManager.ChangeScene(GameStateType.GameFight, null);
    }
    #endregion

    /// <summary>
    /// Switches to the boss-attack camera, ends the devil AI phase and runs the attack sequence.
    /// </summary>
    public void DoBossAttack(int keyWpIndex){

        // 玩家进入boss战的摄像机
        var cameraInfo = new CameraInfo();
        cameraInfo.DefaultBossAttack();
        this.cameraController.AdjustCamera(cameraInfo);

        _isDoingDevilAI = false;
        StartCoroutine(BossAttackCoroutine(keyWpIndex));
    }

    /// <summary>
    /// The attacker is the racer registered under trackId 2, not the boss from InitDevil. It grows
    /// from zero to double size over 0.5 s, appears 1.2 units above the key waypoint and flies
    /// inverted. After 1 s it matches the local player's speed and attacks, and 1.5 s later it
    /// shrinks away.
    /// </summary>
    IEnumerator BossAttackCoroutine(int keyWpIndex){

        var bossController = GetPlayerControllerByTrackId(2);
        
        bossController.transform.localScale = Vector3.zero;
        bossController.transform.DOScale(new Vector3(2, 2, 2), 0.5f).SetEase(Ease.OutBack);

        bossController.PutPlayerToKeyWp(keyWpIndex, Vector3.up * 1.2f);
        bossController.BossInvertedFly();

        yield return new WaitForSeconds(1f);
        bossController.SetRacePlayerSpeed(_playerController.racePlayerInfo.curSpeed);
        bossController.BossAttack();

        yield return new WaitForSeconds(1.5f);

        bossController.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);

    }

    /// <summary>
    /// Starts the scripted ShowLevel ending.
    /// </summary>
    public void FinishShowLevel(){
        this.StartCoroutine(FinishShowLevelCoroutine());
    }

    /// <summary>
    /// The waits add up to about 18 seconds (3.5 + 1 + 1 + 2 + 0.5 + 2 + 1 + 3 + 3 + 1) before the
    /// game returns to the homeland scene. Along the way it shows eye masks and texts, moves the
    /// camera leader and blinks the view with double vision.
    /// </summary>
    IEnumerator FinishShowLevelCoroutine()
    {
        yield return new WaitForSeconds(3.5f);
        // 眼前一黑
        UIRacePlayerController.Instance.ShowEyeMask();
        yield return new WaitForSeconds(1);

        UIRacePlayerController.Instance.ShowEyeText("movie_1");

        _playerController.BackToRace();
        yield return new WaitForSeconds(1f);

        var cameraInfo = new CameraInfo();
        cameraInfo.DefaultShowDead();
        this.cameraController.AdjustCamera(cameraInfo);
        this.cameraLeaderController.SetCamLeaderPos(new Vector3(-0.2f, 0.3f, -1.1f));
        this.cameraLeaderController.SetCamLeaderDamping(0.5f);
        yield return new WaitForSeconds(2f);

        UIRacePlayerController.Instance.HideEyeText();
        yield return new WaitForSeconds(0.5f);
        UIRacePlayerController.Instance.PlayEye();

        // 需要将黑屏关闭，才能看到特效
        fadeInOut.gameObject.SetActive(false);

        Transform playerTrans = _playerController.transform;

        yield return new WaitForSeconds(2f);

        _playerController.SetShowDeadNoLoop();
        // 眨眼睛
        cameraController.ChangeDoubleVision(0f);
        yield return new WaitForSeconds(1f);
        cameraController.ChangeDoubleVision(1f);
        yield return new WaitForSeconds(3f);

        UIRacePlayerController.Instance.ShowEyeText("movie_2");
        yield return new WaitForSeconds(3f);

        UIRacePlayerController.Instance.HideEyeText();
        yield return new WaitForSeconds(1f);

        GameManager.ChangeScene(GameStateType.Game_Homeland, null);
    }

    /// <summary>
    /// Subtracts time spent in the background from the GVG clock; the next UpdateRemainTime clamps
    /// it at 0 if it went negative.
    /// </summary>
    public void AppResume4GVG(float diffTime)
    {
        if(raceInfo.raceType == RaceType.GVG)
        {
            raceInfo.remainTime -= diffTime;
        }
    }

	/// <summary>
	/// Moves the 3D UI camera to 5 units up in local space with no rotation.
	/// </summary>
	public void ChangeUI3dCam4Trophy(){
		this.ui3DCam.transform.localPosition = new Vector3(0f, 5f, 0f);
		this.ui3DCam.transform.localRotation = Quaternion.identity;
	}
	#endregion
}
