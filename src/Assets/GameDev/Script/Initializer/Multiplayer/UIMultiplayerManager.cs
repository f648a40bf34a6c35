/// <summary>
/// 多人游戏管理器
/// </summary>
public class UIMultiplayerManager : SingletonBase<UIMultiplayerManager>
{
    public System.DateTime roomStartTime;           // 房间开始计时
    public bool hasReward;                          // 有奖励可领取
    public int seasonId;                            // 军团联赛ID
    public int raceLevelId;                         // 赛道配置ID
    public string groupId;                          // 组队ID
    public bool isFinish;                           // 是否已完成比赛
    public bool isWin;                              // 是否获胜
    public bool isGameStart;                        // 开始第1首歌
    public int curDiamondInWeek;                    // (仅比赛结算后，本周超出代币上限时5)(本周已获得代币数量)
    public int maxDiamondInWeek;                    // 本周代币获取上限数量
    public int curBadgeInWeek;                      // (仅比赛结算后，本周超出徽章上限时5)(本周已获得徽章数量)
    public int maxBadgeInWeek;                      // 本周徽章获取上限数量
    public int raceTimes;                           // 开始次数

    public RankDivision division = new RankDivision();                  // 玩家段位

    public System.Collections.Generic.Queue<string> rewardLogIdQueue = new System.Collections.Generic.Queue<string>();      // 奖励列表
    /// <summary>
    /// Holds at most one pending {old, new} division pair, because AddEfx clears the queue before
    /// each enqueue.
    /// </summary>
    private System.Collections.Generic.Queue<int[]> efxQueue = new System.Collections.Generic.Queue<int[]>();                  // 段位变动列表
    
    public ItemInfosBase<MultiplayerFriendInfo> friendInfos = new ItemInfosBase<MultiplayerFriendInfo>();                      // 好友列表
    public ItemInfosBase<MultiplayerRecordInfo> recordInfos = new ItemInfosBase<MultiplayerRecordInfo>();                      // 历史战绩列表

    /// <summary>
    /// Indexed by seat minus one, so six seats numbered 1 to 6; empty seats stay null, and
    /// allReady, GetUserInfo and the score updates all test for null.
    /// </summary>
    private MultiplayerUserInfo[] userInfoList = new MultiplayerUserInfo[6];                                    // 玩家信息
    /// <summary>
    /// Static accessor that returns the same singleton instance as getInstance.
    /// </summary>
    public static UIMultiplayerManager getInstanceLua()
    {
        return SingletonBase<UIMultiplayerManager>.getInstance();
    }

    /// <summary>
    /// True for the first three races (raceTimes 0, 1 or 2); GetWaitTime reports zero while it
    /// holds.
    /// </summary>
    public bool IsGuideState()
    {
        return raceTimes <= 2;
    }

    private int blueTotalScore;
    private int redTotalScore;
    /// <summary>
    /// Set only by SetFinishScore, which maps the winner and loser scores to blue and red according
    /// to which side won.
    /// </summary>
    public int BlueTotalScore
    {
        get
        {
            return blueTotalScore;
        }
    }
    public int RedTotalScore
    {
        get
        {
            return redTotalScore;
        }
    }

    /// <summary>
    /// Clears only the per-race flags; division, seats and queues keep their values.
    /// </summary>
    public void RestState()
    {
        this.isWin = false;
        this.isFinish = false;
        this.isGameStart = false;
    }

    /// <summary>
    /// Empties all six seats in place, so an array already handed out by GetReadyUser sees the
    /// cleared slots.
    /// </summary>
    public void RestUserInfo()
    {
        for (int i = 0; i < userInfoList.Length; i++)
        {
            this.userInfoList[i] = null;
        }
    }

    /// <summary>
    /// Seats are 1-based: seat 1 fills index 0 and seat 6 fills index 5; a seat outside 1 to 6
    /// throws IndexOutOfRangeException, and a second user on the same seat replaces the first.
    /// </summary>
    public void AddUser(MultiplayerUserInfo info)
    {
        this.userInfoList[info.seat - 1] = info;
    }

    public bool IsBlue()
    {
        // Returns false when the local player has no seat.
        MultiplayerUserInfo info = GetUserInfo(GameManager._Player.PlayerId);
        return info != null ? info.IsBlue() : false;
    }

