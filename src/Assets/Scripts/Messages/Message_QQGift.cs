/*
 * Claims a gift by id with command 1018. The reply registers a reward panel, marks the privilege
 * entry Already, and refreshes the QQGift canvas and the background.
 */
using System.Collections;
/// <summary>
/// QQ每日限时免费礼包
/// </summary>
public class Message_QQGift
{
    public Message_QQGift()
    {
    }

    public static void SendGetGift(int id)
    {
        Hashtable _hashtable = new Hashtable();
        _hashtable.Add("actId", ((short)1018).ToString());
        _hashtable.Add("userId", GameManager._Player.PlayerId);
        _hashtable.Add("id", id);
        HttpClient.getInstance().post(_hashtable, (short)1018, null);
    }

    public static void RcvSendGetGift(Notification notify)
    {
        ByteMessage _bm;
        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            GameManager.RegisterRwdPanel(ExtensionFunction.GetLanguage("tip_qq_reward"));

            int _id = _bm.readInt();
            // The entry comes from the id in the reply, not the id that was sent.
            DataTencentPrivilege _data = ConfigDataModel.getInstance().GetTencentPrivilegeById(_id);
            _data.state = DataTencentPrivilege.State.Already;

            LuaCavManager.RefreshCanvas(UIRootType.QQGift, 0);
            LuaCavManager.OnBGRefresh();
        }
    }
}
