/*
 * Drives the main scene, switching between a 3D home area seen through homeCam and a chapter level
 * map seen through levelSceneCam. Awake registers the single instance and starts audio. Start
 * records the cameras' original poses, which the reset and tween methods later return to, then
 * enters the home view or, for the multiplayer target, turns the camera right at once. Taps reach
 * OnTap and are routed by object name or layer to home buttons, level points or the rabbit model.
 * On the level map, OnLevelPointClick builds a DOTween walk or starts a teleport coroutine, and
 * both end in FinishRabbitAct, which opens the level detail. EnterLevelScene caches chapter scenes
 * and their lightmaps by chapter id and evicts the oldest one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using DG.Tweening;
using BpNetInterface;
using PathologicalGames;
using dalsarex;
using System.Globalization;

//游戏主场景
public class MainScene : MonoBehaviour
{
    /// <summary>
    /// Camera used only while a chapter level map is active; EnterLevelScene enables it and
    /// ExitLevelScene disables it again.
    /// </summary>
    public Camera levelSceneCam;
    /// <summary>
    /// Camera for the home area. The ChangeTo methods tween its position and rotation, and
    /// ExitLevelScene and EnterHomeScene4PlayerDetailView restore it from _homeCamOldPos and
    /// _homeCamOldRotation.
    /// </summary>
    public Camera homeCam;
    public Home3D home3D;
    public Transform guideTopTrans;
    
    private ScreenRaycaster _screenRaycaster;	//屏幕射线
    /// <summary>
    /// Chapter scene currently shown on the level map. EnterLevelScene sets it, and the path,
    /// camera, unlock and treasure methods read it without a null check, so they need a chapter to
    /// have been entered first.
    /// </summary>
    private SceneChapter _curSceneChapter;
    /// <summary>
    /// Rabbit model that walks on the level map. It is reloaded from ModelObjectController for the
    /// player's race avatar on each EnterLevelScene.
    /// </summary>
    private PlayerControllerSimple _rabbitController;
    /// <summary>
    /// Zero-based index of the level point the rabbit stands on. A value of -1 means the chapter's
    /// start point, before the first level.
    /// </summary>
    private int _curPointIndex;
    /// <summary>
    /// Zero-based destination index parsed from the tapped point's name. FinishRabbitAct copies it
    /// into _curPointIndex once the rabbit has arrived.
    /// </summary>
    private int _targetPointIndex;
    /// <summary>
    /// Level camera pose captured in Start and restored by ResetLevelSceneCam.
    /// </summary>
    private Vector3 _camOldPos;
    private Quaternion _camOldRotate;
    /// <summary>
    /// Rabbit rotation saved by MoveLevelSceneCam before it turns the rabbit toward the camera, so
    /// ResetLevelSceneCam can undo that turn.
    /// </summary>
    private Quaternion _rabbitOldRotate;
    /// <summary>
    /// Home camera position captured in Start. ChangeToUp raises the camera 25 units above it, and
    /// the other views tween back to it.
    /// </summary>
    private Vector3 _homeCamOldPos;
    //天空盒的旋转是不随home 摄像机 的位置而改变的,所以，需要home1情况下，记录一个rotation 值。
    private Quaternion _homeCamOldRotation = Quaternion.Euler(new Vector3(-2f, 127, 0f));
    
    /// <summary>
    /// Current home camera view. The ChangeTo methods read it to choose between a two-step and a
    /// one-step tween; for example, leaving Up moves the camera back down before it rotates.
    /// </summary>
    private HomeCamPos _homeCamPos;
    /// <summary>
    /// Where the home rabbit stands. ChangeRabbit4Center returns early when this is Center and uses
    /// a 0.5 s fall only when the rabbit comes from Up.
    /// </summary>
    private HomeRabbitPos _homeRabbitPos;
    /// <summary>
    /// True while a rabbit walk or teleport is running. OnLevelPointClick ignores taps while it is
    /// set, and FinishRabbitAct clears it.
    /// </summary>
    private bool _isMoving;
    /// <summary>
    /// Sequence for the rabbit's current walk. ExitLevelScene kills it so the walk cannot go on
    /// after the map is left.
    /// </summary>
    private Sequence _seq;
    /// <summary>
    /// Chapter ids in load order. The list works as a queue, so the oldest cached chapter is
    /// evicted first.
    /// </summary>
    private List<int> _sceneKeyList = new List<int>();
    /// <summary>
    /// Lightmap arrays cached per id. Chapter ids are the keys for chapters, and -1 holds the home
    /// lightmap, so a chapter with id -1 would collide with it.
    /// </summary>
    private Dictionary<int, LightmapData[]> _sceneLightMapDict = new Dictionary<int, LightmapData[]>();
    /// <summary>
    /// Instantiated chapter scenes, kept alive and reactivated when their chapter is entered again.
    /// </summary>
    private Dictionary<int, SceneChapter> _sceneChapterDict = new Dictionary<int, SceneChapter>();
    /// <summary>
    /// Vertical offset used along walk paths. The rabbit dips this far below the path while moving
    /// and comes to rest this far above a point.
    /// </summary>
    private float _fixedHeight = 0.04f;
    /// <summary>
    /// Handle of the running teleport coroutine, kept so ExitLevelScene can stop it.
    /// </summary>
    private Coroutine _teleportCoroutine;

    /// <summary>
    /// Home 3D item whose locked or unlocked look is set by SetSystemUnlockState and ShowUnlockEfx
    /// for the GVG system.
    /// </summary>
    [SerializeField]
    BgUnlock3DItem gvgUnlock3DItem;

    private static MainScene instance;
    /// <summary>
    /// Returns the MainScene that ran Awake most recently, or null if none has run Awake yet.
    /// </summary>
    public static MainScene getInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;

        //预加载需要循环播放的信息
        AudioManager.GetInstance().InitSFXPool();

        AudioManager.GetInstance().PlayBgm("bgm_main");

        _screenRaycaster = this.GetComponent<ScreenRaycaster>();
    }

    // Use this for initialization
    void Start()
    {
        //FingerGestures全局过滤器
        FingerGestures.GlobalTouchFilter = ShouldProcessTouch;

        //记录相机位置
        _camOldPos = levelSceneCam.transform.position;
        // These are captured before anything tweens the level camera, so ResetLevelSceneCam
        // returns it to the pose it had at Start.
        _camOldRotate = levelSceneCam.transform.rotation;

        // Only the home camera position is recorded here; its rotation is restored from the fixed
        // _homeCamOldRotation instead.
        _homeCamOldPos = homeCam.transform.position;

        //sdkStart > loadingComplete
        if (GameManager.publisher == Publisher.QuaveLor && GameManager.startLoadTime != 0)
        {
            // This runs for one publisher only, and a startLoadTime of 0 means there is nothing to
            // report. The cast truncates the time difference; for example, 3.7 becomes 3. Clearing
            // startLoadTime afterwards sends the report only once per load.
            int ms = (int)(Time.time - GameManager.startLoadTime);
            BpBridge.getInstance().DlogLoadingComplete(ms);
            GameManager.startLoadTime = 0;
        }

        //进入这个场景默认是home状态
        if (GameManager.targetUI != UIRootType.Level)
        {
            // The home view is built for every target except Level, and only then is a saved race
            // looked for.
            EnterHomeScene();

            //检测是否有快速竞赛 serializeInfo 序列化文件
            SerializeRaceInfo sri = (SerializeRaceInfo)BpUtil.unserialize(GlobalConstant.ENDLESS_RACE_FILE);
            // A non-null result means a race state file was left behind, so the player is asked
            // whether to resume the race.
            if (sri != null)
            {
                GameManager.hasSerializeRaceInfo = true;
                // Both answers delete the file first, so the same saved race is not offered again.
                // Confirm rebuilds the race players and track data from the file and switches to
                // the fight state; cancel only closes the prompt.
                LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateNormalConfirmArg(ExtensionFunction.GetLanguage("endless_reconnect"), delegate() {
                    BpUtil.DeleteFile(GlobalConstant.ENDLESS_RACE_FILE);
                    sri.InitRacePlayerInfo();
                    //增加赛道地图数据获取
                    SingletonBase<RaceManager>.getInstance().InitRaceDataWithSri(sri);
                    LuaCavManager.PopCavNode();
                    GameManager.ChangeScene(GameStateType.GameFight);
                }, delegate() {
                    BpUtil.DeleteFile(GlobalConstant.ENDLESS_RACE_FILE);
                    LuaCavManager.PopCavNode();
                }));
            }
            else
            {
                // The flag is written on every path through Start, so a true value from an earlier
                // visit does not remain.
                GameManager.hasSerializeRaceInfo = false;
            }
        }
        else
        {
            GameManager.hasSerializeRaceInfo = false;
        }

        //开启多人竞赛
        if (GameManager.targetUI == UIRootType.MultiplayerMain)
        {
            // Multiplayer entry sets the home camera to the right view instantly, without a tween.
            ChangeToRight(false);
        }

    }

    void OnDestroy()
    {
        // AudioManager coroutines are stopped only when that singleton has already been created.
        if (Singleton.IsCreatedInstance("AudioManager"))
        {
            AudioManager.GetInstance().StopAllCoroutines();
        }
    }

    /// <summary>
    /// 点击触摸
    /// </summary>
    /// <returns><c>true</c>, if process touch was shoulded, <c>false</c> otherwise.</returns>
    /// <param name="fingerIndex">Finger index.</param>
    /// <param name="position">Position.</param>
    private bool ShouldProcessTouch( int fingerIndex, Vector2 position )  
    {

        //EventSystem.current.IsPointerOverGameObject的意思，就是当前鼠标位置是否有进行交互的ui界面
        if(EventSystem.current == null){
            // With no EventSystem, no touch is passed on to FingerGestures.
            return false;
        }
        // Touches over an interactive UI element are rejected so a UI tap does not also hit 3D
        // objects. The test uses the finger id of touch 0 whatever fingerIndex is.
        if (EventSystem.current.IsPointerOverGameObject(  Input.GetTouch(0).fingerId ))
            return false;

        return true;
    }

    /// <summary>
    /// FingerGestures tap callback. The selected object is matched in order: a name containing
    /// LT_UI_Point_ means a level point, a name containing btn_home_ means a home button, and the
    /// Player layer means the rabbit.
    /// </summary>
    void OnTap(TapGesture gesture)
    {
        GameObject gObject = gesture.Selection;
        if (gObject && gObject.name.IndexOf("LT_UI_Point_") != -1)
        {
            //点击关卡点
            OnLevelPointClick(gObject.name);
        }
        else if (gObject && gObject.name.IndexOf("btn_home_") != -1)
        {
            OnHomeObjClick(gObject.name);
        }else if(gObject && gObject.layer == LayerMask.NameToLayer("Player")){ //点击兔子真身
            
            // When no UI node is on top, the rabbit dialog opens as well. In both branches the
            // rabbit plays a random action.
            if(LuaCavManager.CurrType == UIRootType.None){
                GameManager.DynamicWin.ShowRabbitDialog();
            ModelObjectController.Instance.TriggerRandomAction();
            }else{
            ModelObjectController.Instance.TriggerRandomAction();
            }
           //点击播放兔子动作  
        }
        
    }

    /// <summary>
    /// home场景初始化
    /// </summary>
    public void EnterHomeScene() {

        home3D.ShowSelf();
        HomeTimeType homeTimeType;
        // The hour comes from the device's local clock. Hours 7 through 17 give day and any other
        // hour gives night; for example, 18:30 gives night and 06:59 gives night.
        int nowHour = System.DateTime.Now.Hour;
        if (7 <= nowHour && nowHour < 18)
        {
            homeTimeType = HomeTimeType.Day;
        }
        else
        {
            homeTimeType = HomeTimeType.Night;
        }

        //设置灯光贴图信息
        if (!_sceneLightMapDict.ContainsKey(-1))
        {
            // The home lightmap is loaded once and cached under key -1; later calls reuse the
            // cached array.
            string lightMapFarStr = "Scene/LT_UI_Home/LT_UI_Home_Day";
            LightmapData[] ld = new LightmapData[1];
            LightmapData item0 = new LightmapData();
            item0.lightmapFar = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(lightMapFarStr,true) as Texture2D;
            ld[0] = item0;
            _sceneLightMapDict.Add(-1, ld);//暂时认为家园是-1
            LightmapSettings.lightmaps = ld;
        }
        else
        {
            LightmapSettings.lightmaps = _sceneLightMapDict[-1];
        }

        // Day and night differ in fog colour and density, skybox material, which light object is
        // active and whether the firework effect shows. The ambient colour is the same for both.
        if (homeTimeType == HomeTimeType.Day)
        {
            RenderSettings.fog = true;
            RenderSettings.fogMode = FogMode.ExponentialSquared;
            RenderSettings.fogColor = BpUtil.GetColorWithRGBA("195,223,255,255");
            RenderSettings.fogDensity = 0.015f;
            RenderSettings.ambientLight = BpUtil.GetColorWithRGBA("197,173,206,255");
            home3D.homeSky.material = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("Scene/Skybox/LT_UI_Home_Day",true) as Material; 

            home3D.lightDay.SetActive(true);
            home3D.lightNight.SetActive(false);

            home3D.effectFirework.SetActive(false);
        }
        else if (homeTimeType == HomeTimeType.Night)
        {
            RenderSettings.fog = true;
            RenderSettings.fogMode = FogMode.ExponentialSquared;
            RenderSettings.fogColor = BpUtil.GetColorWithRGBA("9,9,71,255");
            RenderSettings.fogDensity = 0.03f;
            RenderSettings.ambientLight = BpUtil.GetColorWithRGBA("197,173,206,255");
            home3D.homeSky.material = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("Scene/Skybox/LT_UI_Home_Night",true) as  Material;

            home3D.lightDay.SetActive(false);
            home3D.lightNight.SetActive(true);

            home3D.effectFirework.SetActive(true);
        }
    }

    /// <summary>
    /// 点击镜头返回的时候对镜头的刷新
    /// </summary>
    public void EnterHomeScene4PlayerDetailView()
    {

        // Both position states are reset to None, so the next ChangeTo call takes its one-step
        // branch instead of treating the camera as being in Up or Left.
        _homeRabbitPos = HomeRabbitPos.None;
        _homeCamPos = HomeCamPos.None;
        homeCam.transform.position = _homeCamOldPos;
        homeCam.transform.localRotation = _homeCamOldRotation;
        // The current rabbit model is hidden before the home view is rebuilt.
        ModelObjectController.Instance.GetCurrent().gameObject.SetActive(false);
        EnterHomeScene();
    }

    private void OnHomeObjClick(string objName)
    {

        // Taps are dropped while GameManager marks touch as invalid. Names that match none of the
        // branches below do nothing.
        if (!GameManager.touchValid)
        {
            return;
        }
         
        if (objName == "btn_home_3v3")
        {
            GameHomeland.Ghl.On3v3Enter();
        }
        else if (objName == "btn_home_level")
        {
            GameHomeland.Ghl.OnLevelEnter();
        }
        else if (objName == "btn_home_cake")
        {
            GameHomeland.Ghl.OnCakeEnter();
        }
        else if (objName == "btn_home_piece")
        {
            GameHomeland.Ghl.OnPieceMainEnter();
        }
        else if (objName == "btn_home_quest")
        {
            GameHomeland.Ghl.OnQuestEnter();
        }
        else if (objName == "btn_home_mail")
        {
            GameHomeland.Ghl.OnMailEnter();
        }
    }

    public void ChangeToCenter()
    {
        // Returns the rabbit and camera to the centre view over 1 s. The position tween runs only
        // when coming from Up, because the other views change only the rotation.
        ChangeRabbit4Center(GameManager._Player.GetOnRaceAv());
        homeCam.transform.DORotate(new Vector3(-2f, 127, 0f), 1f);
        if (_homeCamPos == HomeCamPos.Up)
        {
            homeCam.transform.DOMove(_homeCamOldPos, 1f);
        }

        //Home 回到正常状态才出现家园的功能按钮
        if (GameHomeland.Ghl.tempInit)
        {
            // This compares the view before it is overwritten below. The home buttons animate in
            // when arriving from another view and get false when the view was already Center.
            if (_homeCamPos != HomeCamPos.Center)
            {
                LuaCavManager.BG.ShowHomeBtnAnim(true);
            }
            else
            {
                LuaCavManager.BG.ShowHomeBtnAnim(false);
            }
        }
        _homeCamPos = HomeCamPos.Center;
    }

    public void ChangeToLeft()
    {

        // Places the current rabbit at the left marker and turns the camera left. Coming from Up,
        // the camera first moves down for 0.5 s and then rotates for 0.5 s, so both paths take 1
        // s.
        PlayerControllerSimple rabbit = ModelObjectController.Instance.GetCurrent();
        rabbit.transform.rotation = home3D.leftRabbitPos.rotation;
        rabbit.transform.localScale = home3D.leftRabbitPos.localScale;
        rabbit.Fall2TargetPos(home3D.leftRabbitPos.position);
        _homeRabbitPos = HomeRabbitPos.Left;

        if (_homeCamPos == HomeCamPos.Up)
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(homeCam.transform.DOMove(_homeCamOldPos, 0.5f));
            seq.Append(homeCam.transform.DORotate(new Vector3(-2f, 56f, 0f), 0.5f));
        }
        else
        {
            homeCam.transform.DORotate(new Vector3(-2f, 56f, 0f), 1f);
            
        }
        _homeCamPos = HomeCamPos.Left;
    }

    public void ChangeToLeft( int avid )
    {
        // Loads the model for avid and sets it at the left marker with a fall time of 0. When the
        // camera is not coming from Up, its rotation is set with a 0 s tween; an x angle of 358 is
        // the same pitch as the -2 used elsewhere.
        PlayerControllerSimple rabbit = ModelObjectController.Instance.LoadRabbitAvModel( avid );
        rabbit.transform.rotation = home3D.leftRabbitPos.rotation;
        rabbit.transform.localScale = home3D.leftRabbitPos.localScale;
        rabbit.Fall2TargetPos(home3D.leftRabbitPos.position, 0f);
        _homeRabbitPos = HomeRabbitPos.Left;

        if (_homeCamPos == HomeCamPos.Up)
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(homeCam.transform.DOMove(_homeCamOldPos, 0.5f));
            seq.Append(homeCam.transform.DORotate(new Vector3(-2f, 56f, 0f), 0.5f));
        }
        else
        {
            homeCam.transform.DORotate(new Vector3(358f, 56f, 0f), 0f);
        }
        _homeCamPos = HomeCamPos.Left;
    }

    public void ChangeToRight( bool isAnim = true )
    {
        // When isAnim is false the rotation is set at once, as Start does for multiplayer entry.
        // The camera position is not changed in either case.
        if (isAnim)
        {
            homeCam.transform.DORotate(new Vector3(5f, -143f, 0f), 1f);
        }
        else
        {
            homeCam.transform.rotation = Quaternion.Euler(new Vector3(5f, -143f, 0f)); 
        }
        _homeCamPos = HomeCamPos.Right;
    }

    public void ChangeToUp()
    {
        // Coming from Left, the camera first rotates back to the centre heading for 0.5 s and then
        // rises 25 units for 0.5 s. From any other view it only rises, over 1 s.
        if (_homeCamPos == HomeCamPos.Left)
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(homeCam.transform.DORotate(new Vector3(-2f, 127, 0f), 0.5f));
            seq.Append(homeCam.transform.DOMove(_homeCamOldPos + Vector3.up * 25f, 0.5f));
        }
        else
        {
            homeCam.transform.DOMove(_homeCamOldPos + Vector3.up * 25f, 1f);
        }
        _homeCamPos = HomeCamPos.Up;
    }

    public void ChangeRabbit4Center(int avId)
    {
        // An early return when the rabbit is already centred, so repeated ChangeToCenter calls do
        // not reload the model.
        if (_homeRabbitPos == HomeRabbitPos.Center)
        {
            return;
        }

        // Coming from Up, the rabbit falls for 0.5 s; from anywhere else it is set down with a
        // fall time of 0.
        float fallTime = 0f;
        if (_homeRabbitPos == HomeRabbitPos.Up)
        {
            fallTime = 0.5f;
        }

        PlayerControllerSimple rabbit = ModelObjectController.Instance.LoadRabbitAvModel( avId );
        rabbit.transform.rotation = home3D.homeRabbitPos.rotation;
        rabbit.transform.localScale = home3D.homeRabbitPos.localScale;

        //切换
        rabbit.Fall2TargetPos(home3D.homeRabbitPos.position, fallTime);
        _homeRabbitPos = HomeRabbitPos.Center;
    }

    public void ChangeRabbit4Left(int avId)
    {

        // Ids -1 and -2 load a burn model instead of an avatar, passing true only for -2, and play
        // the thunder effect. This branch leaves _homeRabbitPos unchanged, while the avatar branch
        // sets it to Left.
        if ( avId == -1 
                || avId == -2 )
        {
            Transform rabbit = ModelObjectController.Instance.LoadRabbitBurnModel( avId == -2 );
            rabbit.position = home3D.leftRabbitPos.position;
            rabbit.rotation = home3D.leftRabbitPos.rotation;
            rabbit.localScale = home3D.leftRabbitPos.localScale;

            //play know fx
            home3D.PlayEffectThunder();
        }
        else
        {
            PlayerControllerSimple rabbit = ModelObjectController.Instance.LoadRabbitAvModel( avId );
            rabbit.transform.position = home3D.leftRabbitPos.position;
            rabbit.transform.rotation = home3D.leftRabbitPos.rotation;
            rabbit.transform.localScale = home3D.leftRabbitPos.localScale;
            _homeRabbitPos = HomeRabbitPos.Left;
        }

    }

    public void ChangeRabbit4Up(int avId)
    {
        PlayerControllerSimple rabbit = ModelObjectController.Instance.LoadRabbitAvModel( avId );
        // The Up pose uses fixed world values instead of a home3D marker; only the scale comes
        // from the centre marker.
        rabbit.transform.position = new Vector3(-23.11f, 25.7f, -19.52f);
        rabbit.transform.rotation = Quaternion.Euler(new Vector3(0f, 220, 0));
        rabbit.transform.localScale = home3D.homeRabbitPos.localScale;
        _homeRabbitPos = HomeRabbitPos.Up;
    }

    public Transform[] GetGvGRabbitPos()
    {
        // Returns the home3D array itself, so changes made by callers affect the home's marker
        // array.
        return home3D.gvgRabbitPos;
    }

    public void OnLevelPointClick(string lpName, bool isTeleport = false)
    {

        // Taps are ignored while a move is running or while the level detail is already the
        // current UI node.
        if (_isMoving || LuaCavManager.Current.rootType == UIRootType.LevelDetail)
        {
            return;
        }

        // The part after the last underscore is the one-based level number. For example,
        // LT_UI_Point_5 gives a _targetPointIndex of 4.
        string[] lpNameArr = lpName.Split(new char[] { '_' });
        _targetPointIndex = int.Parse(lpNameArr[lpNameArr.Length - 1]) - 1;

        // Tapping the point the rabbit already stands on skips the move and opens that level's
        // detail straight away.
        if (_targetPointIndex == _curPointIndex)
        {
            FinishRabbitAct();
            return;
        }

        _isMoving = true;

        if (_targetPointIndex >= 0)
        {
            _seq = DOTween.Sequence();

            //lastPoint
            Vector3 lastPoint = _rabbitController.transform.position;
            // The null checks on lastLevelPoint below allow GetLevelPoint to return null for the
            // current index.
            LevelPoint lastLevelPoint = _curSceneChapter.GetLevelPoint(_curPointIndex);

           
            // ft adds up the time the sequence has scheduled so far. It is passed to MoveEvaDown
            // and MoveEvaUp so those calls are timed against the rabbit leaving and reaching
            // points.
            float ft = 0f;
            // Because && binds tighter than ||, this teleports when the chapter is finished and
            // the jump spans more than two points, or whenever isTeleport is true. For example, in
            // a finished chapter a jump from 1 to 5 teleports and a jump from 1 to 3 walks.
            if (LevelInfoController.Instance.curChapter.isFinish
                && Mathf.Abs(_targetPointIndex - _curPointIndex) > 2 || isTeleport)
            {
                if(lastLevelPoint != null){
                    lastLevelPoint.MoveEvaDown(0f);
                } 
                AudioManager.GetInstance().Play2DEffect(SoundConstant.EFFECT_TELEPORT);
                // The teleport path does not use _seq; the coroutine calls FinishRabbitAct itself
                // when it ends.
                _teleportCoroutine = StartCoroutine(TeleportRabbit());
            }
            else
            {
                if (_targetPointIndex > _curPointIndex)//往上
                {
                    // Walking up visits each point after the current one in turn and follows that
                    // point's path segments, ending on the point.
                    for (int i = _curPointIndex + 1; i <= _targetPointIndex; ++i)
                    {

                        List<Vector3> pointArr = _curSceneChapter.GetLevelPointPath(i);
                        LevelPoint curLevelPoint = _curSceneChapter.GetLevelPoint(i);
                        for (int j = 0; j < pointArr.Count; ++j)
                        {
                            Vector3 point = pointArr[j];
                            Vector3 normal = (point - lastPoint).normalized;
                            // Each segment begins with a 0.2-unit lead-in during which the rabbit
                            // turns, then moves on to the segment end. Both parts are lowered by
                            // _fixedHeight.
                            Vector3 point_0 = lastPoint + normal * 0.2f - Vector3.up * _fixedHeight;
                            Vector3 point_1 = point - normal * 0.2f - Vector3.up * _fixedHeight;
                            Vector3 point_2 = point + Vector3.up * _fixedHeight;
                            // y is zeroed before LookRotation so the rabbit turns only around the
                            // vertical axis on sloped paths.
                            normal.y = 0;
                            Quaternion q = Quaternion.LookRotation(normal, _rabbitController.transform.up);
                            // The last segment of a point's path lands on the point with a 0.1 s
                            // lead-in, a 0.3 s approach and a 0.1 s rise to _fixedHeight above it.
                            // That is the same 0.5 s as the 0.1 s plus 0.4 s of other segments.
                            // The point being left gets MoveEvaDown at the end of the lead-in, and
                            // the reached point gets MoveEvaUp at arrival time.
                            if (j == pointArr.Count - 1)
                            {
                                _seq.Append(_rabbitController.transform.DOMove(point_0, 0.1f).SetEase(Ease.Linear));
                                ft += 0.1f;
                                if(lastLevelPoint != null){
                                    lastLevelPoint.MoveEvaDown(ft);
                                } 
                                // Join makes the instant rotation start together with the lead-in
                                // move instead of after it.
                                _seq.Join(_rabbitController.transform.DORotateQuaternion(q, 0f));
                                _seq.Append(_rabbitController.transform.DOMove(point_1, 0.3f).SetEase(Ease.Linear));
                                _seq.Append(_rabbitController.transform.DOMove(point_2, 0.1f).SetEase(Ease.Linear));
                                ft += 0.4f;
                                
                                curLevelPoint.MoveEvaUp(ft);
                            }
                            else
                            {
                                _seq.Append(_rabbitController.transform.DOMove(point_0, 0.1f).SetEase(Ease.Linear));
                                _seq.Join(_rabbitController.transform.DORotateQuaternion(q, 0f));
                                _seq.Append(_rabbitController.transform.DOMove(point, 0.4f).SetEase(Ease.Linear));
                                ft += 0.5f;
                            }
                            lastPoint = point;
                        }
                        lastLevelPoint = curLevelPoint;
                    }
                    // After the walk, the rabbit turns to face the point after the target, if
                    // there is one.
                    Transform nextLevelPoint = _curSceneChapter.GetLevelPointTrans(_targetPointIndex + 1);
                    if (nextLevelPoint != null)
                    {
                        Vector3 lookAtPos = nextLevelPoint.position;
                        _seq.Append(_rabbitController.transform.DOLookAt(lookAtPos, 0f));
                    }
                }
                else//往下
                {
                    // Walking down first follows the current point's path reversed, then steps to
                    // each lower point in turn. The timing for each segment matches the upward
                    // walk.
                    List<Vector3> pointArr = _curSceneChapter.GetLevelPointPath(_curPointIndex, true);
                    for (int j = 0; j < pointArr.Count; ++j)
                    {
                        Vector3 point = pointArr[j];
                        Vector3 normal = (point - lastPoint).normalized;
                        Vector3 point_0 = lastPoint + normal * 0.2f - Vector3.up * _fixedHeight;
                        Vector3 point_1 = point - normal * 0.2f - Vector3.up * _fixedHeight;
                        normal.y = 0;
                        Quaternion q = Quaternion.LookRotation(normal, _rabbitController.transform.up);

                        _seq.Append(_rabbitController.transform.DOMove(point_0, 0.1f).SetEase(Ease.Linear));
                        ft += 0.1f;
                        // This runs for every segment of the reversed path with the same
                        // lastLevelPoint, each time with the growing ft.
                        if(lastLevelPoint != null){
                            lastLevelPoint.MoveEvaDown(ft);
                        }
                       
                        _seq.Join(_rabbitController.transform.DORotateQuaternion(q, 0f));
                        _seq.Append(_rabbitController.transform.DOMove(point, 0.4f).SetEase(Ease.Linear));
                        ft += 0.4f;
                        lastPoint = point;
                    }

                    // Each lower point is reached with the same 0.1, 0.3 and 0.1 s landing as on
                    // the way up, which adds 0.5 s to ft and raises that point at arrival.
                    for (int i = _curPointIndex - 1; i >= _targetPointIndex; --i)
                    {

                        Vector3 point = _curSceneChapter.GetLevelPointTrans(i).position;
                        LevelPoint curLevelPoint = _curSceneChapter.GetLevelPoint(i);

                        Vector3 normal = (point - lastPoint).normalized;
                        Vector3 point_0 = lastPoint + normal * 0.2f - Vector3.up * _fixedHeight;
                        Vector3 point_1 = point - normal * 0.2f - Vector3.up * _fixedHeight;
                        Vector3 point_2 = point + Vector3.up * _fixedHeight;
                        normal.y = 0;
                        Quaternion q = Quaternion.LookRotation(normal, _rabbitController.transform.up);

                        _seq.Append(_rabbitController.transform.DOMove(point_0, 0.1f).SetEase(Ease.Linear));
                        ft += 0.1f;
                        if ( lastLevelPoint != null ){
                            lastLevelPoint.MoveEvaDown(ft);    
                        }
                        
                        _seq.Join(_rabbitController.transform.DORotateQuaternion(q, 0f));
                        _seq.Append(_rabbitController.transform.DOMove(point_1, 0.3f).SetEase(Ease.Linear));
                        _seq.Append(_rabbitController.transform.DOMove(point_2, 0.1f).SetEase(Ease.Linear));
                        ft += 0.4f;
                        curLevelPoint.MoveEvaUp(ft);

                        lastPoint = point;
                        lastLevelPoint = curLevelPoint;

                        // Before the next lower point, the reversed path of the point just reached
                        // is followed. It is skipped once the target itself has been reached.
                        if (i > _targetPointIndex)
                        {
                            pointArr = _curSceneChapter.GetLevelPointPath(i, true);
                            for (int j = 0; j < pointArr.Count; ++j)
                            {
                                point = pointArr[j];
                                normal = (point - lastPoint).normalized;
                                point_0 = lastPoint + normal * 0.2f - Vector3.up * _fixedHeight;
                                normal.y = 0;
                                q = Quaternion.LookRotation(normal, _rabbitController.transform.up);
                                _seq.Append(_rabbitController.transform.DOMove(point_0, 0.1f).SetEase(Ease.Linear));
                                _seq.Join(_rabbitController.transform.DORotateQuaternion(q, 0f));
                                _seq.Append(_rabbitController.transform.DOMove(point, 0.4f).SetEase(Ease.Linear));
                                ft += 0.5f;
                                lastPoint = point;
                            }
                        }
                    }
                    // The rabbit is turned toward the point after the target only when the target
                    // index is 1 or more.
                    if (_targetPointIndex - 1 >= 0)
                    {
                        Vector3 lookAtPos = _curSceneChapter.GetLevelPointTrans(_targetPointIndex + 1).position;
                        _seq.Append(_rabbitController.transform.DOLookAt(lookAtPos, 0f));
                    }
                }
                // The order matters here. The walk animation state is reset when movement ends,
                // and after a 0.2 s pause FinishRabbitAct opens the detail and clears _isMoving.
                _seq.AppendCallback(FinishRabbitMove);
                _seq.AppendInterval(0.2f);
                _seq.AppendCallback(FinishRabbitAct);
                // State 2 is set while the sequence is being built, so it lasts for the whole walk
                // until FinishRabbitMove sets it back to 0.
                _rabbitController.ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, 2);
            }
        }
    }

    private void FinishRabbitMove()
    {
        _rabbitController.ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, 0);
    }

    private void FinishRabbitAct()
    {
        
        // This is the shared end of a walk, a teleport and a tap on the current point. The target
        // becomes the standing point, and the camera frames it through _targetPointIndex.
        _curPointIndex = _targetPointIndex;
        int curChapterId = LevelInfoController.Instance.curChapter.chapterId;
        LevelInfo curLevelInfo = LevelInfoController.Instance.curChapter.GetLevelInfoWithIndex(_targetPointIndex);
        MoveLevelSceneCam(curLevelInfo);
        UILevelMapExcute.getInstance().Hide4LevelDetail();
        // The level detail node receives the chapter id and the level id as an int array.
        LuaCavManager.PushCavNode(UIRootType.LevelDetail, new int[] { curChapterId, curLevelInfo.levelId});
        if (GameManager.publisher == Publisher.QuaveLor)
        {
            BpBridge.getInstance().DlogCustomEvent("event_关卡准备界面", "1", curLevelInfo.levelId.ToString());
        }
        _isMoving = false;
    }

    public void MoveLevelSceneCam(LevelInfo levelInfo)
    {
        Transform curLevelPoint = _curSceneChapter.GetLevelPointTrans(_targetPointIndex);
        float camRotY = 0f;
        Vector3 movePos;
        // camFixPos holds four comma-separated numbers parsed with the invariant culture: forward,
        // up and right offsets from the point, then the camera yaw. For example, 1,2,3,90 puts the
        // camera 1 forward, 2 up and 3 right with a yaw of 90. An empty value uses -1.5, 0.6 and
        // 0.35 with a yaw of 0.
        if (!string.IsNullOrEmpty(levelInfo.levelBase.camFixPos))
        {
            string[] camFixPos = levelInfo.levelBase.camFixPos.Split(',');
            movePos = curLevelPoint.position + Vector3.forward * float.Parse(camFixPos[0], CultureInfo.InvariantCulture) + Vector3.up * float.Parse(camFixPos[1], CultureInfo.InvariantCulture) + Vector3.right * float.Parse(camFixPos[2], CultureInfo.InvariantCulture);
            camRotY = float.Parse(camFixPos[3], CultureInfo.InvariantCulture);
        }
        else
        {
            movePos = curLevelPoint.position + Vector3.forward * -1.5f + Vector3.up * 0.6f + Vector3.right * 0.35f;
        }
        levelSceneCam.transform.DOMove(movePos, 0.5f).SetEase(Ease.Linear);
        levelSceneCam.transform.DORotateQuaternion(Quaternion.Euler(new Vector3(10f, camRotY, 0f)), 0.5f).SetEase(Ease.Linear);

        // The rabbit's rotation is saved first, then the rabbit turns at its own height toward the
        // camera's destination.
        movePos.y = _rabbitController.transform.position.y;
        _rabbitOldRotate = _rabbitController.transform.rotation;
        _rabbitController.transform.LookAt(movePos);
    }

    public void ResetLevelSceneCam()
    {
        // Undoes MoveLevelSceneCam: the camera tweens back to its Start pose over 0.5 s and the
        // rabbit gets its saved rotation at once.
        levelSceneCam.transform.DOMove(_camOldPos, 0.5f).SetEase(Ease.Linear);
        levelSceneCam.transform.DORotateQuaternion(_camOldRotate, 0.5f).SetEase(Ease.Linear);
        _rabbitController.transform.rotation = _rabbitOldRotate;
    }

    public bool IsLevelSceneShow()
    {
        // True only when a chapter has been entered and its scene object is still active;
        // ExitLevelScene deactivates it.
        if (_curSceneChapter != null && _curSceneChapter.gameObject.activeSelf)
        {
            return true;
        }
        return false;
    }

	public void EnterLevelScene(int chapterId = 0, int levelId = 0)
    {
        // A chapterId of 0 keeps the current chapter, and any other id makes that chapter current.
        // A levelId of 0 only places the rabbit; any other id teleports it to that level's point.
        LevelInfoController levelController = LevelInfoController.Instance;
        ChapterInfo chapterInfo;
        if (chapterId == 0)
        {
            chapterInfo = levelController.curChapter;
        }
        else
        {
            chapterInfo = levelController.GetChapterInfo(chapterId);
            levelController.curChapter = chapterInfo;
        }
        // The home view is hidden and the cameras are swapped before the chapter is shown.
        home3D.HideSelf();
        homeCam.gameObject.SetActive(false);
        levelSceneCam.gameObject.SetActive(true);

        //加载基础场景资源 

        if (!_sceneChapterDict.ContainsKey(chapterInfo.chapterId))
        {
            // The first visit instantiates the chapter prefab and records its id in both the
            // dictionary and the load-order list. Later visits reactivate the cached instance.
            UnityEngine.Object chapterObj = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("LevelScene/" + chapterInfo.chapterData.chapterScene,true);
            GameObject scene = UnityEngine.Object.Instantiate(chapterObj) as GameObject;
            _curSceneChapter = scene.GetComponent<SceneChapter>();
            _sceneChapterDict.Add(chapterInfo.chapterId, _curSceneChapter);
            _sceneKeyList.Add(chapterInfo.chapterId);
        }
        else
        {
            _curSceneChapter = _sceneChapterDict[chapterInfo.chapterId];
            _curSceneChapter.gameObject.SetActive(true);
        }
        _curSceneChapter.Show();
        

        //设置场景信息
        if (chapterInfo.chapterData.fogColor == "-1")
        {
            RenderSettings.fog = false;
        }
        else
        {
            RenderSettings.fog = true;
            RenderSettings.fogMode = (FogMode)chapterInfo.chapterData.fogType;
            RenderSettings.fogColor = BpUtil.GetColorWithRGBA(chapterInfo.chapterData.fogColor);
            RenderSettings.fogDensity = (float)chapterInfo.chapterData.fogDensity;
        }
        RenderSettings.ambientLight = BpUtil.GetColorWithRGBA(chapterInfo.chapterData.ambientLight);

        //设置贴图
        int lightmapCount = chapterInfo.chapterData.lightmapCount;
        // One far lightmap per chapter is loaded on the first visit and reused afterwards.
        if (!_sceneLightMapDict.ContainsKey(chapterInfo.chapterId))
        {
            LightmapData[] ld = new LightmapData[1];
            LightmapData item0 = new LightmapData();
            item0.lightmapFar = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(chapterInfo.chapterData.lightmapName,true) as Texture2D;
            ld[0] = item0;
            _sceneLightMapDict.Add(chapterInfo.chapterId, ld);
            LightmapSettings.lightmaps = ld;
        }
        else
        {
            LightmapSettings.lightmaps = _sceneLightMapDict[chapterInfo.chapterId];
        }
        
        
        //清理资源
        if (_sceneKeyList.Count > 3)
        {
            int lastChapterId = _sceneKeyList[0];
            _sceneKeyList.RemoveAt(0);
            GameObject self = _sceneChapterDict[lastChapterId].gameObject;
            UnityEngine.Object.DestroyImmediate(self);
            _sceneChapterDict.Remove(lastChapterId);

            LightmapData[] ld = _sceneLightMapDict[lastChapterId];
            Resources.UnloadAsset(ld[0].lightmapFar);
            _sceneLightMapDict.Remove(lastChapterId);
        }

        //初始化选中关卡位置
        int avId = GameManager._Player.GetOnRaceAv();
        _rabbitController = ModelObjectController.Instance.LoadRabbitAvModel(avId);
        _curPointIndex = chapterInfo.standLevelPointIndex;
        Transform curLevelPoint;
        // The rabbit starts at the chapter's start point when it has no standing point, or when
        // the chapter is finished and no chapter was just unlocked. In those cases the stored
        // standing index is reset to -1 as well.
        if (_curPointIndex == -1
            || (chapterInfo.isFinish && levelController.justUnlockChapterId == 0))
        {
            curLevelPoint = _curSceneChapter.startLevelPoint.gameObject.transform;
            _curPointIndex = -1;
            chapterInfo.standLevelPointIndex = -1;
        }
        else
        {
            LevelPoint levelPoint = _curSceneChapter.GetLevelPoint(_curPointIndex);
            curLevelPoint = levelPoint.gameObject.transform;
            levelPoint.MoveEvaUp(0f);
        }

        //boss飞行动画初始化
        if (_curSceneChapter.IsNeedBossMove())
        {
            DoBossMoveCoroutine();
        }
        else
        {
            // When the next level has no stars yet, the player's talk bubble and the boss bubble
            // show for the level the rabbit stands on. Otherwise the boss bubble is hidden.
            if (_curPointIndex != -1)
            { 
                LevelInfo curLevelInfo = LevelInfoController.Instance.curChapter.GetLevelInfoWithIndex(_curPointIndex+1);
                LevelInfo lastLevelInfo = LevelInfoController.Instance.curChapter.GetLevelInfoWithIndex(_curPointIndex);
                if (curLevelInfo != null && curLevelInfo.NowStar == 0)
                {
                    _rabbitController.ShowBubbleTalk4Player(lastLevelInfo);
                    _curSceneChapter.ShowBossBubble(lastLevelInfo.levelId, true);
                }
                else
                {
                    _curSceneChapter.ShowBossBubble(0, false);
                }
            }
        }

        //fix高度problem and eva animation problem
        if (levelId == 0)
        {
            // With no levelId, the rabbit falls onto its standing point raised by _fixedHeight.
            _rabbitController.Fall2TargetPos(curLevelPoint.position + new Vector3(0, _fixedHeight, 0));
        }
        else
        {
            LevelInfo levelInfo = LevelInfoController.Instance.GetLevelInfo(levelId);
            LevelPoint levelPoint = _curSceneChapter.GetLevelPoint(levelInfo.levelIndex - 1);
            // Levels map to points by levelIndex minus one. The rabbit is set down first only when
            // it already stands on that point, and OnLevelPointClick then handles it as a tap on
            // the current point.
            if (levelInfo.levelIndex - 1 == _curPointIndex)
            {
                _rabbitController.Fall2TargetPos(curLevelPoint.position + new Vector3(0, _fixedHeight, 0));
            }
            OnLevelPointClick(levelPoint.gameObject.name, true);
        }

        //Turn to
        Transform turnToGo = _curSceneChapter.GetLevelPointTrans(_curPointIndex + 1);
        // The rabbit turns toward the next point, keeping its own height, if that point exists.
        if (turnToGo != null)
        {
            Vector3 lookPos = turnToGo.position;
            lookPos.y = _rabbitController.transform.position.y;
            _rabbitController.transform.LookAt(lookPos);
        }

        //解锁从这个地方开始
        if (_curSceneChapter.HasJustUnlockLevelPoint())
        {
            DoUnlockLevelPointCoroutine(false);
        }
        //处理最新解锁的关卡
        if (levelController.curChapter.IsLastLevelUnlocked())
        {
            UILevelMapExcute.getInstance().HideUnlockLevelPoint();
        }
        else
        {
            Transform targetLevelPoint = _curSceneChapter.GetLastLevelPoint();
            Vector2 v2 = levelSceneCam.WorldToViewportPoint(targetLevelPoint.position);
            //总星级
            int totalStar = levelController.totalStar;
            UILevelMapExcute.getInstance().ShowLevelPoint(v2, totalStar, levelController.curChapter.regionData.regionLevelStar);
        }

        
        if (levelController.curChapter.isGotTreasure)
        {
            UILevelMapExcute.getInstance().HideTreasurePoint();
            _curSceneChapter.OpenTreasureBox();
        }
        else
        {
            // The box plays its idle animation once the collected count reaches the needed count,
            // for example 6 of 6. While the treasure has not been taken, the UI marker shows both
            // counts.
            if (chapterInfo.evaSCount >= chapterInfo.needSCount)
            {
                _curSceneChapter.PlayTreasureBoxIdle();
            }
            Transform treasurePoint = _curSceneChapter.treasureBoxGo.transform;
            Vector2 v2 = levelSceneCam.WorldToViewportPoint(treasurePoint.position);
            UILevelMapExcute.getInstance().ShowTreasurePoint(v2, chapterInfo.evaSCount, chapterInfo.needSCount);
        }
        _isMoving = false;

        UILevelMapExcute.getInstance().MoveMaskCenter2Up();
        // Rabbit hits are disabled on the map; ExitLevelScene enables them again on the current
        // model.
        _rabbitController.DisableHit();
    }

    public void ExitLevelScene()
    {
        // The chapter is hidden but stays cached, so entering it again only reactivates it.
        if (_curSceneChapter != null)
        {
            _curSceneChapter.Hide();
            _curSceneChapter.gameObject.SetActive(false);
        }
        homeCam.gameObject.SetActive(true);
        levelSceneCam.gameObject.SetActive(false);

        if (_seq != null)
        {
            // Killing the walk and stopping the teleport keep them from calling FinishRabbitAct
            // after the map has been left.
            _seq.Kill();
            _seq = null;
        }
        if (_teleportCoroutine != null)
        {
            StopCoroutine(_teleportCoroutine);
            _teleportCoroutine = null;
        }

        // The home camera pose is restored and the view states are cleared before the home is
        // rebuilt.
        _homeRabbitPos = HomeRabbitPos.None;
        _homeCamPos = HomeCamPos.None;
        homeCam.transform.position = _homeCamOldPos;
        homeCam.transform.localRotation = _homeCamOldRotation;
        EnterHomeScene();
        ModelObjectController.Instance.GetCurrent().EnableHit();
    }

    public void DoBossMoveCoroutine() {
        StartCoroutine(BossMoveCoroutine());
    }

    private IEnumerator BossMoveCoroutine()
    {
        
        yield return new WaitForSeconds(0.5f);
        // After 0.5 s, a flying boss hides its bubble and waits 4 s more before moving to its next
        // position. Otherwise it moves at once.
        if (_curSceneChapter.IsBossFly())
        {
            _curSceneChapter.ShowBossBubble(-1, false);
            yield return new WaitForSeconds(4f);
            _curSceneChapter.BossNextPos();
        }
        else
        {
            _curSceneChapter.BossNextPos();
        }
        
    }

    public void DoUnlockLevelPointCoroutine(bool isLast = false)
    {
        StartCoroutine(UnlockLevelPointCoroutine(isLast));
    }

    private IEnumerator UnlockLevelPointCoroutine(bool isLast)
    {
        // Each step of the unlock is staggered: 0.5 s, then, if a point is pending, 0.5 s, the
        // unlock sound, another 0.5 s and the unlock, about 1.5 s in all. isLast also hides the UI
        // unlock marker.
        yield return new WaitForSeconds(0.5f);
        LevelPoint levelPoint = _curSceneChapter.GetJustUnlockLevelPoint();
        if (levelPoint != null)
        {
            yield return new WaitForSeconds(0.5f);
            AudioManager.GetInstance().Play2DEffect(SoundConstant.EFFECT_OPEN_LEVEL);
            yield return new WaitForSeconds(0.5f);
            _curSceneChapter.UnlockJustUnlockLevelPoint();
            if (isLast)
            {
                UILevelMapExcute.getInstance().HideUnlockLevelPoint();
            }
        }
        
    }

    public void SetJustUnlockLevel(int levelIndex)
    {
        _curSceneChapter.SetJustUnlockLevel(levelIndex);
    }

    public void PlayTreasureBoxOpen()
    {
        _curSceneChapter.PlayTreasureBoxOpen();
    }

    private IEnumerator TeleportRabbit()
    {

        // Sequence of the teleport: out effect, 0.6 s wait, jump to _fixedHeight above the target,
        // in effect with 0.3 s, then a 0.8 s wait before FinishRabbitAct. _curPointIndex is not
        // updated yet at this point, so the rabbit faces the point after the one it left.
        _rabbitController.Teleport(true);
        yield return new WaitForSeconds(0.6f);
        LevelPoint levelPoint = _curSceneChapter.GetLevelPoint(_targetPointIndex);
        Vector3 targetPos = levelPoint.transform.position + new Vector3(0, _fixedHeight, 0);
        _rabbitController.transform.position = targetPos;
        Transform turnToGo = _curSceneChapter.GetLevelPointTrans(_curPointIndex + 1);
        if (turnToGo != null)
        {
            Vector3 lookPos = turnToGo.position;
            lookPos.y = _rabbitController.transform.position.y;
            _rabbitController.transform.LookAt(lookPos);
        }
        levelPoint.MoveEvaUp(0f);
        _rabbitController.Teleport(false, 0.3f);
        yield return new WaitForSeconds(0.8f);

        FinishRabbitAct();
    }


    public LevelPoint GetLevelPoint(int index)
    {
        return _curSceneChapter.GetLevelPoint(index);
    }


    public void HighlightLevelPoint(int levelId)
    {
        // Levels map to points by levelIndex minus one. Moving the point to the Guide3D layer and
        // sending its transform marks it for the guide, and ResetLevelPoint puts it back on UI3D.
        LevelInfo li = LevelInfoController.Instance.GetLevelInfo(levelId);
        LevelPoint lp = _curSceneChapter.GetLevelPoint(li.levelIndex - 1); 
        BpUtil.SetLayerRecursively(lp.gameObject, LayerMask.NameToLayer("Guide3D"));
        GuideEventSender.SendGuideWidgetSettleEvt(lp.transform);
    }

    public void ResetLevelPoint(Transform lpTrans)
    {
        BpUtil.SetLayerRecursively(lpTrans.gameObject, LayerMask.NameToLayer("UI3D"));
    }

    public void HighlightBgButton(string buttonName)
    {
        // GameObject.Find looks up the button by name among active objects only. It then gets the
        // same layer swap as a level point, and ResetBgButton reverses it.
        GameObject button = GameObject.Find(buttonName);
        BpUtil.SetLayerRecursively(button.gameObject, LayerMask.NameToLayer("Guide3D"));
        GuideEventSender.SendGuideWidgetSettleEvt(button.transform);
    }

    public void ResetBgButton(Transform button)
    {
        BpUtil.SetLayerRecursively(button.gameObject, LayerMask.NameToLayer("UI3D"));
    }


    public void SetSystemUnlockState(SystemOpenEventType type, bool gray)
    {
        // Only the GVG type has a 3D item here; other types are ignored, as they are in
        // ShowUnlockEfx.
        if (type == SystemOpenEventType.GVG)
        {
            gvgUnlock3DItem.InitUnlock(gray);
        }
    }

    public void ShowUnlockEfx(SystemOpenEventType type)
    {

        if (type == SystemOpenEventType.GVG)
        {
            gvgUnlock3DItem.ShowUnlock();
        }
    }

    /// <summary>
    /// Boss sequence kept so a replay or CloseHomeBoos can kill the run in progress.
    /// </summary>
    Sequence bossSeq;

    public void PlayHomeBossAni()
    {
        PlayerControllerSimple bossModel = UI3dModelManager.GetInstance().GetHomeBossModel();
        Vector3 srcPos = home3D.boosFlyStartPoint.position;
        Vector3 destPos = home3D.boosFlyStayPoint.position;

        // Without a boss model nothing is played. The full run takes 6.5 s: a 3 s flight in, a 2 s
        // bob and a 1.5 s flight out along the path.
        if (bossModel)
        {
            Transform bossTrans = bossModel.transform;
            bossTrans.localScale = new Vector3(3f, 3f, 3f);
            // Killing earlier tweens and the old sequence before placing the boss at srcPos lets a
            // replay start cleanly from the beginning.
            bossTrans.DOKill();

            // 播放安静效果 兔子飞入
            bossTrans.position = srcPos;
            bossModel.Visible(true);
            if (bossSeq != null) {
                bossSeq.Kill();
            }
            bossSeq = DOTween.Sequence();
            bossSeq.Append(bossTrans.DOLookAt(destPos, 0f));
            // Insert at 0 runs the 3 s move alongside the instant look-at, so the appended
            // callback fires when the flight ends.
            bossSeq.Insert(0, bossTrans.DOMove(destPos, 3f).OnStart(bossModel.BossNitro));
            bossSeq.AppendCallback(() => {
                //对家园兔子的动作进行切换处理
                bossModel.BossIdle();
                bossModel.ani.SetTrigger("idleTrigger");
                bossTrans.DORotate(home3D.boosFlyStayPoint.eulerAngles, 0.5f);
            });
            // 偷瞄一眼镜头　浮动
            float _h = bossTrans.localPosition.y;
            // The boss bobs 0.3 up over 0.5 s, down to 0.3 below _h over 1 s, then back to _h over
            // 0.5 s.
            bossSeq.Append(bossTrans.DOLocalMoveY(_h + 0.3f, 0.5f));
            bossSeq.Append(bossTrans.DOLocalMoveY(_h - 0.3f, 1f));
            bossSeq.Append(bossTrans.DOLocalMoveY(_h, 0.5f).SetEase(Ease.Linear));

            // 飞镖射出
            Vector3[] vec3Arr = new Vector3[home3D.bossFlyPathPointArr.Length];
            for (int i = 0; i < home3D.bossFlyPathPointArr.Length; ++i) {
                vec3Arr[i] = home3D.bossFlyPathPointArr[i].position;
            }
            
            // At each waypoint the boss turns toward the next one over 0.5 s. The last waypoint
            // has no successor, so no turn starts there.
            bossSeq.Append(bossTrans.DOPath(vec3Arr, 1.5f, PathType.CatmullRom, PathMode.Full3D, 10).OnWaypointChange(i => { int nIdx = i + 1; if (nIdx < vec3Arr.Length) { bossTrans.DOLookAt(vec3Arr[nIdx], 0.5f).SetEase(Ease.OutQuad); } }).SetEase(Ease.InCirc).OnStart(bossModel.BossNitro));
            bossSeq.AppendCallback(() => { bossModel.StopNitroAct(); bossModel.Visible(false); });
        }
    }


    public void CloseHomeBoos()
    {
        // Kills the sequence and any tweens on the boss transform, then hides the boss.
        if (bossSeq != null) {
            bossSeq.Kill();
        }
        var bossModel = UI3dModelManager.GetInstance().GetHomeBossModel();
        bossModel.transform.DOKill();
        bossModel.Visible(false);
    }

}
