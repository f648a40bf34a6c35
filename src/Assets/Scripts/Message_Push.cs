/*
 * Handles a batched server push. The message holds an array length, then one entry per push, each
 * made of a type byte followed by a payload whose layout depends on the type. Each case must read
 * exactly its own payload from the shared ByteMessage, because the next entry's type byte is read
 * straight after it. A type byte that matches no case reads nothing more. After the loop the
 * background and current canvas are refreshed once for the whole batch.
 */
using System.Collections.Generic;

public static class Message_Push
{
    /// <summary>
    /// The numeric values are the type bytes on the wire, numbered on from RefreshQuest = 1, so
    /// GoldFreeNums is 8. Inserting or reordering members would shift every later value.
    /// </summary>
    private enum ServerPushType
    {
        RefreshQuest = 1,
        RefreshLevel,
        RefreshCehckIn,
        Vip,
        FatigueChangeAttribute,
        AvatarChangeAttribute, //change avatar
        FirstShaderReward,

        GoldFreeNums,

        RefreshLevelStamina,
        EndlessKey,
        FirstRecharge,
    }

    public static void OnServerPushMessage(Notification notify)
    {
        ByteMessage _bm = notify.GetBm();
        short _pushArrLength = _bm.readArrLength();

        for (short i = 0; i < _pushArrLength; i++)
        {
            byte _pushType = _bm.readByte();

            switch ((ServerPushType)_pushType)
            {
                case ServerPushType.RefreshLevel:
                    //推送当日刷新 解锁新关卡数据的推送类型
                    GameManager._Player.ResetOnMidnight();
                    break;
                case ServerPushType.RefreshCehckIn:
                    CheckInManager.Mgr.InitCheckInData(_bm);
                    break;
                case ServerPushType.RefreshQuest:
                    {
                        //任务推送，刷新任务数据
                        short _questNum = _bm.readArrLength();
                        List<QuestServerInfo> _questList = new List<QuestServerInfo>();
                        QuestManager _mg = QuestManager.Instance;
                        for (int j = 0; j < _questNum; j++)
                        {
                            QuestServerInfo _info = MessagePackFactory.SynaQuestInfoBase(_bm);
                            _questList.Add(_info);
                        }

                        _mg.InitQuestContent(_questList);
                        byte _questType = _bm.readByte();
                        // A flag is true only when its byte equals 1. Any other value, including
                        // 2, reads as false.
                        bool _beReset = _bm.readByte() == 1;
                        bool _beSaved = _bm.readByte() == 1;
                        _mg.CacheBaseStatus(_questType, _beReset, _beSaved);
                        break;
                    }
                case ServerPushType.Vip:
                    //vip推送，数据归零
                    GameManager._Player.GetVip.SetVip(0, 0);
                    LevelInfoController.Instance.ClearVipLeftTime();
                    break;
                case ServerPushType.FatigueChangeAttribute:
                    //体力改变（经验杯不主动推，当前属性变化时服务器推送 包括等级升级）
                    short _chgNum = _bm.readArrLength();

                    for (short j = 0; j < _chgNum; j++)
                    {
                        MessagePackFactory.SyncRabbitProp(_bm);
                    }

                    break;
                case ServerPushType.AvatarChangeAttribute:
                    //当前属性变化时服务器推送
                    int _rbtId = _bm.readInt();
                    int _oldAvId = _bm.readInt();
                    // _chgNum was declared in the previous case. Switch sections share one scope,
                    // so it is reassigned here rather than redeclared.
                    _chgNum = _bm.readArrLength();

                    for (short j = 0; j < _chgNum; j++)
                    {
                        MessagePackFactory.SyncRabbitProp(_bm);
                    }

                    // The two ids are read before the property records and used only after all of
                    // them are synced.
                    GameManager._Player.GetRabbit(_rbtId).RemoveTimeLimitAv(_oldAvId);
                    break;
                case ServerPushType.FirstShaderReward:
                    GameManager._Player.IsShare = _bm.readByte() == 1;
                    GameManager._Player.IsDailyShare = _bm.readByte() == 1;
                    break;
                case ServerPushType.GoldFreeNums:
                    // The byte is read so that the next push entry starts at the right position.
                    byte _num = _bm.readByte();
                    break;
                case ServerPushType.RefreshLevelStamina:
                    int _lvId = _bm.readInt();
                    // Payload is a level id and then two ints, the current and the next stamina
                    // cost, written onto that level's info.
                    LevelInfo _levelInfo = LevelInfoController.Instance.GetLevelInfo(_lvId);
                    _levelInfo.StaminaCost = _bm.readInt();
                    _levelInfo.NextStaminaCost = _bm.readInt();
                    break;
                case ServerPushType.EndlessKey:
                    int keyCount = _bm.readInt();
                    GameManager._Player.SetEndlessKey(keyCount);
                    break;
                case ServerPushType.FirstRecharge:
                    GameManager._Player.flagInfo.ResetFirstFlag();
                    break;
            }
        }

        // These refreshes run once after the batch, even when the array is empty.
        LuaCavManager.OnBGRefresh();
        LuaCavManager.RefreshCurrCanvas(0);
    }
}
