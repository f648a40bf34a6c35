/*
 * Drives PVP matchmaking. An HTTP request starts matching, and then a binary enter message goes
 * over TCP, connecting first if needed, while the UDP client and dispatcher are started. The enter
 * reply stores the player's address. The match-success push fills race data and players, keeps the
 * room id in the static _roomId, sends a UDP init with that room id, and switches to the PVP race.
 * The enter message must go out before the success push can arrive, because the UDP client is
 * connected when the enter message is sent.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Message_Pvp : MonoBehaviour
{
    private static string _roomId;

    public static void SendPvpMatchInitMessage()
    {
        Hashtable _hashtable = new Hashtable();
        _hashtable.Add("actId", CmdConstant.PVP_MATCH_INIT.ToString());
        _hashtable.Add("userId", GameManager._Player.PlayerId);

        HttpClient.getInstance().post(_hashtable);
    }

    public static void SendPvpMatchMessage(int resCode, List<int> raceItemList)
    {
        ByteMessage _msg = new ByteMessage(CmdConstant.PVP_MATCH_ENTER);
        _msg.writeString(GameManager._Player.PlayerId);     //1.userID
        // Field order on the wire is player id, resCode, the item array and two floats. The
        // receiver depends on this order.
        _msg.writeInt(resCode);	                            //2.胜利爱心数

        // A null or empty list writes length 0 and no elements.
        if (raceItemList == null || raceItemList.Count == 0)
        {
            _msg.writeArrLength(0);                       //3.按顺序1-给予玩家的加成道具状态(0-无，1-有)2-给予对手的加成道具状态(0-无，1-有)
        }
        else
        {
            // The count is narrowed to short for the array length prefix.
            _msg.writeArrLength((short)raceItemList.Count);
            for (int i = 0; i < raceItemList.Count; i++)
            {
                _msg.writeInt(raceItemList[i]);
            }
        }

        _msg.writeFloat(0);     //energy
        _msg.writeFloat(0);     //sp

        if (SocketClient.GetInstance().IsConnected())
        {
            SocketClient.GetInstance().SendMessage(_msg);
        }
        else
        {
            // When disconnected, this opens a connection to the PVP TCP address and hands the
            // message to StartSocket instead of sending it directly.
            SocketClient.GetInstance().connectServer(GameManager.SERVER_PVP_IP, GameManager.SERVER_PVP_TCP_PORT);
            GameManager.getInstance().StartSocket(_msg, GameManager.SERVER_PVP_IP, GameManager.SERVER_PVP_TCP_PORT);
        }

        // The UDP connect and dispatcher start run whether or not the TCP socket was already
        // connected.
        BpUdpClient.GetInstance().connectServer();
        UdpDispatcher.getInstance().StartDispatch();
    }

    public static void OnPVPMatchInit(Notification notify)
    {
        ByteMessage _bm;

        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
        }
    }

    public static void OnPVPMatchEnter(Notification notify)
    {
        ByteMessage _bm;

        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            GameManager._Player.Address = _bm.readString();
            LuaCavManager.BroadcastCsharpNote("NoteSelfPvpAdress");
        }
    }

    public static void OnPVPMatchSuccess(Notification notify)
    {
        ByteMessage _bm = notify.GetBm();
        // The reply starts with resCode, room id and star count, and InitRaceData runs before any
        // players are added.
        int _resCode = _bm.readInt();
        _roomId = _bm.readString();
        int _star = _bm.readInt();
        RaceManager.getInstance().InitRaceData(_star, _resCode, RaceType.PVP, _roomId);

        short _playerNum = _bm.readShort();

        for (int i = 0; i < _playerNum; i++)
        {
            RacePlayerInfo _info = new RacePlayerInfo();
            _info.InitDataWithBm(_bm);
            // The first player record is marked as the local player, and all later ones as
            // opponents.
            if (i == 0)
                _info.isPlayer = true;
            else
                _info.isPlayer = false;

            RaceManager.getInstance().AddRacePlayer(_info);
        }

        short _pvpArrLength = _bm.readArrLength();


        // Only the first element is parsed, by SetPvpRival. With a length above 1, the later
        // iterations read nothing.
        for (short i = 0; i < _pvpArrLength; i++)
        {
            if (i == 0)
                GameManager._Player.SetPvpRival(_bm);
        }

        _pvpArrLength = _bm.readArrLength();
        for (short i = 0; i < _pvpArrLength; i++)
        {
            MessagePackFactory.SyncRabbitProp(_bm);
        }

        // The UDP init carries the room id just stored in _roomId together with the player id.
        ByteMessage _msg = new ByteMessage(CmdConstant.PVP_SYNC_UDP_INIT);
        _msg.writeString(_roomId);
        _msg.writeString(GameManager._Player.PlayerId);
        BpUdpClient.GetInstance().SendMessage(_msg);

        LuaCavManager.BroadcastCsharpNote("NoteRivalAck");
        RaceManager.getInstance().ChangeToPVPRace();
    }

    public static void OnPVPKickout(Notification notify)
    {
    }
}
