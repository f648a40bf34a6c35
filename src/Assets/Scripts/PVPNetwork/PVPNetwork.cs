/*
 * Keeps both sides of a PVP race in step. Once StartSyncUpdate runs, LateUpdate adds the local
 * player's state to one shared PlayerActionInfo, on every frame or on every second frame at 60
 * FPS. Every frameGap frames, DoSyncUpdate sends that batch over BpUdpClient and clears it. The
 * DoSyncAction overloads send single actions at once over SocketClient. Incoming PVP_SYNC_ACT and
 * PVP_SYNC_UPDATE notifications are decoded and skipped when they carry the local player's id; the
 * rest go to that player's PlayerAINetwork, which reads the SocketClient.serverTime that
 * FixedUpdate advances.
 */
using UnityEngine;
using System.Collections;
using DalsarexConstantDefine;
using System.Collections.Generic;

//PVP数据同步
public class PVPNetwork : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check, so the instance that awoke last is the one getInstance
    /// returns.
    /// </summary>
    private static PVPNetwork instance;

    public int packIndex;

    /// <summary>
    /// Number of rendered frames between batched update sends. PlayerAINetwork also divides each
    /// position correction by it, spreading the correction over that many frames.
    /// </summary>
    public int frameGap;

    //是否一帧运算一次
    private bool _isEveryFrame;

    //是否开始同步数据
    private bool _isStartSync;

    //本机玩家的ActionInfo
    private PlayerActionInfo _actionInfo;

    public static PVPNetwork getInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // At 60 FPS states are sampled only on even frames and the gap is doubled, so a batch
        // holds about as many samples as at other rates. With a gap constant G, other rates send G
        // samples every G frames, while 60 FPS sends about G samples every 2G frames.
        if (GameManager.graphicSetting.FPS == 60)
        {
            frameGap = DalsarexConstant.PVP_FRAME_GAP * 2;
            _isEveryFrame = false;
        }
        else
        {
            frameGap = DalsarexConstant.PVP_FRAME_GAP;
            _isEveryFrame = true;
        }
        // Outside PVP races the object is disabled before _actionInfo is created or any observer
        // is added, so LateUpdate and the two handlers never run there.
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        if (raceInfo.raceType != RaceType.PVP)
        {
            gameObject.SetActive(false);
            return;
        }
        _actionInfo = new PlayerActionInfo();
        //监听pvp_sync_act数据
        NotificationDelegateCenter.getInstance().AddObserver(CmdMessage.getCmd(CmdConstant.PVP_SYNC_ACT), OnPvpSyncAct);
        NotificationDelegateCenter.getInstance().AddObserver(CmdMessage.getCmd(CmdConstant.PVP_SYNC_UPDATE), OnPvpSyncUpdate);
    }

    void OnDestroy()
    {
        // Removes the two observers added in Start, but only while the NotificationDelegateCenter
        // singleton exists.
        if (Singleton.IsCreatedInstance("NotificationDelegateCenter"))
        {
            NotificationDelegateCenter.getInstance().RemoveObserver(CmdMessage.getCmd(CmdConstant.PVP_SYNC_ACT), OnPvpSyncAct);
            NotificationDelegateCenter.getInstance().RemoveObserver(CmdMessage.getCmd(CmdConstant.PVP_SYNC_UPDATE), OnPvpSyncUpdate);
        }
    }

    void FixedUpdate()
    {
        // Advances the shared server clock by the fixed timestep on each physics step;
        // PlayerAINetwork reads this value when it judges how old buffered packets are.
        SocketClient.GetInstance().serverTime += Time.fixedDeltaTime;
    }

    void LateUpdate()
    {
        if (_isStartSync)
        {
            if (_isEveryFrame)
            {
                _actionInfo.AddPlayerState(RaceScene.getInstance().GetYourPlayerController());
            }
            else if (Time.frameCount % 2 == 0)
            {
                _actionInfo.AddPlayerState(RaceScene.getInstance().GetYourPlayerController());
            }
            // The send follows the global frame count, not the frame on which syncing started, so
            // the first batch can be shorter than frameGap.
            if (Time.frameCount % frameGap == 0)
            {
                DoSyncUpdate();
            }
        }
    }

    #region update
    //开始同步数据
    public void StartSyncUpdate()
    {
        // Requests a server time sync at once and then every 30 seconds.
        InvokeRepeating("DoServerTime", 0f, 30f);
        _isStartSync = true;
    }

    //停止同步数据
    public void StopSyncUpdate()
    {
        StartCoroutine(DoStopSyncUpdate());
    }

    //延迟停止同步数据
    IEnumerator DoStopSyncUpdate()
    {
        // Sampling and sending continue for 10 more seconds after StopSyncUpdate before the flag
        // drops.
        yield return new WaitForSeconds(10f);
        _isStartSync = false;
    }

    //发送同步游戏时间
    public void DoServerTime()
    {
        ByteMessage bm = new ByteMessage(CmdConstant.PVP_SERVER_TIME);
        SocketClient.GetInstance().SendMessage(bm);
    }
    #endregion


    #region act

    //发送同步动作类型
    public void DoSyncAction(PlayerActType syncAction)
    {
        DoSyncAction(syncAction, QTEResult.None);
    }

    public void DoSyncAction(PlayerActType syncAction, QTEResult result)
    {
        DoSyncAction(syncAction, result, string.Empty);
    }

    public void DoSyncAction(PlayerActType syncAction, string genId)
    {
        DoSyncAction(syncAction, QTEResult.None, genId);
    }

    public void DoSyncAction(PlayerActType syncAction, QTEResult result, string genId)
    {
        PlayerController playerController = RaceScene.getInstance().GetYourPlayerController();
        // Single actions go out one at a time over SocketClient, while state samples are batched
        // and sent over UDP in DoSyncUpdate.
        ByteMessage bm = PlayerActionInfo.MakeActBm(CmdConstant.PVP_SYNC_ACT, playerController, syncAction, result, genId);
        SocketClient.GetInstance().SendMessage(bm);
    }

    //收到对手发来的动作
    public void OnPvpSyncAct(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        PlayerActionInfo actionInfo = new PlayerActionInfo();
        actionInfo.InitWithActBm(bm);

        //与自己的一样，跳过
        if (RaceManager.getInstance().yourRacePlayerInfo.playerId == actionInfo.playerId)
        {
            return;
        }

        // The as cast yields null when the stored entry is not a PlayerAINetwork; that case is
        // logged and the action is dropped.
        PlayerAINetwork pan = RaceScene.getInstance().playerAINetworkDict[actionInfo.playerId] as PlayerAINetwork;
        if (pan != null)
        {
            pan.DoPVPAct(actionInfo);
        }
        else
        {
            Debug.Log("unknown playerAINetwork " + actionInfo.playerId);
        }
    }
    #endregion


    #region update
    //发送同步更新数据（将多次动作事件拼接到一起发送）
    public void DoSyncUpdate()
    {
        PlayerController playerController = RaceScene.getInstance().GetYourPlayerController();
        // Packs every state sampled since the last send. The buffer is cleared right after, so
        // each batch carries only new samples.
        ByteMessage bm = _actionInfo.MakeUpdateBm(CmdConstant.PVP_SYNC_UPDATE, playerController, PlayerActType.PVPUpdate);
        BpUdpClient.GetInstance().SendMessage(bm);
        // The send time is kept so that, when an update with the local id comes back,
        // OnPvpSyncUpdate can measure the delay.
        BpUdpClient.GetInstance().lastSendTime = BpUtil.CurrentTimeMilli();
        _actionInfo.ClearPlayerState();
    }

    //收到对手发来的更新数据
    public void OnPvpSyncUpdate(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        PlayerActionInfo actionInfo = new PlayerActionInfo();
        // An update that fails to parse is dropped before any id check.
        bool success = actionInfo.InitWithUpdateBm(bm);
        //解析失败跳过
        if (!success)
        {
            return;
        }

        //与自己的一样，跳过
        if (RaceManager.getInstance().yourRacePlayerInfo.playerId == actionInfo.playerId)
        {
            Debug.Log("yourself act, skip it, act=" + (PlayerActType)actionInfo.actType);

            // Delay between the last local send and receipt of an update with the local id, in
            // BpUtil.CurrentTimeMilli units; for example, sent at 1000 and received at 1085 gives
            // 85.
            BpUdpClient.GetInstance().diffSendRecieve = (int)(BpUtil.CurrentTimeMilli() - BpUdpClient.GetInstance().lastSendTime);
            return;
        }
        Debug.Log("act=" + (PlayerActType)actionInfo.actType);

        //播放动画序列
        PlayerAINetwork pan = RaceScene.getInstance().playerAINetworkDict[actionInfo.playerId] as PlayerAINetwork;
        if (pan != null)
        {
            pan.DoPVPUpdate(actionInfo);
        }
        else
        {
            Debug.Log("unknown playerAINetwork " + actionInfo.playerId);
        }
    }
    #endregion
}
