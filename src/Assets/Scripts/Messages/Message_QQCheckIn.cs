/*
 * Requests check-in reward state with command 1015 and writes each reward's state into
 * ConfigDataModel, then opens the check-in view. PullRwd claims one reward by id with command
 * 1016. Its reply marks the daily entry matching the id in the reply as Already and recomputes
 * HaveBlueVipRwd through CheckHaveRwd. The check-in reply is read conditionally, so the order of
 * its bytes must match the branches below exactly.
 */
using System.Collections;
/// <summary>
/// QQ签到
/// </summary>
public class Message_QQCheckIn
{
    public Message_QQCheckIn()
    {
    }

    public static void SendQQCheckIn()
    {
        // actId is sent as the number's string form, and the same number is the post key used to
        // match the reply.
        Hashtable _hashtable = new Hashtable();
        _hashtable.Add("actId", ((short)1015).ToString());
        _hashtable.Add("userId", GameManager._Player.PlayerId);
        HttpClient.getInstance().post(_hashtable, (short)1015, null);
    }

    public static void RcvSendQQCheckIn(Notification notify)
    {
        ByteMessage _bm;

        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            // Rewards are reset before parsing, so any entry this reply does not mention keeps its
            // reset state.
            ConfigDataModel.getInstance().RestTencentVipRwd();

            DataVipTencentReward _dataYear = ConfigDataModel.getInstance().GetTencentDataByType(DataVipTencentReward.TencentRwdType.Annual);
            DataVipTencentReward _dataSuper = ConfigDataModel.getInstance().GetTencentDataByType(DataVipTencentReward.TencentRwdType.Luxe);
            DataVipTencentReward _dataFirst = ConfigDataModel.getInstance().GetTencentDataByType(DataVipTencentReward.TencentRwdType.Onece);

            bool _isBlue = _bm.readByte().ToBool();
            // When the first byte is false, nothing more is read and the reset states stand.
            if (_isBlue)
            {
                //蓝钻领取
                bool _First = _bm.readByte().ToBool();
                // A true byte means the reward was claimed (Already), and false means it can be
                // taken (CanTake). The same mapping is used below.
                _dataFirst.state = _First ? DataVipTencentReward.State.Already : DataVipTencentReward.State.CanTake;

                //年费领取
                bool _isYear = _bm.readByte().ToBool();
                // The claimed byte is present only when the preceding flag byte is true. Reading
                // it unconditionally would shift every later field.
                if (_isYear)
                {
                    bool _Year = _bm.readByte().ToBool();
                    _dataYear.state = _Year ? DataVipTencentReward.State.Already : DataVipTencentReward.State.CanTake;
                }

                //豪华蓝钻领取
                bool _isSuperVip = _bm.readByte().ToBool();
                if (_isSuperVip)
                {
                    bool _Super = _bm.readByte().ToBool();
                    _dataSuper.state = _Super ? DataVipTencentReward.State.Already : DataVipTencentReward.State.CanTake;
                }

                //每日领取
                int _serverLv = _bm.readInt();
                // The server level is stored on QQBP and also picks the daily entry. If no entry
                // exists for that level, its byte has still been read, so the stream stays
                // aligned, but no state is set.
                QQBP.getInstance().TmpQQCheckInVipLv = _serverLv;
                bool _everyday = _bm.readByte().ToBool();
                DataVipTencentReward _dataDay = ConfigDataModel.getInstance().GetTencentDailyData(_serverLv);
                if (_dataDay != null)
                {
                    _dataDay.state = _everyday ? DataVipTencentReward.State.Already : DataVipTencentReward.State.CanTake;
                }
            }
            LuaCavManager.PushCavNode(UIRootType.QQCheckIn);
        }
    }

    public static void PullRwd(int id)
    {
        Hashtable _hashtable = new Hashtable();
        _hashtable.Add("actId", ((short)1016).ToString());
        _hashtable.Add("userId", GameManager._Player.PlayerId);
        _hashtable.Add("id", id);
        HttpClient.getInstance().post(_hashtable, (short)1016, null);
    }

    public static void RcvPullRwd(Notification notify)
    {
        ByteMessage _bm;
        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            // The reward panel is registered before the reply id is read.
            GameManager.RegisterRwdPanel(ExtensionFunction.GetLanguage("tip_lanzuan_reward"));
            int _id = _bm.readInt();
            DataVipTencentReward _data = ConfigDataModel.getInstance().GetTencentDailyDataById(_id);
            // The entry is looked up by the id in the reply, not by the id that was sent.
            _data.state = DataVipTencentReward.State.Already;

            // Recomputed after marking, so the flag reflects the entry just claimed.
            CheckHaveRwd();

            LuaCavManager.RefreshCurrCanvas(0);
        }
    }

    //大厅界面右上角点击头像处是否提示
    public static void CheckHaveRwd()
    {
        GameManager._Player.HaveBlueVipRwd = ConfigDataModel.getInstance().HaveTencentVipRwd();
    }
}
