/*
 * Keeps one lazily created shared registry of nitro cores keyed by id. ConstrucstCoreData fills it
 * from a server byte message, and ReConstructCoreInfo, SyncCoreFatigueData, CoreUnlock and CoreGot
 * patch entries later. Query methods walk the dictionary values to total levels and stars, filter
 * by tree type or lock state, and build sorted lists for screens. GetCoreList rebuilds the public
 * CoreList with the worn core first, and the index, next and previous helpers read that list as it
 * stands, so it must be built before they are used. Selection state lives on each core's State and
 * is set by ChooseWear, Choosen and RestCoreClickType.
 */
using System.Collections.Generic;

public class NitroCoreInfoController
{
    /// <summary>
    /// Lookups use the indexer, so an id missing from this map throws KeyNotFoundException in
    /// GetCoreInfo, CoreUnlock, CoreGot, ReConstructCoreInfo and SyncCoreFatigueData.
    /// </summary>
    private Dictionary<int, NitroCoreInfo> nitroCoreDict;
    private static NitroCoreInfoController instance;
    /// <summary>
    /// GetBlackTecItems reads six keys through the indexer and throws if any is absent;
    /// UpdateBlackTec only ever writes two of them.
    /// </summary>
    public Dictionary<CoreBlackTecType, int> BlackTecDictionary = new Dictionary<CoreBlackTecType, int>();
    /// <summary>
    /// Rebuilt by GetCoreList; GetCoreIndex, IsMaxIndex, GetNextCoreInfo and GetLastCoreInfo read
    /// whatever it last held.
    /// </summary>
    public List<NitroCoreInfo> CoreList = new List<NitroCoreInfo>();
    /// <summary>
    /// Shared buffer for GetUnlockCoreList and GetLockedCoreList: the list either one returns is
    /// cleared and refilled by the next call to either, so an earlier result changes under its
    /// holder.
    /// </summary>
    private List<NitroCoreInfo> tempCoreList;

    public NitroCoreInfoController()
    {
        nitroCoreDict = new Dictionary<int, NitroCoreInfo>();
        tempCoreList = new List<NitroCoreInfo>();
    }

    public bool IsRide(int id)
    {
        // True for exactly the five listed ids; 102 and every other id give false.
        if (id != 101 && id != 103 && id != 104 && id != 105 && id != 106)
        {
            return false;
        }
        return true;
    }

    public NitroCoreInfo GetCoreInfo(int coreId)
    {
        return nitroCoreDict[coreId];
    }

    public NitroCoreInfo GetChoosenInfo()
    {
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        // Returns the first Choosen core in dictionary enumeration order, or null when none is
        // chosen.
        foreach (NitroCoreInfo item in values)
        {
            if (item.State == CoreListClickType.Choosen)
            {
                return item;
            }
        }
        return null;
    }

    public int GetLevelSum()
    {
        int result = 0;
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        foreach (NitroCoreInfo item in values)
        {
            // Only owned cores count: owned cores at levels 3 and 5 plus an unowned one at 7 give
            // 8.
            if (item.IsHas)
            {
                result += item.NowLevel;
            }
        }
        return result;
    }

    public int GetStarSum()
    {
        int result = 0;
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        foreach (NitroCoreInfo item in values)
        {
            if (item.IsHas)
            {
                result += item.NowStar;
            }
        }
        return result;
    }

    public int GetMaxStarSum()
    {
        int result = 0;
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        // Unlike the current sums, the max sums include every core, owned or not.
        foreach (NitroCoreInfo item in values)
        {
            result += item.MaxStarNum;
        }
        return result;
    }

    public int GetMaxLevelSum()
    {
        int result = 0;
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        foreach (NitroCoreInfo item in values)
        {
            result += item.Maxlevel;
        }
        return result;
    }

