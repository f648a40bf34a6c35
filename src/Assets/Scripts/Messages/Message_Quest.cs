/*
 * Requests the global quest list with command 1550 and runs an optional callback once the reply
 * has rebuilt the list. A push handler also rebuilds the list, reports the level and experience
 * change to QuestManager, and may trigger an unlock check.
 */
using UnityEngine.Events;

public static class Message_Quest
{
    static QuestManager mg { get { return QuestManager.Instance; } }
    public static void SendQuestList(UnityEngine.Events.UnityAction act = null)
    {
        // The action is passed as the request's parameters, and RcvGlobalQuestList gets it back
        // through GetParas(1550).
        MessageUtil.Post(1550, null, act);
    }

    public static void RcvGlobalQuestList(Notification notify)
    {
        ByteMessage _bm;
        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            // The list is cleared before refill, so it mirrors the reply. When the count is 0 it
            // ends up empty.
            mg.GlobalQuestList.Clear();
            mg.GlobalQuestLv = _bm.readInt();
            mg.GlobalQuestExp = _bm.readInt();
            short _num = _bm.readShort();
            for (int i = 0; i < _num; i++)
            {
                mg.GlobalQuestList.Add(new GlobalQuestInfo(_bm));
            }

            object _paras = ServerLoadingManager.getInstance().GetParas(1550);
            if (_paras != null)
            {
                // A parameter that is not a UnityAction becomes null through as, and that null is
                // passed to DoAction.
                UnityAction _act = _paras as UnityAction;
                BpUtil.DoAction(_act);
            }
        }
    }

    public static void RcvGlobalQuestPush(Notification notify)
    {
        ByteMessage _bm;
        if (MessageUtil.PackNormalMessage(out _bm, notify))
        {
            // The four ints are passed to GlobalQuestPushDone in the same order they are read.
            int _lvo = _bm.readInt();
            int _lvn = _bm.readInt();
            int _expn = _bm.readInt();
            int _expo = _bm.readInt();

            mg.GlobalQuestList.Clear();
            short _num = _bm.readShort();
            for (int i = 0; i < _num; i++)
            {
                mg.GlobalQuestList.Add(new GlobalQuestInfo(_bm));
            }
            mg.GlobalQuestPushDone(_lvo, _lvn, _expn, _expo);

            // Any new level of 1 or more triggers the unlock check, and 0 or less skips it.
            if (_lvn >= 1)
            {
                SystemInfoManager.Instance.QuestUpgradeCheckUnlock();
            }

            // The float is read for every publisher but stored only for QQClient.
            float _flo = _bm.readFloat();
            if (GameManager.publisher == Publisher.QQClient)
            {
                QQBP.getInstance().RewardRate = _flo;
            }
        }
    }
}
