/*
 * Holds the state of the current race as a scene singleton: the RaceInfo built from level config,
 * the racers split into the local player and opponents, the GvG racers with their team scores, and
 * the pause state through Time.timeScale. InitRaceData sets up a race by clearing the racers and
 * building a fresh RaceInfo, and AddRacePlayer then registers each racer; InitDummyData does both
 * for a debug scene, and InitRaceDataWithSri restores a saved race. During PVP it tells the server
 * the scene is loaded and starts the countdown when the PVP_START notification arrives. PauseRace
 * stops time at once, while a guide pause eases the time scale down to zero over fixed steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaceManager : SingletonBase<RaceManager>
{
    /// <summary>
    /// AddRacePlayer sets this from the entry with isPlayer true; a later local player replaces it.
    /// </summary>
    public RacePlayerInfo yourRacePlayerInfo;

    public List<RacePlayerInfo> racePlayerList = new List<RacePlayerInfo>();

    /// <summary>
    /// Keyed by playerId; AddRacePlayer throws on a duplicate id.
    /// </summary>
    public Dictionary<string, RacePlayerInfo> racePlayerDict = new Dictionary<string, RacePlayerInfo>();

    public List<RacePlayerInfo> racePlayerOppList = new List<RacePlayerInfo>();

    public RacePlayerSimpleInfo yourRacePlayerSimpleInfo;
    
    /// <summary>
    /// GvG racers are kept apart from racePlayerList, and InitRaceData does not clear them.
    /// </summary>
    public List<RacePlayerSimpleInfo> racePlayerGvGList = new List<RacePlayerSimpleInfo>();

    public Dictionary<string, RacePlayerSimpleInfo> racePlayerGvGDict = new Dictionary<string, RacePlayerSimpleInfo>();

    public RaceInfo raceInfo = new RaceInfo();

    public SerializeRaceInfo serializeRaceInfo;

    public bool isPause4UI;

    public bool isPause;

    /// <summary>
    /// PauseRace4Guide sets this to slow time in FixedUpdate; only the immediate branch of
    /// ResumeRace clears it.
    /// </summary>
    private bool _isPause4Guide;

    public RaceManager()
    {
    }

    private void Awake()
    {
        // Observers are added in Awake and removed in OnDestroy, so notifications stop when this
        // object is destroyed.
        SingletonBase<NotificationDelegateCenter>.getInstance().AddObserver(CmdMessage.getCmd(CmdConstant.PVP_SCENE_LOADED), OnPVPSceneLoaded);
        SingletonBase<NotificationDelegateCenter>.getInstance().AddObserver(CmdMessage.getCmd(CmdConstant.PVP_START), OnPVPStart);
    }

    private void OnDestroy()
    {
        // Skips the removal when the notification center has no instance, so getInstance is not
        // called in that case.
        if(Singleton.IsCreatedInstance("NotificationDelegateCenter"))
        {
            SingletonBase<NotificationDelegateCenter>.getInstance().RemoveObserver(CmdMessage.getCmd(CmdConstant.PVP_SCENE_LOADED), OnPVPSceneLoaded);
            SingletonBase<NotificationDelegateCenter>.getInstance().RemoveObserver(CmdMessage.getCmd(CmdConstant.PVP_START), OnPVPStart);
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    private void FixedUpdate()
    {
        if (_isPause4Guide)
        {
            // Each call lowers timeScale by three times the fixed step: with fixedDeltaTime 0.02
            // it drops 0.06 per step and passes zero on the 17th step, where PauseRace sets it to
            // exactly 0.
            float timeScale = Time.timeScale;
            timeScale -= Time.fixedDeltaTime * 3;
            if(timeScale <= 0)
            {
                PauseRace(false);
            }
            else
            {
                Time.timeScale = timeScale;
            }
            
        }
    }

    public void ChangeToPVPRace()
    {
        StartCoroutine(DoChangeToRace());
    }

    IEnumerator DoChangeToRace()
    {
        // WaitForSeconds counts scaled time, so the 3-second delay stretches while timeScale is
        // below 1.
        yield return new WaitForSeconds(3f);
        GameManager.ChangeScene(GameStateType.GameFight);
    }

    public void InitDummyData(RaceSceneDebug raceSceneDebug)
    {
        int levelId = raceSceneDebug.levelId;
        if (levelId > 0)//Level
        {
            DataLevel dataLevel = ConfigDataModel.getInstance().GetLevelInfo(levelId);
            if (dataLevel.levelType == 1 || dataLevel.levelType == 2)//pve
            {
                // Positive ids are config levels; levelType 1 or 2 is PVE, and any other type is
                // treated as Ladder.
                InitRaceData(1, levelId, RaceType.PVE);
            }
            else//ladder
            {
                InitRaceData(1, levelId, RaceType.Ladder);
            }

            // Set after InitRaceData because that call replaces raceInfo.
            raceInfo.dataLevel.levelDamageFactor = raceSceneDebug.levelDamageFactor;
        }
        else//distance
        {
            // Endless races skip InitLevelData, so the waypoint and scene id are chosen here from
            // the id; 0, -1 and ids below -5 all take the last branch.
            InitRaceData(1, levelId, RaceType.Endless);
            if(levelId == -3)
            {
                raceInfo.waypointName = "Waypoints_F1";
                raceInfo.sceneResId = 120;
            }
            else if (levelId == -2)
            {
                raceInfo.waypointName = "Waypoints_I1";
                raceInfo.sceneResId = 110;
            }
            else if (levelId == -4)
            {
                raceInfo.waypointName = "Waypoints_C1";
                raceInfo.sceneResId = 130;
            }
            else if (levelId == -5)
            {
                raceInfo.waypointName = "Waypoints_D1-1_99";
                raceInfo.sceneResId = 100;

            }
            else
            {
                raceInfo.waypointName = "Waypoints_D3";
                raceInfo.sceneResId = 101;
            }
            raceInfo.InitEndlessWpMark();
        }
        if (raceSceneDebug.isRecord)
        {

            // Record mode always makes two racers from the first rabbit entry: the local player on
            // track 1 and an opponent on track 2.
            RaceSceneDebug.DummyRabbitInfo debugRabbitInfo = raceSceneDebug.rabbitArr[0];
            AddDummyRacePlayer("joker", "joker_921", 1, debugRabbitInfo, true);
            AddDummyRacePlayer("batman", "batman_921", 2, debugRabbitInfo, false);
        }
        else
        {
            for (int i = 0; i < raceSceneDebug.rabbitArr.Length; i++)
            {
                RaceSceneDebug.DummyRabbitInfo debugRabbitInfo = raceSceneDebug.rabbitArr[i];
                bool isPlayer = false;
                if (i == 0)
                {
                    isPlayer = true;
                }
                // Entry 0 is the local player, and track ids start at 1, so entry i runs on track
                // i + 1.
                AddDummyRacePlayer("p" + i, "player_" + i, i + 1, debugRabbitInfo, isPlayer);
            }
        }
    }

    public void InitRaceData(int raceId , int levelId, RaceType raceType, string roomId = null)
    {
        // Clears the regular racer collections but not yourRacePlayerInfo or the GvG collections.
        racePlayerList.Clear();
        racePlayerDict.Clear();
        racePlayerOppList.Clear();

        raceInfo = new RaceInfo();
        raceInfo.raceId = raceId;
        raceInfo.raceType = raceType;
        raceInfo.pvpRoomId = roomId;

        // Endless and any other race type get no level data from config.
        if (raceType == RaceType.PVE || raceType == RaceType.PVP || raceType == RaceType.Ladder || raceType == RaceType.ShowLevel || raceType == RaceType.GVG)
        {
            InitLevelData(levelId);
        }
    }

    public void InitRaceDataWithSri(SerializeRaceInfo sri)
    {
        serializeRaceInfo = sri;
        // Uses the saved RaceInfo as-is and marks it as resumed; the racer collections are not
        // cleared first.
        raceInfo = sri.raceInfo;
        raceInfo.isResume = true;
        raceInfo.Init4Serialize();
        AddRacePlayer(sri.racePlayerInfo);
    }

    public void InitLevelData(int levelId)
    {
        DataLevel dataLevel = ConfigDataModel.getInstance().GetLevelInfo(levelId);
        // An unknown level id leaves raceInfo without level data and raises no error.
        if (dataLevel != null)
        {
            raceInfo.ProcessLevelData(dataLevel);
            raceInfo.waypointName = dataLevel.levelWp;
            raceInfo.levelObstacle = dataLevel.levelObstacle;
            raceInfo.sceneResId = dataLevel.levelSceneResId;
        }
    }

    public void AddDummyRacePlayer(string playerName, string playerId, int trackId, RaceSceneDebug.DummyRabbitInfo debugRabbitInfo, bool isPlayer)
    {
        RacePlayerInfo racePlayerInfo = new RacePlayerInfo();
        racePlayerInfo.InitDummyData(debugRabbitInfo);
        racePlayerInfo.playerName = playerName;
        racePlayerInfo.playerId = playerId;
        racePlayerInfo.trackId = trackId;
        racePlayerInfo.isPlayer = isPlayer;
        AddRacePlayer(racePlayerInfo);
    }

    public void AddRacePlayer(RacePlayerInfo racePlayerInfo)
    {
        racePlayerList.Add(racePlayerInfo);
        racePlayerDict.Add(racePlayerInfo.playerId, racePlayerInfo);
        if (racePlayerInfo.isPlayer)
        {
            yourRacePlayerInfo = racePlayerInfo;
        }
        else
        {
            racePlayerOppList.Add(racePlayerInfo);
        }
        // Recomputed after every add, so it counts the local player and the opponents together.
        raceInfo.totalPlayerCount = racePlayerList.Count;
    }

    /// <summary>
    /// 通知服务器赛道已经加载完毕
    /// </summary>
    public void RaceSceneLoaded()
    {
        ByteMessage message = new ByteMessage(CmdConstant.PVP_SCENE_LOADED);
        // Reads the room id through the singleton and sends it with the scene-loaded command.
        message.writeString(SingletonBase<RaceManager>.getInstance().raceInfo.pvpRoomId);
        SingletonBase<SocketClient>.GetInstance().SendMessage(message);
    }

    /// <summary>
    /// 服务器通知赛道加载完毕
    /// </summary>
    public void OnPVPSceneLoaded(Notification notify)
    {

    }

    /// <summary>
    /// 开始PVP
    /// </summary>
    public void OnPVPStart(Notification notify)
    {
        RaceScene.getInstance().StartCountDown();
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public void PauseRace(bool isUI)
    {
        // timeScale 0 stops scaled time; isPause4UI is raised only for pauses that come from the
        // UI.
        Time.timeScale = 0;
        isPause = true;
        if(isUI)
        {
            isPause4UI = true;
        }
    }

    /// <summary>
    /// 新手暂停
    /// </summary>
    public void PauseRace4Guide(bool isPauseNow = false)
    {
        // isPauseNow stops time at once; otherwise FixedUpdate slows it to zero.
        if(isPauseNow)
        {
            PauseRace(false);
        }
        else
        {
            _isPause4Guide = true;
        }
        
    }

    public void PauseRace4App()
    {
        // On an app pause, only a race that is Racing and not in the guide is paused, through the
        // same path as the pause button.
        if (!GuideManager.getInstance().isInGuide && raceInfo.raceState == RaceState.Racing)
        {
            RaceScene.getInstance().StopCountDown4Resume();
            UIRacePlayerController.Instance.OnBtnPauseClick();
        }
    }

    /// <summary>
    /// 继续
    /// </summary>
    public void ResumeRace(bool isGuide = false)
    {
        // A Racing, non-guide resume goes through RaceScene's countdown; every other case restores
        // time at once and ends any guide slowdown.
        if (!isGuide && raceInfo.raceState == RaceState.Racing)
        {
            RaceScene.getInstance().CountDown4Resume();
        }
        else
        {
            Time.timeScale = 1;
            isPause = false;
            _isPause4Guide = false;
        }
    }

    public void ResumeUI()
    {
        // Restores normal time but leaves isPause true.
        Time.timeScale = 1;
        isPause = true;
    }

    public void UpdatePVPResult()
    {
        for (int i = 0; i < racePlayerList.Count; ++i)
        {
            RacePlayerInfo racePlayerInfo = racePlayerList[i];
            // Each entry's win flag comes from raceInfo.isWin: the local player gets that value
            // and every other racer gets the opposite.
            if (raceInfo.isWin)
            {
                if (racePlayerInfo.isPlayer)
                {
                    racePlayerInfo.isWin = true;
                }
                else
                {
                    racePlayerInfo.isWin = false;
                }
            }
            else
            {
                if (racePlayerInfo.isPlayer)
                {
                    racePlayerInfo.isWin = false;
                }
                else
                {
                    racePlayerInfo.isWin = true;
                }
            }
        }

        raceInfo.isGotRaceResult = true;

    }

    public void AddRacePlayerSimpleInfo(RacePlayerSimpleInfo simpleInfo)
    {
        racePlayerGvGList.Add(simpleInfo);
        racePlayerGvGDict.Add(simpleInfo.playerId, simpleInfo);
        if (simpleInfo.isPlayer)
        {
            yourRacePlayerSimpleInfo = simpleInfo;
        }
    }

    public RacePlayerSimpleInfo GetRacePlayerSimpleInfo(string playerId)
    {
        // Returns null for an unknown playerId.
        if (racePlayerGvGDict.ContainsKey(playerId))
        {
            return racePlayerGvGDict[playerId];
        }

        return null;
    }

    public void ProcessGvGScore(float deltaTime, out int playerSideScore, out int oppSideScore)
    {
        playerSideScore = 0;
        oppSideScore = 0;
        for (int i = 0, iMax = racePlayerGvGList.Count; i < iMax; i++)
        {
            RacePlayerSimpleInfo info = racePlayerGvGList[i];
            // Unfinished robots gain score for the elapsed deltaTime; the scores of other racers
            // are not changed here.
            if (info.isRobot && !info.isFinish)
            {
                info.AddScore(deltaTime);
            }

            // Sides are judged against yourRacePlayerSimpleInfo, which AddRacePlayerSimpleInfo
            // must have set first.
            if (info.teamType == yourRacePlayerSimpleInfo.teamType)
            {
                playerSideScore += info.score.GetValue();
            }
            else
            {
                oppSideScore += info.score.GetValue();
            }
        }

        racePlayerGvGList.Sort(CompareCmd.DoCompare);

        for (int i = 0, iMax = racePlayerGvGList.Count; i < iMax; i++)
        {
            RacePlayerSimpleInfo info = racePlayerGvGList[i];
            // Ranks count down from the list size: with 4 racers the first sorted entry gets rank
            // 4 and the last gets rank 1.
            info.rank = iMax - i;
        }
    }
}
