/*
 * Requests the cake match info (command 3032) for a race match type and decodes the reply into
 * CakeReadyManager. The send stores the match type and an optional action with
 * ServerLoadingManager, and the receive reads them back to decide whether trailing alert fields
 * are present and what to invoke at the end. The reply layout is an optional alert, the match
 * type, the player's own rank data, and a rank list, followed by extra alert fields only when the
 * stored type value is 1.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class Message_Cake
{
    public static void TrySend(RaceMatchType type)
    {
        // Sends only when isGetMsg is false and the requested type differs from the type currently
        // held.
        if (!SingletonBase<CakeReadyManager>.getInstance().isGetMsg)
        {
            if (type != SingletonBase<CakeReadyManager>.getInstance().GetMatchType)
            {
                SendCakeInit(type);
            }
        }
    }

    public static void SendCakeInit(RaceMatchType type, UnityAction act = null)
    {
        System.Collections.Hashtable hash = MessageUtil.PackHashMessageBase(3032);
        hash.Add("applyMatchType", (int)type);
        //发送Http请求
        SingletonBase<HttpClient>.getInstance().post(hash, 3032, new object[] { (int)type, act });
    }

    public static void RcvGetCakeInfo(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            // Index 0 is the match type as an int and index 1 is the optional action, matching the
            // array built in SendCakeInit.
            object[] obj = SingletonBase<ServerLoadingManager>.getInstance().GetParas(3032) as object[];
            int fromRush = (int)obj[0];
            UnityAction act = obj[1] as UnityAction;
            //弹窗     
            if (ExtensionFunction.ToBool(bm.readByte()))
            {
                byte cau = bm.readByte();
                CakeAlertType alertType = (CakeAlertType)cau;
                PackCakeAlert(alertType, bm);
            }
            //matchType
            byte matchType = bm.readByte();
            SingletonBase<CakeReadyManager>.getInstance().SetMatchType(matchType);
            //我的信息
            CakeMyRankInfo myInfo = SingletonBase<CakeReadyManager>.getInstance().MyRankInfo;
            myInfo.matchGroup = bm.readInt();//赛制组id
            long time = bm.readLong();//赛制结束时间
            // The server end time is converted by the game timer before it is stored.
            SingletonBase<CakeReadyManager>.getInstance().MatchEndTime = GameManager._Timer.GetEndTime(time);
            myInfo.countryCode = bm.readString();//国家码
            myInfo.rank = bm.readShort();//排名
            myInfo.score = bm.readInt();//比赛积分
            myInfo.isUp = ExtensionFunction.ToBool(bm.readByte());//是否上升
            myInfo.historyBestScore = bm.readInt();//历史最好成绩
            //排行信息
            short len = bm.readShort();
            List<CakeRankInfo> arr = new List<CakeRankInfo>();
            for (int i = 0; i < len; i++)
            {
                CakeRankInfo info = new CakeRankInfo();
                info.SetInfoByBm(bm);
                info.matchGroup = myInfo.matchGroup;
                arr.Add(info);
            }
            SingletonBase<CakeReadyManager>.getInstance().RestInfoList(arr);
            // Compares the stored match type's numeric value with 1; only then does the reply
            // carry an alert-number byte and an optional news alert.
            if (fromRush == 1)
            {
                //弹窗信息
                byte aletNum = bm.readByte();
                if (aletNum != 0)
                {
                    // A nonzero alert number selects a language key by suffix; for example, 2
                    // shows "endless_msg_tip2".
                    SingletonBase<GameManager>.getInstance().ShowUITip(ExtensionFunction.GetLanguage("endless_msg_tip" + aletNum));
                }
                //简报
                byte newz = bm.readByte();
                if (ExtensionFunction.ToBool(newz))
                {
                    byte cau = bm.readByte();
                    CakeAlertType alertType = (CakeAlertType)cau;
                    PackCakeAlert(alertType, bm);
                }
            }
            if (GameManager.CurrState == GameStateType.Game_Homeland)
            {
                SingletonBase<CakeReadyManager>.getInstance().OpenCakePanel((RaceMatchType)matchType);
                LuaCavManager.RefreshCurrCanvas(0);
            }
            BpUtil.DoAction(act);



        }
        // Reset even when the reply failed.
        SingletonBase<CakeReadyManager>.getInstance().isGetMsg = false;
    }

    private static void PackCakeAlert(CakeAlertType type, ByteMessage bm)
    {
        int i = 0;
        int j = 0;
        // Only Award and Gratullation alerts carry two ints. They are passed to CakeAlertInfo as
        // (type, second, first), and other types get zeros.
        if (type == CakeAlertType.Award || type == CakeAlertType.Gratullation)
        {
            i = bm.readInt();
            j = bm.readInt();
        }
        SingletonBase<CakeReadyManager>.getInstance().AddCakeAlertInfo(new CakeAlertInfo(type, j, i));
    }
}
