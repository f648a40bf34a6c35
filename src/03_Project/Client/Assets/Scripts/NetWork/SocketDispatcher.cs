/*
 * Hands queued socket responses to the rest of the client on the main thread. While dispatching is
 * on, each Update first checks the connection, and when it has dropped shows error 10008 and stops
 * dispatching. It then drains SocketClient's queue and posts each message as a notification named
 * after its command id.
 */
using System.Net.Sockets;

using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine;
using System.Collections;

public class SocketDispatcher : SingletonBase<SocketDispatcher>
{
    public bool isDoing = false;

    public SocketDispatcher()
    {
    }
   
    void Start()
    {       
    }

    void Update()
    {
        DoDispatch();
    }

    void OnDestroy()
    {
        StopDispatch();
    }

    private void DoDispatch()
    {
        if (isDoing)
        {
            // If the connection drops during a fight with no raceInfo, nothing is shown and
            // dispatching keeps running.
            if(!SingletonBase<SocketClient>.GetInstance().IsConnected())
            {
                if (GameManager.CurrState == GameStateType.GameFight)
                {
                    RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
                    if (raceInfo != null)
                    {
                        MessageServerError mse10008 = MessageArgsFactory.CreateSrvErrorArg("10008", DoDisconnectInRace);
                        GameManager.DynamicWin.ShowServerModule(mse10008);
                        StopDispatch();
                    }
                }
                else
                {
                    GameManager.getInstance().CancelChangeGvgScene();
                    MessageServerError mse10008 = MessageArgsFactory.CreateSrvErrorArg("10008", DoDisconnect);
                    GameManager.DynamicWin.ShowServerModule(mse10008);
                    StopDispatch();
                }
            }

            // The queue is still drained in the frame dispatching was stopped, since this loop
            // sits inside the same branch.
            for (ByteMessage bm = SingletonBase<SocketClient>.GetInstance().getResponse(); bm != null; bm = SingletonBase<SocketClient>.GetInstance().getResponse())
            {   
                short actionId = bm.actId;
                Hashtable ht = new Hashtable();
                ht["data"] = bm;

                string notice = CmdMessage.getCmd(actionId);

                if (actionId == CmdConstant.PVP_SERVER_TIME) {
                    SingletonBase<SocketClient>.GetInstance().serverTime = bm.readLong() / 1000.0;
                }
                // A message whose id has no notice name is dropped, and its pending command stays
                // registered, so its loading overlay is not cleared here.
                if (notice != null)
                {
                    NotificationDelegateCenter.getInstance().PostNotification(notice, new Notification(this, notice, ht));
                    ServerLoadingManager.getInstance().RemoveServerCmd(bm.actId);
                }
            }
        }
    }

    public void DoDisconnectInRace()
    {
        GameManager.ChangeScene(GameStateType.Game_Homeland);
    }

    public void DoDisconnect()
    {
        LuaCavManager.PopCavNode(UIRootType.MultiplayerStage);
    }

    public void StartDispatch()
    {
        isDoing = true;
    }


    public void StopDispatch()
    {
        isDoing = false;
    }
}
