/*
 * Tracks the items a player brings into a race: owned counts from the server, bought effects per
 * race origin, and a buffer of selected usages. RefreshPrepareData replaces the owned counts and
 * clears the buffer; server acknowledgments then adjust the dictionaries one unit at a time, and
 * OnItemBoughtAck also calls the callback registered for its bought type.
 * GetPrepareEffectOverrideResult merges effects with the buffer and keeps one item per ladder
 * group, and GetPrepareEffectToSrv keeps from that result only the items not already bought as
 * effects. The instance is a lazy singleton that Clear drops.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

public class RacePrepareManager
{
    private static RacePrepareManager instance;
    /// <summary>
    /// Its int values index onItemOptionGrp, so a third member would index past the two slots.
    /// </summary>
    public enum RaceItemBoughtType
    {
        Effect,
        Item,
    }

    /// <summary>
    /// Holds one callback per RaceItemBoughtType, which OnItemBoughtAck invokes.
    /// </summary>
    Action<int>[] onItemOptionGrp = new Action<int>[2];

    /// <summary>
    /// Bought effect counts per race origin, indexed by the int value of RaceOriginType; an origin
    /// of 2 or more is out of range.
    /// </summary>
    Dictionary<int, int>[] prepareEffectDict = new Dictionary<int, int>[2];

    Dictionary<int, int> prepareItemDict = new Dictionary<int, int>();

    /// <summary>
    /// Counts of usages selected for the next race; emptied by every RefreshPrepareData.
    /// </summary>
    Dictionary<int, int> prepareBufferDict = new Dictionary<int, int>();

    public RacePrepareManager()
    {
        for(int i = 0; i < 2; i++)
        { 
            prepareEffectDict[i] = new Dictionary<int, int>();
        }
    }

    public static RacePrepareManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RacePrepareManager();
            }

            return instance;
        }
    }

    public static void Clear()
    {
        instance = null;
    }

    /// <summary>
    /// Adds num to the owned count, starting from zero for a new id.
    /// </summary>
    public void AddItemFromReward(int itemId, int num)
    {
        if(prepareItemDict.ContainsKey(itemId))
        {
            int value = prepareItemDict[itemId];
            prepareItemDict[itemId] = value + num;
        }
        else
        {
            prepareItemDict[itemId] = num;
        }
    }


    /// <summary>
    /// Four slots indexed by the origin type byte.
    /// </summary>
    SpawnBase[] ladderTreasures = new SpawnBase[4];
    public void RefreshTreasurePrice(ByteMessage bm, byte originType)
    {
        // Reads two ints in message order: first the resource id, then the price value.
        ladderTreasures[originType].id = (ResourceManager.GetResTypeId(bm.readInt()));
        ladderTreasures[originType].para = bm.readInt();
    }

    public SpawnBase GetTreasurePrice(int originType)
    {
        return ladderTreasures[originType];
    }

    public void RefreshPrepareData(ByteMessage bm)
    {
        if(prepareItemDict.Count > 0)
        {
            prepareItemDict.Clear();
        }

        // Reads the array length first, then each entry as an int id and a short count; if an id
        // repeats, its last count is kept.
        for (short i = bm.readArrLength(), j = 0; j < i; j++)
        {
            int itemId = bm.readInt();
            int num = bm.readShort();
            if(!prepareItemDict.ContainsKey(itemId))
            {
                prepareItemDict.Add(itemId, num);
            }
            else
            {
                prepareItemDict[itemId] = num;
            }
        }

        //Unify
        List<DataStartItem> items = ConfigDataModel.getInstance().GetRaceItemData();

        // Every configured start item gets an entry, with count 0 when the server sent none.
        for (int i = 0; i < items.Count; i++)
        {
            if (!prepareItemDict.ContainsKey(items[i].startItemId))
            {
                prepareItemDict.Add(items[i].startItemId, 0);
            }
        }

        // Selections made before the refresh are dropped; effect counts are kept.
        prepareBufferDict.Clear();
    }

    public void ResisterPrepareAction(RaceItemBoughtType type, Action<int> callback)
    {
        // Replaces any callback registered earlier for the same type.
        onItemOptionGrp[(int)type] = callback;
    }

    /// <summary>
    /// 将Num为0的移除其必要性
    /// </summary>
    public List<int> GetPrepareEffectOverrideResult(RaceOriginType origin)
    {
        // Sums effect and buffer counts per id; neither dictionary is changed.
        Dictionary<int, int> result = PlusOperator(prepareEffectDict[(int)origin], prepareBufferDict);
        List<int> idList = new List<int>();
        ConfigDataModel model = ConfigDataModel.getInstance();
        
        Dictionary<int, List<SpawnBase>> kGroup = new Dictionary<int, List<SpawnBase>>();
        foreach (int k in result.Keys)
        {
            // Groups ids by ladderClassify.id and keeps each id's para: ids 10 and 11 in group 5
            // with para 2 and 4 land in one list.
            SpawnBase kason = model.GetRaceItem(k).ladderClassify;
            if(!kGroup.ContainsKey(kason.id))
            {
                kGroup[kason.id] = new List<SpawnBase>();
            }
            kGroup[kason.id].Add(new SpawnBase( k, kason.para));
        }

        foreach(List<SpawnBase> k in kGroup.Values)
        {
            // Sorting by para descending puts the winner first, so 11 is chosen in that example;
            // for equal para the pick is not fixed because List.Sort is unstable.
            k.Sort((SpawnBase x, SpawnBase y) => { return y.para - x.para;  });
            idList.Add(k[0].id);
        }

        // One id per group, returned in ascending id order.
        idList.Sort();
        return idList;
    }

    /// <summary>
    /// 之前生成的数据拿去给服务器
    /// 去除新生成的数据
    /// </summary>
    public List<int> GetPrepareEffectToSrv(RaceOriginType origin)
    {
        List<int> original = GetPrepareEffectOverrideResult(origin);
        if(original == null)
        {
            return null;
        }

        // Walks backwards so RemoveAt does not shift entries not yet visited; ids already bought
        // as effects for this origin are dropped, which leaves the picks that came only from the
        // buffer.
        for(int i = original.Count - 1; i >= 0; i--)
        {
            if(prepareEffectDict[(int)origin].ContainsKey(original[i]))
            {
                original.RemoveAt(i);
            }
        }

        return original;
    }

    //[效果物品+道具]
    public Dictionary<int, int> GetPrepareTotalOwnItemDict(RaceOriginType origin)
    {
        // Starts from a copy of the owned counts, so the stored dictionary is not changed.
        Dictionary<int, int> ownItemDict = new Dictionary<int, int>(prepareItemDict);
        Dictionary<int, int> effectDict = prepareEffectDict[(int)origin];
        foreach (KeyValuePair<int, int> kv in effectDict)
        {
            if(ownItemDict.ContainsKey(kv.Key))
            {
                // Mathf.Min caps the effect value at zero, so an effect of 2 adds nothing and an
                // effect of -1 lowers the owned count by one; effects for ids that are not owned
                // are skipped.
                int effectNum = Mathf.Min(kv.Value, 0);
                int origin_ = effectNum + ownItemDict[kv.Key]; ;
                ownItemDict[kv.Key] = origin_;
            }
        }

        return ownItemDict;
    }

    public int GetEndlessItemNum(int id)
    {
        Dictionary<int, int> ownItemDict = GetPrepareTotalOwnItemDict(RaceOriginType.Endless);
        // Unknown ids give 0.
        return ownItemDict.ContainsKey(id) ? ownItemDict[id] : 0;
    }

    /// <summary>
    /// 选择未加入,已经加入没用,临界数据.
    /// </summary>
    public bool HaveItemSelectedOption(int itemId)
    {
        return prepareItemDict.ContainsKey(itemId) && prepareItemDict[itemId] > 0;
    }

    public int GetPrepareTotalOwnSimple(int id, RaceOriginType origin)
    {
        int num = 0;
        if (prepareItemDict.ContainsKey(id))
        {
            num += prepareItemDict[id];
        }

        if (prepareEffectDict[(int)origin].ContainsKey(id))
        {
            // Follows the same rule as GetPrepareTotalOwnItemDict for one id, except that a
            // non-positive effect is added even when the id is not owned.
            num += Mathf.Min(0, prepareEffectDict[(int)origin][id]);
        }

        return num;
    }

    public void UsedItem(int id)
    {
        if(prepareItemDict.ContainsKey(id))
        {
            int originNum = prepareItemDict[id];
            // Decrements only from 1 or more, so the count never goes below 0; unknown ids are
            // ignored.
            if(originNum >= 1)
            {
                prepareItemDict[id]--;
            }
        }
    }

    //////////////////////////////////////////

    public void OnItemUsageAck(int itemId)
    {
        AddItemDict(prepareBufferDict, itemId);
    }

    /// <summary>
    /// 选择未加入,已经加入没用,临界数据.
    /// </summary>
    public bool HaveUsageSelection(int itemId)
    {
        return prepareBufferDict.ContainsKey(itemId) && prepareBufferDict[itemId] > 0;
    }
    public void OnItemUnSelectAck(int itemId)
    {
        // The id must be in the buffer; otherwise RemoveItemDict throws KeyNotFoundException.
        RemoveItemDict(prepareBufferDict, itemId);
    }

    /// <summary>
    /// 确认服务器与客户端的类型统一,那么可以干了
    /// </summary>
    public void OnItemBoughtAck(int itemId, RaceOriginType origin, RaceItemBoughtType boughtType)
    {
        // Effect purchases are counted for their origin only, while item purchases go to the owned
        // counts shared by all origins.
        if(boughtType == RaceItemBoughtType.Effect)
        {
            AddItemDict(prepareEffectDict[(int)origin], itemId);
        }
        else
        {
            AddItemDict(prepareItemDict, itemId);
        }

        // The callback runs after the count is updated, so it sees the new value.
        if(onItemOptionGrp[(int)boughtType] != null)
        {
            onItemOptionGrp[(int)boughtType](itemId);
        }
    }

    public void AddItemFromCollection(int rewardId, int num)
    {

    }
    
    public static Dictionary<int, int> PlusOperator(Dictionary<int, int> a, Dictionary<int, int> b)
    {
        // Works on a copy of a, so neither input is changed: {1:2} plus {1:1, 3:4} gives {1:3,
        // 3:4}.
        Dictionary<int, int> temp = new Dictionary<int, int>(a);
        foreach(KeyValuePair<int, int> kv in b)
        {
            if(temp.ContainsKey(kv.Key))
            {
                temp[kv.Key] = kv.Value + temp[kv.Key];
            }
            else
            {
                temp.Add(kv.Key, kv.Value);
            }
        }

        return temp;
    }
    #region 私有操作
    private void RemoveItemDict(Dictionary<int, int> target, int id)
    {
        // A count of 1 removes the key instead of leaving a zero; an id that is not present throws
        // KeyNotFoundException.
        int num = target[id];
        if (num == 1)
        {
            target.Remove(id);
        }
        else
        {
            target[id] = num -= 1;
        }
    }

    private void AddItemDict(Dictionary<int, int> target, int id)
    {
        if (target.ContainsKey(id))
        {
            int num = target[id];
            target[id] = num += 1;
        }
        else
        {
            target[id] = 1;
        }
    }

    /// <summary>
    /// 主要是供给UI显示的数据
    /// </summary>
    public List<DataStartItem> GetStartItemInfo(int type)
    {
        Dictionary<int, DataStartItem> itemDict = ConfigDataModel.getInstance().GetStartItem();
        List<DataStartItem> infoList = new List<DataStartItem>();
        foreach (KeyValuePair<int, DataStartItem> kv in itemDict)
        {
            // Keeps the start items whose CheckItemMode accepts type, then sorts them with
            // CompareCmd.DoCompare.
            if (kv.Value.CheckItemMode(type))
            {
                infoList.Add(kv.Value);
            }
        }
        infoList.Sort(CompareCmd.DoCompare);
        return infoList;
    }
    #endregion
}