    public void GetBlackTecItems(NitroCoreInfo curInfo)
    {
        // Reads through Instance rather than this, so it always uses the shared singleton's black
        // tech values.
        curInfo.btLevelID = Instance.BlackTecDictionary[CoreBlackTecType.LevelId];
        curInfo.btLevelProperty = Instance.BlackTecDictionary[CoreBlackTecType.LevelPropertry];
        curInfo.btLevelMaxProperty = Instance.BlackTecDictionary[CoreBlackTecType.LevelMaxPropertry];
        curInfo.btStarID = Instance.BlackTecDictionary[CoreBlackTecType.StarId];
        curInfo.btStarProperty = Instance.BlackTecDictionary[CoreBlackTecType.StarPropertry];
        curInfo.btStarMaxProperty = Instance.BlackTecDictionary[CoreBlackTecType.StarMaxPropertry];
    }

    public float SetBlackTecIconValue(NitroCoreInfo info, bool isLevel)
    {
        bool flag = true;
        float result = 0f;
        bool flag2 = isLevel;
        if (!flag2)
        {
            // Star sum of owned cores over this core's max times the number of all cores: 3 cores,
            // MaxStarNum 5 and a star sum of 6 give 6 / 15 = 0.4. The division is in float, so a
            // zero denominator yields Infinity or NaN instead of throwing.
            result = (float)GetStarSum() / (float)(info.MaxStarNum * GetCoreListInfo().Count);
        }
        else if (flag2 == flag)
        {
            // flag is always true, so every isLevel call lands here and uses the same formula with
            // levels.
            result = (float)GetLevelSum() / (float)(info.Maxlevel * GetCoreListInfo().Count);
        }
        return result;
    }

    public void UpdateBlackTec(CoreBlackTecType type, int num)
    {
        // Only the two property types are stored; any other type is ignored.
        switch (type)
        {
            case CoreBlackTecType.LevelPropertry:
                BlackTecDictionary[CoreBlackTecType.LevelPropertry] = num;
                break;
            case CoreBlackTecType.StarPropertry:
                BlackTecDictionary[CoreBlackTecType.StarPropertry] = num;
                break;
        }
    }

    public void CoreUnlock(int id, CoreBuyType buytype = CoreBuyType.Origin)
    {
        // Marks the core unlocked and records how it was bought but leaves IsHas as it is; CoreGot
        // sets both flags.
        NitroCoreInfo nitroCoreInfo = nitroCoreDict[id];
        nitroCoreInfo.IsUnlocked = true;
        nitroCoreInfo.BuyType = buytype;
        UnityEngine.Debug.Log("CoreUnlock ID : " + id + " buyType : " + buytype);
    }

    public void CoreGot(int id)
    {
        NitroCoreInfo nitroCoreInfo = nitroCoreDict[id];
        nitroCoreInfo.IsHas = true;
        nitroCoreInfo.IsUnlocked = true;
        UnityEngine.Debug.Log("CoreGot ID : " + id);
    }

    public NitroCoreInfo GetPreviousCoreInfo(int id)
    {
        NitroCoreInfo nitroCoreInfo = nitroCoreDict[id];
        // A previousId of 0 means the core has no predecessor, and null is returned.
        if (nitroCoreInfo.BaseInfo.previousId != 0)
        {
            return GetCoreInfo(nitroCoreInfo.BaseInfo.previousId);
        }
        return null;
    }

    public List<NitroCoreInfo> GetCoreTreeInfo(CoreTreeType type)
    {
        // Builds a fresh list each call, so sorting it does not touch the dictionary.
        List<NitroCoreInfo> list = new List<NitroCoreInfo>();
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        foreach (NitroCoreInfo item in values)
        {
            if (item.BaseInfo.CoreType == type)
            {
                list.Add(item);
            }
        }
        list.Sort(CompareCmd.DoCompare);
        return list;
    }

    public List<NitroCoreInfo> GetCoreListInfo()
    {
        List<NitroCoreInfo> list = new List<NitroCoreInfo>();
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        foreach (NitroCoreInfo item in values)
        {
            list.Add(item);
        }
        list.Sort(CompareCmd.DoCoreListCompare);
        return list;
    }

