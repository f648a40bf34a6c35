// One global (levelling) quest as the server sends it in 1550/1552.
// Wire layout: i32 id, b state (0 new, 1 doing, 2 finish), i64 value, i64 lastValue, i32 maxValue,
// str icon, str nameKey, str descKey, str uiReward ("type_id_num").
using System;

public class GlobalQuestInfo : IComparable<GlobalQuestInfo>
{
    public enum GlobalQuestState
    {
        New,
        Doing,
        Finish,
    }

    // What the quest shows: its icon, name and description words and its reward.
    public class GlobalQuestData
    {
        public string targetIcon;
        public string targetName;
        public string targetDesc;
        public string targetUiReward;
    }

    public int id;
    public GlobalQuestState state;
    public long value;
    public long lastValue;
    public int maxValue;
    public GlobalQuestData data = new GlobalQuestData();

    private GlobalQuestInfo()
    {
    }

    public GlobalQuestInfo(ByteMessage bm)
    {
        id = bm.readInt();
        // A byte above 2 gives an unnamed state, which isFinish and isNew both treat as false.
        state = (GlobalQuestState)bm.readByte();
        value = bm.readLong();
        lastValue = bm.readLong();
        maxValue = bm.readInt();
        data.targetIcon = bm.readString();
        data.targetName = bm.readString();
        data.targetDesc = bm.readString();
        data.targetUiReward = bm.readString();
    }

    public GlobalQuestInfo Copy()
    {
        // The copy is shallow: it shares the same GlobalQuestData object with this one.
        return (GlobalQuestInfo)MemberwiseClone();
    }

    public bool isFinish()
    {
        return state == GlobalQuestState.Finish;
    }

    public bool isNew()
    {
        return state == GlobalQuestState.New;
    }

    // Progress moved since the last push.
    public bool HasAni()
    {
        return value != lastValue;
    }

    public int GetMaxValue()
    {
        return maxValue;
    }

    public double GetProgress()
    {
        // A maxValue of 0 or less counts as complete. The result is capped at 1, so 150 of 100
        // gives 1.0.
        return maxValue <= 0 ? 1d : Math.Min(1d, (double)value / maxValue);
    }

    public double GetLastProgress()
    {
        return maxValue <= 0 ? 1d : Math.Min(1d, (double)lastValue / maxValue);
    }

    public string GetProgressText()
    {
        // The shown value is capped at the maximum. For example, 120 of 100 shows "100/100".
        return Math.Min(value, maxValue) + "/" + maxValue;
    }

    public string GetDesc()
    {
        // The description text receives maxValue as {0}.
        return string.Format(ExtensionFunction.GetLanguage(data.targetDesc), maxValue);
    }

    // Finished quests first, then by id.
    public int CompareTo(GlobalQuestInfo other)
    {
        // Higher states come first (Finish, then Doing, then New), then ids in ascending order.
        if (state != other.state)
            return other.state - state;
        return id - other.id;
    }
}
