/*
 * Requests rank lists, PVP price data and race preparation data, and handles the replies. Only one
 * rank request can be outstanding at a time, because waitRcv blocks new ones until OnRankRcv
 * clears it. The PVP price reply stores the PVP server address and ports in GameManager statics,
 * and SendPvpMatchMessage connects using the address and TCP port. The Data variants of the
 * receive handlers only parse, and the other handlers add a UI or guide step after parsing.
 */
using System;
using System.Collections;
using UnityEngine.Events;

public static class Message_Rank
{
    /// <summary>
    /// Set when a rank request is sent and cleared at the end of OnRankRcv. A send made while it is
    /// set returns without posting.
    /// </summary>
    public static bool waitRcv = false;
    public static void SendRankMessage(int starNo, int endNo, RankMode rMode, RankType rType)
    {
        SendRankMessage(starNo, endNo, rMode, rType, false);
    }

    public static void SendRankMessage(int starNo, int endNo, RankMode rMode, RankType rType, bool IsCavOpen, UIRootType uiType = UIRootType.Rank)
    {
        if (waitRcv)
        {
            return;
        }

        waitRcv = true;

        Hashtable _hashtable = MessageUtil.PackHashMessageBase(CmdConstant.RankList);
        _hashtable.Add("comparaType", (byte)rMode);
        _hashtable.Add("type", (byte)rType);
        _hashtable.Add("start", starNo);
        _hashtable.Add("end", endNo);

        // isRealApplyTop is 1 only when the target UI is Rank, and 0 for any other UI.
        if (uiType != UIRootType.Rank)
        {
            _hashtable.Add("isRealApplyTop", 0);
        }
        else
        {
            _hashtable.Add("isRealApplyTop", 1);
        }

        // countryCode is added only for the Nation rank type.
        if (rType == RankType.Nation)
        {
            _hashtable.Add("countryCode", GameManager._Player.NationCode);
        }

        // Positions: mode, type, whether to open the canvas, and UI type. OnRankRcv reads them
        // back in this order.
        HttpClient.getInstance().post(_hashtable, CmdConstant.RankList, new object[4] { rMode, rType, IsCavOpen, uiType });
    }

    public static void OnRankRcv(Notification notify)
    {
        ByteMessage _bm;

        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            object _para = ServerLoadingManager.getInstance().GetParas(CmdConstant.RankList);
            object[] _paras = (object[])_para;
            RankMode _myOldRankMode = (RankMode)(int)_paras[0];
            RankType _myOldRankType = (RankType)(int)_paras[1];
            bool _isCavOpen = (bool)_paras[2];
            UIRootType uiType = (UIRootType)(int)_paras[3];
            if (GameManager._Player == null)
            {
                throw new Exception("Player Null");
            }
            GameManager._Player.RefreshRankInfo(_myOldRankMode, _myOldRankType, _bm);

            // With IsCavOpen set, the Rank node is pushed with the requested type and mode.
            // Otherwise only the current canvas is refreshed.
            if (_isCavOpen)
            {
                LuaCavManager.PushCavNode(UIRootType.Rank, _myOldRankType, _myOldRankMode);
            }
            else
            {
                LuaCavManager.RefreshCurrCanvas(0);
            }
        }

        // The flag is cleared even when PackNormalMessage fails, so a failed reply does not block
        // later rank requests.
        waitRcv = false;
    }

    public static void SendPvpPriceSearchMessage()
    {
        // Once the state is set, the Pvp view opens directly and no request is posted.
        if (GameManager._Player.PvpPriceSearchState)
        {
            LuaCavManager.PushCavNode(UIRootType.Pvp);
            return;
        }

        Hashtable _hashtable = MessageUtil.PackHashMessageBase(CmdConstant.PvpPriceSearch);
        HttpClient.getInstance().post(_hashtable, CmdConstant.PvpPriceSearch, null);
    }

    public static void OnPvpPriceDataRcv(Notification notify)
    {
        ByteMessage _bm = notify.GetBm();
        GameManager._Player.SetPvpPrice(_bm);
    }
    public static void OnPvpPriceRcv(Notification notify)
    {
        // Price data is applied first, and the server address fields are read after it.
        OnPvpPriceDataRcv(notify);

        ByteMessage _bm = notify.GetBm();
        GameManager.SERVER_PVP_IP = _bm.readString();
        GameManager.SERVER_PVP_TCP_PORT = _bm.readInt();
        GameManager.SERVER_PVP_UDP_PORT = _bm.readInt();

        LuaCavManager.PushCavNode(UIRootType.Pvp);
    }


    public static void SendRacePrepareMessage()
    {

        Hashtable _hashtable = MessageUtil.PackHashMessageBase(CmdConstant.RacePrepareList);
        HttpClient.getInstance().post(_hashtable, CmdConstant.RacePrepareList, null);
    }

    public static void OnRacePrepareRcv(Notification notify)
    {
        // Parsing runs before the next guide stage is loaded.
        OnRacePrepareDataRcv(notify);
        GameHomeland.Ghl.LoadNextGuideStage();
    }

    public static void OnRacePrepareDataRcv(Notification notify)
    {
        ByteMessage _bm = notify.GetBm();
        RacePrepareManager.Instance.RefreshPrepareData(_bm);
    }
}