    public List<NitroCoreInfo> GetCoreList()
    {
        CoreList.Clear();
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        foreach (NitroCoreInfo item in values)
        {
            // The worn core is left out while filling and inserted at index 0 after sorting, so it
            // heads the list whatever the sort order. If OnWearedCore is not in the dictionary,
            // GetCoreInfo throws after CoreList has already been cleared.
            if (item.Id != instance.OnWearedCore)
            {
                CoreList.Add(item);
            }
        }
        CoreList.Sort(CompareCmd.DoCoreListCompare);
        CoreList.Insert(0, GetCoreInfo(instance.OnWearedCore));
        return CoreList;
    }

    public int GetCoreIndex(NitroCoreInfo coreInfo)
    {
        List<NitroCoreInfo> coreList = CoreList;
        for (int i = 0; i < coreList.Count; i++)
        {
            // Matches by reference, not by Id; -1 means not in CoreList.
            if (coreList[i] == coreInfo)
            {
                return i;
            }
        }
        return -1;
    }

    public bool IsMaxIndex(NitroCoreInfo coreInfo)
    {
        List<NitroCoreInfo> coreList = CoreList;
        for (int i = 0; i < coreList.Count; i++)
        {
            // True only when coreInfo is the last element; an empty list gives false.
            if (coreList[i] == coreInfo && i == coreList.Count - 1)
            {
                return true;
            }
        }
        return false;
    }

    public NitroCoreInfo GetNextCoreInfo(NitroCoreInfo coreInfo)
    {
        List<NitroCoreInfo> coreList = CoreList;
        // The loop stops before the last element, so the last core and an unknown core both get
        // the last element: for [A, B, C], A gives B, while C and an unknown core give C. An empty
        // list throws on index -1.
        for (int i = 0; i < coreList.Count - 1; i++)
        {
            if (coreList[i].Id == coreInfo.Id)
            {
                return coreList[i + 1];
            }
        }
        return coreList[coreList.Count - 1];
    }

    public NitroCoreInfo GetLastCoreInfo(NitroCoreInfo coreInfo)
    {
        List<NitroCoreInfo> coreList = CoreList;
        // Mirror of GetNextCoreInfo: the first core and an unknown core both get the first
        // element, and an empty list throws on index 0.
        for (int i = 1; i < coreList.Count; i++)
        {
            if (coreList[i].Id == coreInfo.Id)
            {
                return coreList[i - 1];
            }
        }
        return coreList[0];
    }

    public static NitroCoreInfoController Instance
    {
        get
        {
            // Created on first access; after Clear the next access yields a new, empty controller.
            if (instance == null)
            {
                instance = new NitroCoreInfoController();
            }
            return instance;
        }
    }

    public static void Clear()
    {
        // Drops all core data; ConstrucstCoreData has to run again before lookups succeed.
        instance = null;
    }

    public int OnWearedCore
    {
        get;
        set;
    }

    public void FixOnWearCore(UnityEngine.Events.UnityAction onFixComplete, bool isShowStore)
    {
        // In store mode the repair message is sent only when CanFatigueRepair holds, and otherwise
        // nothing happens here. Outside it, CanFatigueRepairRace decides, and failing that the
        // race node is popped and the gold error tip shown.
        if (isShowStore)
        {
            if (GetCoreInfo(OnWearedCore).CanFatigueRepair)
            {
                Message_Core.SendNitroRepairMessage1(OnWearedCore, onFixComplete);
            }
        }
        else if (GetCoreInfo(OnWearedCore).CanFatigueRepairRace)
        {
            Message_Core.SendNitroRepairMessage1(OnWearedCore, onFixComplete);
        }
        else
        {
            LuaCavManager.PopCavNodeInRace();
            MessageServerError arg = MessageArgsFactory.CreateSrvErrorArg("tip_gold_error", null);
            GameManager.DynamicWin.ShowServerModule(arg);
        }
    }

