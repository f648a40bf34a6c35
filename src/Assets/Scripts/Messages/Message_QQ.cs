/*
 * Posts a payment request carrying the OpenInfo id and key from QQBP, and reads a string from the
 * reply.
 */
using System.Collections;

public static class Message_QQ
{
    public static void SendQQPayMessage()
    {
        // The two OpenInfo entries are added on top of whatever PackHashMessageBase builds for
        // CmdConstant.PayQQ.
        Hashtable _hashtable = MessageUtil.PackHashMessageBase(CmdConstant.PayQQ);
        _hashtable.Add("OPENID", QQBP.getInstance().OpenInfo.openId);
        _hashtable.Add("OPENKEY", QQBP.getInstance().OpenInfo.openKey);
        HttpClient.getInstance().post(_hashtable, CmdConstant.PayQQ, null);
    }

    public static void OnQQPayRcv(Notification notify)
    {
        ByteMessage _bm;

        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            string _url = _bm.readString();
        }
    }
}
