/*
 * Static data shared by all rabbits: evolution quests keyed by rabbit id, unlock texts for three
 * equip slots, a constant BaseProperty, and the rule that picks which skill a rabbit shows for
 * each skill group. RabbitInfo reads evolution quests and top-layer skills from here. Clear
 * empties only the quest dictionary.
 */
using System.Collections.Generic;

public static class RabbitMergeHelper
{
     //evolute

    private static Dictionary<int, QuestInfo> mRabbitQuestDict = new Dictionary<int, QuestInfo>();


    public static void Clear()
    {
        mRabbitQuestDict.Clear();
    }

    /// <summary>
    /// An existing entry is reset in place rather than replaced, so a QuestInfo reference obtained
    /// earlier sees the new data.
    /// </summary>
    public static void AddEvoluteQuest(int rabbitId, QuestServerInfo srvInfo)
    {
        QuestInfo info = new QuestInfo(srvInfo);
        if (mRabbitQuestDict.ContainsKey(rabbitId))
        {
            mRabbitQuestDict[rabbitId].Reset(srvInfo);
        }
        else
        {
            mRabbitQuestDict[rabbitId] = new QuestInfo(srvInfo);
        }
    }

    public static bool IsRabbitEvoluteState(int rabbitId, out QuestInfo questInfo)
    {
        return mRabbitQuestDict.TryGetValue(rabbitId, out questInfo);
    }

    public static void RemoveRbtEvolute(int rabbitId)
    {
        mRabbitQuestDict.Remove(rabbitId);
    }

    /// <summary>
    /// Matches by quest id and updates only the first match.
    /// </summary>
    public static void UpdateEvoluteQuest(QuestServerInfo srvInfo)
    {
        foreach(QuestInfo qi in mRabbitQuestDict.Values)
        {
            if (qi.questId == srvInfo.id)
            {
                qi.UpdateQuestProcess(srvInfo.status, srvInfo.param, null);
                return;
            }
        }
    }



    //equip

    private static string[] equipSlotGeneralCondition = new string[3];

    /// <summary>
    /// Reads a length, then for each entry a slot byte, a condition id and an index into
    /// GlobalConstant.EquipUnlockConditionStrs. The word built from these is stored at that slot,
    /// so slots must fall in 0 to 2.
    /// </summary>
    public static void InitEquipSlotCondition(ByteMessage bm)
    {
        short len = bm.readArrLength();

        for (short i = 0; i < len; ++i)
        {
            byte slot = bm.readByte();
            int conditionId = bm.readInt();
            int conditionWord = bm.readInt();

            equipSlotGeneralCondition[slot] = 
                SingletonBase<ConfigDataModel>.getInstance().GetConditionWord(conditionId, 
                GlobalConstant.EquipUnlockConditionStrs[conditionWord]);
        }
    }

    /// <summary>
    /// Null until InitEquipSlotCondition has filled that slot.
    /// </summary>
    public static string GetEquipSlotUnlockWord(byte slot)
    {
        return equipSlotGeneralCondition[slot];
    }

    //proporty

    private static BaseProperty rabbitPropertyConst = new BaseProperty();

    public static BaseProperty GetRabbitConstant()
    {
        return rabbitPropertyConst;
    }


    //skill


    public static RabbitSkillItem[] GetTopLayerSkillGrp(int rabbitId, List<int> unlockSkills)
    {
       

        // Only the first two skill groups are examined, so classify needs at least two elements.
        // For each non-null group the last skill is shown if unlocked, otherwise the first, marked
        // unlocked only if it is. With group [5, 6, 7]: unlocks {5} give 5 unlocked, {7} give 7
        // unlocked, and none give 5 locked. A null group leaves its entry at the default value.
        RabbitSkillItem[] ret = new RabbitSkillItem[2];

        LinkedList<int>[] classify = SingletonBase<ConfigDataModel>.getInstance().GetRabbitBase(rabbitId).skillClassify;


        for (int j = 0; j < 2; ++j)
        {
            if (classify[j] == null)
            {
                continue;
            }

            int firstSkillId = classify[j].First.Value;
            int lastSkillId = classify[j].Last.Value;

            bool isFirstUnlock = unlockSkills.Contains(firstSkillId);
            bool isLastUnlock = unlockSkills.Contains(lastSkillId);

            if (isLastUnlock)
            {
                ret[j].rabbitSkillId = lastSkillId;
                ret[j].isUnlocked = true;
            }
            else if (isFirstUnlock)
            {
                ret[j].rabbitSkillId = firstSkillId;
                ret[j].isUnlocked = true;
            }
            else
            {
                ret[j].rabbitSkillId = firstSkillId;
                DataRabbitSkill skill = SingletonBase<ConfigDataModel>.getInstance().GetRabbitSkill(firstSkillId);
                RabbitInfo info = GameManager._Player.GetRabbit(rabbitId);

                ret[j].isUnlocked = false;
            }
        }


        return ret;
    }


}