    public void UpdateCoreSplitData(ByteMessage bm)
    {
    }

    public void ReConstructCoreInfo(ByteMessage bm)
    {
        // The core id comes first, then the star count, then the level block; reads must keep this
        // order to match the message.
        int key = bm.readInt();
        NitroCoreInfo nitroCoreInfo = nitroCoreDict[key];
        nitroCoreInfo.NowStar = bm.readInt();
        MessagePackFactory.SyncCoreLv(bm, nitroCoreInfo);
    }

    public void ConstrucstCoreData(ByteMessage bm)
    {
        // Message layout: worn core id, black tech block, array length, then for each core its id
        // and an owned byte where 1 means owned. Unowned entries also carry a money package and a
        // buy type byte before the shared base and level blocks.
        OnWearedCore = bm.readInt();
        MessagePackFactory.SyncCoreBlackTec(bm);
        short num = bm.readArrLength();
        for (short num2 = 0; num2 < num; num2 = (short)(num2 + 1))
        {
            NitroCoreInfo nitroCoreInfo = new NitroCoreInfo();
            nitroCoreInfo.Id = bm.readInt();
            nitroCoreInfo.IsHas = bm.readByte() == 1;
            // Set to 1 before the sync calls, which may overwrite it.
            nitroCoreInfo.NowStar = 1;
            if (nitroCoreInfo.IsHas)
            {
                MessagePackFactory.SyncCorebase(bm, nitroCoreInfo);
                MessagePackFactory.SyncCoreLv(bm, nitroCoreInfo);
            }
            else
            {
                nitroCoreInfo.SetMoneyPackage(bm);
                nitroCoreInfo.BuyType = (CoreBuyType)bm.readByte();
                MessagePackFactory.SyncCorebase(bm, nitroCoreInfo);
                MessagePackFactory.SyncCoreLv(bm, nitroCoreInfo);
            }
            // Dictionary.Add throws ArgumentException on a repeated id, so a duplicate in the
            // message, or a second load without Clear, fails here.
            nitroCoreDict.Add(nitroCoreInfo.Id, nitroCoreInfo);
        }
        // Runs only after every core is loaded: each core's chip id is absorbed from the player's
        // item packet, and the count returned is credited through GainSplit.
        ItemPacket itemPacket = GameManager._Player.GetItemPacket();
        foreach (NitroCoreInfo value in nitroCoreDict.Values)
        {
            int num4 = itemPacket.AbsorbItem(value.BaseInfo.coreChipId);
            value.GainSplit(num4);
        }
    }

