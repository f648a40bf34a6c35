/*
 * Pumps UDP responses on every frame while isDoing is true. It posts each message to
 * NotificationDelegateCenter under its command name, with the message stored under "data".
 * Server-time messages also update BpUdpClient.serverTime. StartDispatch and StopDispatch toggle
 * the pump, destroying the object stops it, and quitting the application closes the UDP client.
 */
using System.Collections;

public class UdpDispatcher : SingletonBase<UdpDispatcher>
{
    public bool isDoing;
    public UdpDispatcher()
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
            // Drains every queued response in one frame, stopping when getResponse returns null.
            for (ByteMessage message = BpUdpClient.GetInstance().getResponse(); message != null; message = BpUdpClient.GetInstance().getResponse())
            {
                short actId = message.actId;
                
                Hashtable ht = new Hashtable();
                ht["data"] = message;

                string cmdType = CmdMessage.getCmd(actId);

                if (actId == CmdConstant.PVP_SERVER_TIME) {
                    // The long is divided by 1000, so 1500 becomes 1.5.
                    BpUdpClient.GetInstance().serverTime = ((double)message.readLong())/1000.0;
                }

                // Message ids with no command name are not posted, though a server-time update has
                // already been applied.
                if (cmdType != null)
                {
                    SingletonBase<NotificationDelegateCenter>.getInstance().PostNotification(cmdType, new Notification(this, cmdType, ht));
                }
            }
        }
    }

    void OnApplicationQuit() {
        BpUdpClient.GetInstance().Close();
    }

    public void DoDisconnect()
    {
        GameManager.ChangeScene(GameStateType.Game_Homeland, null);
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
