/*
 * Holds one server's id, name, addresses and status flags, filled from a ByteMessage.
 */
using UnityEngine;

public class ServerInfo
{
    public int serverId;
    public string serverName;
    public string serverUrl;
	public string serverUrlIp;
    public bool isNew;
    public bool isDefault;
    public bool isOpen;

    public ServerInfo()
    {

    }

    public void InitWithBm(ByteMessage bm)
    {
        // The fields are read in a fixed order that must match the message layout. Each flag is
        // true only when its byte is exactly 1, and any other value gives false.
        this.serverId = bm.readInt();
        this.serverName = bm.readString();
        this.serverUrl = bm.readString();
		this.serverUrlIp = bm.readString();
        this.isNew = bm.readByte() == 1 ? true : false;
        this.isDefault = bm.readByte() == 1 ? true : false;
        this.isOpen = bm.readByte() == 1 ? true : false;
    }
}