    public void GainSplitToMap(int splitId, int SplitNum)
    {
        bool flag = false;
        IEnumerator<NitroCoreInfo> enumerator = nitroCoreDict.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Only the first core whose chip id matches is credited; with no match nothing
            // changes.
            if (enumerator.Current.BaseInfo.coreChipId == splitId)
            {
                enumerator.Current.GainSplit(SplitNum);
                flag = true;
                break;
            }
        }
    }

    public void SyncCoreFatigueData(ByteMessage bm)
    {
        short num = bm.readArrLength();
        for (short num2 = 0; num2 < num; num2 = (short)(num2 + 1))
        {
            // Each entry is a core id followed by its fatigue data; an unknown id throws before
            // its data is read.
            int key = bm.readInt();
            nitroCoreDict[key].FatigueInfo.SyncSrvFatigue(bm);
        }
    }

    public List<NitroCoreInfo> GetUnlockCoreList()
    {
        tempCoreList.Clear();
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        foreach (NitroCoreInfo item in values)
        {
            if (item.IsUnlocked)
            {
                tempCoreList.Add(item);
            }
        }
        tempCoreList.Sort(SortInUnlock);
        return tempCoreList;
    }

    public List<NitroCoreInfo> GetLockedCoreList()
    {
        tempCoreList.Clear();
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        foreach (NitroCoreInfo item in values)
        {
            if (!item.IsUnlocked)
            {
                tempCoreList.Add(item);
            }
        }
        tempCoreList.Sort(SortInLock);
        return tempCoreList;
    }

    private int SortInUnlock(NitroCoreInfo font, NitroCoreInfo behind)
    {
        if (font.NowStar == behind.NowStar)
        {
            if (font.NowLevel == behind.NowLevel)
            {
                // More stars first, then higher level, then lower id. For (star 3, level 2, id 7)
                // against (star 3, level 5, id 4) this returns 5 - 2 = 3, so the level 5 core
                // sorts first.
                return font.Id - behind.Id;
            }
            return behind.NowLevel - font.NowLevel;
        }
        return behind.NowStar - font.NowStar;
    }

    private int SortInLock(NitroCoreInfo font, NitroCoreInfo behind)
    {
        if (font.SplitNum == behind.SplitNum)
        {
            // More splits first; ties go to the lower id.
            return font.Id - behind.Id;
        }
        return behind.SplitNum - font.SplitNum;
    }

    public NitroCoreTipStatus GetCoreTipStatus()
    {
        // Both flags start false and are set independently, so both can be true at once.
        NitroCoreTipStatus result = default(NitroCoreTipStatus);
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        foreach (NitroCoreInfo item in values)
        {
            if (item.NeedRedTip)
            {
                if (item.IsUnlocked)
                {
                    result.haveTipInUnlock = true;
                }
                else
                {
                    result.haveTipInLock = true;
                }
            }
        }
        return result;
    }

    public void TickCoreFatigue()
    {
        IEnumerator<NitroCoreInfo> enumerator = nitroCoreDict.Values.GetEnumerator();
    }

    public bool CanShowUnlockTarget(int id)
    {
        NitroCoreInfo coreInfo = GetCoreInfo(id);
        if (coreInfo.IsHas)
        {
            // An owned core never shows a target; a core with no predecessor always does.
            return false;
        }
        int previousId = coreInfo.BaseInfo.previousId;
        if (previousId == 0)
        {
            return true;
        }
        NitroCoreInfo coreInfo2 = GetCoreInfo(previousId);
        // Otherwise the predecessor must be owned and this core's buy type must be Diamond.
        return coreInfo2.IsHas && coreInfo.BuyType == CoreBuyType.Diamond;
    }

    public void RestCoreClickType()
    {
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        foreach (NitroCoreInfo item in values)
        {
            // Resets every core so that only cores flagged as worn are Choosen.
            item.State = (item.IsWearedCore ? CoreListClickType.Choosen : CoreListClickType.None);
        }
    }

    public void ChooseWear(int coreId = 0)
    {
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        foreach (NitroCoreInfo item in values)
        {
            // A coreId of 0 behaves like RestCoreClickType; any other id makes that core alone
            // Choosen.
            if (coreId == 0)
            {
                item.State = (item.IsWearedCore ? CoreListClickType.Choosen : CoreListClickType.None);
            }
            else if (item.Id == coreId)
            {
                item.State = CoreListClickType.Choosen;
            }
            else
            {
                item.State = CoreListClickType.None;
            }
        }
    }

    public bool Choosen(NitroCoreInfo info)
    {
        bool result = false;
        Dictionary<int, NitroCoreInfo>.ValueCollection values = nitroCoreDict.Values;
        foreach (NitroCoreInfo item in values)
        {
            if (item == info)
            {
                // Two-step selection: the first click on a core makes it Choosen, and a second
                // click on the same core promotes it to Confirm and returns true. Every other core
                // drops to None, and matching is by reference.
                if (item.State == CoreListClickType.Choosen)
                {
                    item.State = CoreListClickType.Confirm;
                    result = true;
                }
                else
                {
                    item.State = CoreListClickType.Choosen;
                }
            }
            else
            {
                item.State = CoreListClickType.None;
            }
        }
        return result;
    }
}
