/*
 * Sends the share request and handles its reply. For command 6305 the share type travels as the
 * request's extra parameter. RcvShareOk reads it back from ServerLoadingManager to choose which
 * tip to show.
 */
using System;
using System.Collections;


public static class Message_Share
{
    public enum FirstShareType
    {
        FirstShare,
        DailyShare,
    }

    /// <summary>
    /// Any exception while building or posting is swallowed, so a failed request leaves no trace.
    /// </summary>
    public static void SendMessageShare(short messageId,FirstShareType type)
    {
        try
        {
            Hashtable hs = MessageUtil.PackHashMessageBase(messageId);

            object InparaByte = null;

            switch (messageId)
            {
                case 6305:
                    InparaByte = type;
                    break;
            }

            if(InparaByte==null)
                HttpClient.getInstance().post(hs, messageId);
            else
                HttpClient.getInstance().post(hs, messageId, InparaByte);
        }
        catch (Exception e)
        {

        }
    }

    public static void RcvShareOk(Notification notify)
    {
        ByteMessage b = notify.GetBm();
        if (!MessageUtil.PackNormalMessage(out b, notify)) return;

        // The boxed FirstShareType is unboxed straight to int, which the runtime allows for an
        // enum's underlying type.
        int type = (int) ServerLoadingManager.getInstance().GetParas(6305);
        FirstShareType firstShareType = (FirstShareType) type;
        // Both share flags are set whatever the type; the type only picks the tip.
        GameManager._Player.IsShare = true;
        GameManager._Player.IsDailyShare = true;

        switch (firstShareType)
        {
            case FirstShareType.FirstShare:
                GameManager.DynamicWin.ShowTips(ConfigDataModel.getInstance().GetBpWordById("tip_share_display_1"));
                break;
            case FirstShareType.DailyShare:
                GameManager.DynamicWin.ShowTips(ConfigDataModel.getInstance().GetBpWordById("tip_share_display_2"));
                break;
        }
    }


}
