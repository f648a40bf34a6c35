/*
 * Builds HTTP requests that fetch a player's info or change the player's icon, and handles the
 * replies. An info reply starts with a type byte that decides which part of the player model is
 * refreshed, and then the player detail view is opened. An icon request keeps the new address and
 * an optional callback in a parameter array posted with the request. The icon reply handler reads
 * that array back through GetParas, applies the icon, runs the callback and refreshes the homeland
 * background.
 */
using System.Collections;
using UnityEngine;

public static class Message_Player
{
    public static void SendPlayerInfoMessage()
    {
        SendPlayerInfoMessage(null);
    }

    public static void SendPlayerInfoMessage(string playerId)
    {
        Hashtable _hashtable = new Hashtable();
        _hashtable.Add("actId", CmdConstant.PlayerInfo.ToString());
        _hashtable.Add("userId", GameManager._Player.PlayerId);
        // A null or empty playerId asks for the caller's own info. The parameterless overload
        // passes null, so it always does this.
        _hashtable.Add("lookUserId", string.IsNullOrEmpty(playerId) ? GameManager._Player.PlayerId : playerId);

        HttpClient.getInstance().post(_hashtable, CmdConstant.PlayerInfo, null);
    }

    public static void OnPlayerInfoRcv(Notification notify)
    {
        ByteMessage _bm;

        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            PlayerInfoType _type = (PlayerInfoType)_bm.readByte();
            // The first reply byte chooses how the rest is parsed. Rank refreshes the player's own
            // race info, Friend fully refreshes OtherWatchInfo, and any other value unpacks only
            // its base info.
            if (_type == PlayerInfoType.Rank)
            {
                GameManager._Player.RefreshRaceInfo(_bm);
            }
            else
            {
                if (_type == PlayerInfoType.Friend)
                {
                    PlayerOtherRaceInfo _info = GameManager._Player.OtherWatchInfo;
                    // This branch runs only for Friend, so the flag passed here is always true.
                    _info.Refresh(_bm, _type == PlayerInfoType.Friend);
                }
                else
                {
                    PlayerOtherRaceInfo _info = GameManager._Player.OtherWatchInfo;
                    _info.UnpackBaseInfo(_bm);
                }
            }

            // Every type opens the PlayerDetail node, and the type goes with it.
            LuaCavManager.PushCavNode(UIRootType.PlayerDetail, _type);
        }
    }

    public static void SendPlayerIconMessage(string address, System.Action onIconRefresh = null)
    {
        Hashtable _hashtable = new Hashtable();
        _hashtable.Add("actId", CmdConstant.PlayerIcon.ToString());
        _hashtable.Add("userId", GameManager._Player.PlayerId);
        _hashtable.Add("iconAdd", address);
        // Index 0 holds the address and index 1 the callback. OnPlayerIconRcv reads them back at
        // these positions.
        object[] _paras = new object[2] { address, onIconRefresh };

        HttpClient.getInstance().post(_hashtable, CmdConstant.PlayerIcon, _paras);
    }

    public static void OnPlayerIconRcv(Notification notify)
    {
        ByteMessage _bm;

        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            object[] _paras = ServerLoadingManager.getInstance().GetParas(CmdConstant.PlayerIcon) as object[];
            // The icon is taken from the address that was sent, not from the reply body.
            GameManager._Player.PlayerIcon = _paras[0] as string;

            // The callback is optional. When it is null nothing runs, but the icon is still
            // applied.
            if (_paras[1] != null)
            {
                System.Action _act = _paras[1] as System.Action;
                _act();
            }

            // The background icon is updated only while the game is in the homeland state.
            if (GameManager.CurrState == GameStateType.Game_Homeland)
            {
                LuaCavManager.BG.UpdatePlayerIcon();
            }
        }
    }
}