    /// <summary>
    /// True only when all six seats are filled.
    /// </summary>
    public bool allReady()
    {
        foreach (MultiplayerUserInfo info in userInfoList)
        {
            if (info == null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the live array, not a copy, so callers see later seat changes and must expect nulls.
    /// </summary>
    public MultiplayerUserInfo[] GetReadyUser()
    {
        return this.userInfoList;
    }

    public MultiplayerUserInfo GetUserInfo(string uid)
    {
        foreach (MultiplayerUserInfo info in userInfoList)
        {
            if (info != null && info.uid == uid)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// Updates the scoreboard of every seated entry with this uid; an unknown uid changes nothing.
    /// </summary>
    public void SetFinishUserInfo(string uid, bool isFinish, bool isDisconnect, int score, int combo, int perfect)
    {
        foreach (MultiplayerUserInfo info in userInfoList)
        {
            if (info != null && info.uid == uid)
            {
                info.scoreBoard.isFinish = isFinish;
                info.scoreBoard.disconnect = isDisconnect;
                info.scoreBoard.score = score;
                info.scoreBoard.combo = combo;
                info.scoreBoard.perfect = perfect;
            }
        }
    }

    /// <summary>
    /// Builds an avatar id list the same length as infos, with 0 for each empty seat so positions
    /// line up with seats; e.g. seats 1 and 3 filled gives [av1, 0, av3, 0, 0, 0].
    /// </summary>
    public System.Collections.Generic.List<PlayerControllerSimple> GetReadyUserAvList(MultiplayerUserInfo[] infos)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        for (int i = 0; i < infos.Length; i++)
        {
            MultiplayerUserInfo info = infos[i];
            list.Add(0);
            if (info != null)
            {
                list[i] = info.avId;
            }
        }
        return UI3dModelManager.GetInstance().GetAvatarList(list);
    }

    public string tcpIp;
    public int tcpPort;
    /// <summary>
    /// Connects the socket client first, then starts the game's socket handling on the stored
    /// address.
    /// </summary>
    private void ConnectTcpClient(ByteMessage bm)
    {
        SingletonBase<SocketClient>.GetInstance().connectServer(this.tcpIp, this.tcpPort);
        SingletonBase<GameManager>.getInstance().StartSocket(bm, tcpIp, tcpPort);
    }

    /// <summary>
    /// When already connected to the same ip and port, the connection is reused and only
    /// StartSocket runs. A connection to another address is closed and its dispatcher stopped
    /// before the new address is stored and connected.
    /// </summary>
    public void ConnectNewTcpClient(string ip, int port, ByteMessage bm)
    {
        if (SingletonBase<SocketClient>.GetInstance().IsConnected())
        {
            if (string.Equals(this.tcpIp, ip) && this.tcpPort == port)
            {
                SingletonBase<GameManager>.getInstance().StartSocket(bm, ip, port);
                return;
            }
            SingletonBase<SocketClient>.GetInstance().Close();
            SingletonBase<SocketDispatcher>.getInstance().StopDispatch();
        }
        this.tcpIp = ip;
        this.tcpPort = port;
        this.ConnectTcpClient(bm);
    }

    /// <summary>
    /// Counts friends whose canAsk is true; the online flag is not consulted.
    /// </summary>
    public int GetFriendOnlineCount()
    {
        int onlineCount = 0;
        for (int i = 0; i < friendInfos.Count; i++)
        {
            MultiplayerFriendInfo info = this.friendInfos[i];
            if (info != null && info.canAsk)
            {
                onlineCount++;
            }
        }
        return onlineCount;
    }

    public bool HasEfx()
    {
        return this.efxQueue.Count != 0;
    }

    /// <summary>
    /// Clearing first keeps only the latest change; e.g. AddEfx(3, 4) followed by AddEfx(4, 5)
    /// leaves only {4, 5}.
    /// </summary>
    public void AddEfx(int dan, int newDan)
    {
        efxQueue.Clear();
        this.efxQueue.Enqueue(new int[] { dan, newDan });
    }

    /// <summary>
    /// Removes and returns the pending pair as {old, new}, or returns null when nothing is queued,
    /// so each change is consumed once.
    /// </summary>
    public int[] GetEfx()
    {
        if (this.HasEfx())
        {
            return this.efxQueue.Dequeue();
        }
        return null;
    }

    /// <summary>
    /// canAsk true also marks the friend online; false leaves online unchanged.
    /// </summary>
    public void SetFriendState(string uid, bool canAsk)
    {
        for (int i = 0; i < friendInfos.Count; i++)
        {
            MultiplayerFriendInfo info = this.friendInfos[i];
            if (info != null && string.Equals(info.UserId, uid))
            {
                info.canAsk = canAsk;
                if (canAsk)
                {
                    info.online = true;
                }
            }
        }
    }

    /// <summary>
    /// This and the next three setters only flag an award on a seated player and ignore unknown
    /// uids.
    /// </summary>
    public void SetPerfectBest(string uid)
    {
        MultiplayerUserInfo info = GetUserInfo(uid);
        if (info != null)
        {
            info.isPerfectBest = true;
        }
    }

    public void SetComboBest(string uid)
    {
        MultiplayerUserInfo info = GetUserInfo(uid);
        if (info != null)
        {
            info.isComboBest = true;
        }
    }

    public void SetMvp(string uid)
    {
        MultiplayerUserInfo info = GetUserInfo(uid);
        if (info != null)
        {
            info.isMvpBest = true;
        }
    }

    public void SetTeamMvp(string uid)
    {
        MultiplayerUserInfo info = GetUserInfo(uid);
        if (info != null)
        {
            info.isTeamMvp = true;
        }
    }


    /// <summary>
    /// Int UnityEngine.Random.Range excludes its upper bound, so this returns a random value from
    /// 15 to 25.
    /// </summary>
    public int AvgWaitTime()
    {
        return UnityEngine.Random.Range(15, 26);
    }

    /// <summary>
    /// 进入房间后已等待的时间（秒）
    /// </summary>
    public long GetWaitTime()
    {
        // Server-based current time minus roomStartTime; the cast drops fractional seconds, e.g.
        // 12.8 s gives 12.
        var waitSpan = GameManager._Timer.GetCurrTimeBaseOnServer().ToDateTime() - roomStartTime;
        int waitTime = (int)waitSpan.TotalSeconds;

        // 新手引导
        if (IsGuideState())
        {
            return 0;
        }
        // A negative span, as when roomStartTime is later than server time, is reported as 0.
        return waitTime > 0 ? waitTime : 0;
    }

    /// <summary>
    /// Sets hasReward if any record still holds an unclaimed reward, stopping at the first match.
    /// </summary>
    public void CheckHasReward()
    {
        for (int i = 0; i < recordInfos.Count; i++)
        {
            if (recordInfos[i] != null && recordInfos[i].hasReward)
            {
                this.hasReward = true;
                return;
            }
        }
        this.hasReward = false;
    }

    public DataGvgSeason GetSeason()
    {
        return SingletonBase<ConfigDataModel>.getInstance().GetSeason(this.seasonId);
    }

    public DataGvgTrack GetTrack()
    {
        return SingletonBase<ConfigDataModel>.getInstance().GetTrackData(this.raceLevelId);
    }

    /// <summary>
    /// Parses a comma-separated list of underscore-separated 0 to 255 RGB triples, e.g.
    /// "255_128_0,0_0_0" gives (1, 0.502, 0) and black. Alpha is 1, and a triple with fewer than
    /// three parts or with non-numeric text throws.
    /// </summary>
    public UnityEngine.Color[] GetNameColor(DataGvgDanRanking data)
    {
        string[] strCs = data.gvgNameShadowColor.Split(',');
        UnityEngine.Color[] colors = new UnityEngine.Color[strCs.Length];
        for (int i = 0; i < colors.Length; i++)
        {
            string[] strRGB = strCs[i].Split('_');
            colors[i] = new UnityEngine.Color(
                int.Parse(strRGB[0]) / 255.0f,
                int.Parse(strRGB[1]) / 255.0f,
                int.Parse(strRGB[2]) / 255.0f
                );
        }
        return colors;
    }

    public string GetSeasonDuration()
    {
        DataGvgSeason season = GetSeason();
        // Keeps only the text before the first space of each timestamp and joins the two parts
        // with a tilde.
        return season.startTime.Split(' ')[0] + "~" + season.endTime.Split(' ')[0];
    }

    /// <summary>
    /// Marks the matching record as claimed and ignores unknown logIds; hasReward is not recomputed
    /// here.
    /// </summary>
    public void GetReward(string logId)
    {
        MultiplayerRecordInfo info = GetRecord(logId);
        if (info != null)
        {
            info.hasReward = false;
        }
    }

    public void GoRace()
    {
        // 游戏开始前，延时切场景
        SingletonBase<GameManager>.getInstance().ChangeGvgSceneDelay(4.5f, GameStateType.GameFight, null);
    }

    /// <summary>
    /// Linear search over recordInfos.Get(); returns the first record with a matching logId, or
    /// null.
    /// </summary>
    public MultiplayerRecordInfo GetRecord(string logId)
    {
        System.Collections.Generic.List<MultiplayerRecordInfo> list = recordInfos.Get();
        foreach (MultiplayerRecordInfo info in list)
        {
            if (info.logId == logId)
            {
                return info;
            }
        }
        return null;
    }

    public void SetFinishScore(bool isWin, int winScore, int loseScore, int nowDivision, int nowIntegral, string logId)
    {
        MultiplayerUserInfo currPlayer = GetUserInfo(GameManager._Player.PlayerId);      // 因为切场景导致到结算场景，isBlue始终为1，需要换成场景开始时的isBlue状态
        this.isWin = isWin;
        this.isFinish = true;
        // Means the blue team won; e.g. isWin false for a red player gives true, so blueTotalScore
        // gets winScore.
        bool isMyBlueWin = isWin && currPlayer.IsBlue() || (!isWin && !currPlayer.IsBlue());        // 异或
        this.blueTotalScore = isMyBlueWin ? winScore : loseScore;
        this.redTotalScore = isMyBlueWin ? loseScore : winScore;
        // The old division must be read before it is overwritten below so that the effect receives
        // {old, new}.
        if (nowDivision != division.division)
        {
            AddEfx(division.division, nowDivision);
        }
        TriggerOrGainReward(logId);
        division.division = nowDivision;
        division.integral = nowIntegral;
        // 更新为赢的颜色
        for (int i = 0; i < userInfoList.Length; i++)
        {
            if (userInfoList[i] != null)
            {
                // Each seat takes its team's result: blue seats get isMyBlueWin and red seats get
                // its opposite.
                userInfoList[i].isWin = userInfoList[i].IsBlue() ? isMyBlueWin : !isMyBlueWin;
            }
        }
        // The refresh runs last so the stage canvas, with parameter 2, reads the finished scores
        // and flags.
        RefreshResultStageUI();
    }

    /// <summary>
    /// The id "0" means the result carries no reward; otherwise the queue is cleared so only this
    /// latest logId waits for CheckReward.
    /// </summary>
    public void TriggerOrGainReward(string id)
    {
        if (id == "0")
        {
            return;
        }
        rewardLogIdQueue.Clear();
        this.rewardLogIdQueue.Enqueue(id);
    }

    public void ShowAskTip(MultiplayerAskFriendResult type, string name)
    {
        // The key is gvg_tip0 followed by the enum's integer value, e.g. value 3 gives gvg_tip03.
        string key = "gvg_tip0" + (int)type;
        string text = ExtensionFunction.GetLanguage(key);
        switch (type)
        {
            case MultiplayerAskFriendResult.Offline:       // 这几种需要替换名字
            case MultiplayerAskFriendResult.HeHasTeam:
            case MultiplayerAskFriendResult.Refuse:
            case MultiplayerAskFriendResult.Offline2:
                // string.Format puts the name into the {0} slot of the localized text.
                text = string.Format(text, name);
                break;
            case MultiplayerAskFriendResult.Ok:           // 不需要名字
            case MultiplayerAskFriendResult.RankValid:
                break;
            default:
                break;
        }

        SingletonBase<GameManager>.getInstance().ShowUITip(text);
    }

    /// <summary>
    /// Sends a claim for at most one queued logId per call and removes it from the queue.
    /// </summary>
    public void CheckReward()
    {
        if (rewardLogIdQueue.Count > 0)
        {
            Message_Multiplayer.GainReward(this.rewardLogIdQueue.Dequeue());
        }
    }

    public void CreatreRole()
    {
        LuaCavManager.PushCavNode(UIRootType.CreatePlayer);
    }

    public void ShowUITip(int stateId)
    {
        SingletonBase<GameManager>.getInstance().ShowUITip("gvg_tip0" + stateId);
    }

    public void RefreshUI(int param = 0)
    {
        LuaCavManager.RefreshCanvas(UIRootType.MultiplayerMain, param);
    }

    public void RefreshStageUI()
    {
        LuaCavManager.RefreshCanvas(UIRootType.MultiplayerStage, 0);
    }

    public void RefreshResultStageUI()
    {
        LuaCavManager.RefreshCanvas(UIRootType.MultiplayerStage, 2);
    }

    /// <summary>
    /// Sorts the friends first so the secondary canvas shows them in the list's sort order.
    /// </summary>
    public void RefreshSecondUI()
    {
        friendInfos.Sort();
        LuaCavManager.RefreshCanvas(UIRootType.MultiplayerSecond, 0);
    }
}
