/*
 * Tracks requests awaiting a reply to drive a loading overlay. AddServerCmd records a command id,
 * its parameter and the send time, and shows the first layer. Update shows the second layer while
 * a socket connect runs or any request has waited over 0.5 s. RemoveServerCmd recycles the record
 * and closes the overlay when none is left.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ServerLoadingManager : SingletonBase<ServerLoadingManager>
{
    /// <summary>
    /// Reusable records, seeded with 10 in Awake. GetCmdInfoFromPool makes a new one when the pool
    /// runs dry, and removed records come back here.
    /// </summary>
    private List<CmdInfo> cmdPool = new List<CmdInfo>();

    private Dictionary<short, CmdInfo> cmdDict = new Dictionary<short, CmdInfo>();
    private List<CmdInfo> cmdList = new List<CmdInfo>();

    private static bool _socketInConnection = false;
    public static bool SocketInConnection
    {
        get { return _socketInConnection; }
        set { _socketInConnection = value; }
    }

    void Awake()
    {
        for (int i = 0; i < 10; i++)
        {
            CmdInfo cf = new CmdInfo();
            cmdPool.Add(cf);
        }
    }

    void Update()
    {
        if (SocketInConnection)
        {
            GameManager.DynamicWin.DisplaySecondLayer(true);
        }

        if (cmdList.Count == 0)
            return;
        for (int i = 0, iLen = cmdList.Count; i < iLen; i++)
        {
            CmdInfo info = cmdList[i];
            // Example: a request sent at Time.time 10.0 turns on the second layer once more than
            // 0.5 s have passed. Update only ever turns layers on.
            if (Time.time - info.sendTime > 0.5f)
            {
                GameManager.DynamicWin.DisplaySecondLayer(true);
            }
        }
    }

    private CmdInfo GetCmdInfoFromPool()
    {
        if (cmdPool.Count > 0)
        {
            CmdInfo r = cmdPool[0];
            cmdPool.Remove(r);
            return r;
        }
        return new CmdInfo();
    }

    public void AddServerCmd(short cmdId, System.Object para = null)
    {
        // Only one request per id can be pending. A repeat is logged, pauses the editor through
        // Debug.Break and is ignored, so the first request's parameter stays.
        if (cmdDict.ContainsKey(cmdId))
        {
            Debug.Log("duplicate cmd=" + cmdId);
            Debug.Break();
            return;
        }

        CmdInfo cmdInfo = GetCmdInfoFromPool();
        cmdInfo.cmdId = cmdId;
        cmdInfo.tempPara = para;
        cmdInfo.sendTime = Time.time;
        cmdDict.Add(cmdId, cmdInfo);
        cmdList.Add(cmdInfo);
        GameManager.DynamicWin.DisplayFirstLayer(true);
    }

    public void RemoveServerCmd(short cmdId)
    {
        if (cmdDict.ContainsKey(cmdId))
        {
            CmdInfo cmdInfo = cmdDict[cmdId];
            cmdInfo.Clear();
            cmdDict.Remove(cmdId);
            cmdList.Remove(cmdInfo);
            cmdPool.Add(cmdInfo);
            if (cmdDict.Count == 0)
            {
                GameManager.DynamicWin.CloseLoadingModule();
            }
        }
    }

    public System.Object GetParas(short cmdId)
    {
        if (cmdDict.ContainsKey(cmdId))
        {
            CmdInfo cmdInfo = cmdDict[cmdId];
            return cmdInfo.tempPara;
        }
        return null;
    }

}
