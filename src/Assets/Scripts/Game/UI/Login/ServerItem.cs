/*
 * Displays one server entry from a ServerInfo: its name, an open or closed icon, and new and
 * default markers. A click either reopens the server list or chooses this server through
 * LoginScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerItem : MonoBehaviour, IItems<ServerInfo>
{
    public Text txtServerName;
    public Image imgIsOpen;
    public Image imgIsClose;
    public Image imgIsNew;
    public Text txtDefault;
    public Button btnServer;

    /// <summary>
    /// When set, this item is the current-server slot, so a click reopens the list instead of
    /// choosing a server.
    /// </summary>
    public bool isCurServer;

    ServerInfo _serverInfo;

    void Start()
    {
        ExtensionFunction.AddEvent(btnServer, OnBtnServerClick);
    }

    public void OnBtnServerClick()
    {
        if(isCurServer)
        {
            LoginScene.getInstance().ShowServerList();
        }
        else
        {
            LoginScene.getInstance().ChooseServer(_serverInfo);
        }
    }

    public void Init(ServerInfo info, int index, params object[] objs)
    {
        _serverInfo = info;
        txtServerName.text = info.serverName;

        if(info.isOpen)
        {
            imgIsOpen.gameObject.SetActive(true);
            imgIsClose.gameObject.SetActive(false);
        }
        else
        {
            imgIsOpen.gameObject.SetActive(false);
            imgIsClose.gameObject.SetActive(true);
        }

        if(info.isNew)
        {
            imgIsNew.gameObject.SetActive(true);
        }
        else
        {
            imgIsNew.gameObject.SetActive(false);
        }

        // The default marker is optional; when txtDefault is unassigned, the default flag is
        // ignored.
        if(txtDefault != null)
        {
            if (info.isDefault)
            {
                txtDefault.gameObject.SetActive(true);
            }
            else
            {
                txtDefault.gameObject.SetActive(false);
            }
        }
    }

    public void ShowCurServer(ServerInfo serverInfo)
    {
        // Uses the normal Init path with index 0 and no extra arguments, then always hides the new
        // marker, even for a new server.
        this.Init(serverInfo, 0, null);
		imgIsNew.gameObject.SetActive (false);
    }
}
