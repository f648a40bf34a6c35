/*
 * Client-side state of one rabbit: its config record, ownership, avatars, level and upgrade costs,
 * skill unlocks, three property layers, equip slots and evolution data. Setting Id loads the
 * config record (baseProp) from ConfigDataModel. That must happen before any member reads
 * baseProp, such as the NowAvId setter with a non-positive value, GetType, Pieceses or
 * ResetAvState(). Server data arrives through the ByteMessage readers. The avatar list is rebuilt
 * as a new array sorted by CompareCmd.DoCompare on most changes. Evolution quests are not stored
 * here; they are looked up in RabbitMergeHelper by id.
 */
using System.Collections.Generic;

public class RabbitInfo
{

    public DiscountInfo discount;
    //Base Status
    private DataRabbitBase baseProp;

    //Dynamic

    public bool IsUnlocked { get; set; }
    public bool IsOwn { get; set; }
    /// <summary>
    /// Not stored: each read asks the player's item packet how many of this rabbit's chip item
    /// (baseProp.rabbitChipId) are held.
    /// </summary>
    public int Pieceses
    {
        get
        {
            int haveNum;
            GameManager._Player.GetItemPacket().HaveItem(baseProp.rabbitChipId, out haveNum);
            return haveNum;
        }
    }

    //Base Status
    
    private int id;
    public int Id
    {
        get
        {
            return id;
        }
        // Also reloads baseProp for the new id, so changing Id switches every config-backed value.
        set
        {
            id = value;
            baseProp = SingletonBase<ConfigDataModel>.getInstance().GetRabbitBase(Id);
        }
    }
    public int GetType()
    {
        return baseProp.rabbitType;
    }
    //avatar
    public int AvTopId { get; set; }
    /// <summary>
    /// -1 means no separate dress avatar, in which case DressAvId returns NowAvId.
    /// </summary>
    private int dressAvId = -1;
    public int DressAvId
    {
        get
        {
            return dressAvId == -1 ? nowAvId : dressAvId;
        }
        set
        {
            dressAvId = value;
        }
    }
    private int nowAvId;
    public int NowAvId
    {
        get
        {
            return nowAvId;
            
        }
        // Zero or a negative value selects the default avatar from the config, so baseProp must
        // already be loaded.
        set
        {
            if (value <= 0)
            {
                nowAvId = baseProp.defaultAvId;
            }
            else
            {
                nowAvId = value;
            }
        }
    }
   
  
    //level

    public int NowLv { get; set; }
    public bool IsMaxLv { get; set; }

 

    public int FreeGetAfterDay
    {
        get;
        set;
    }

    public bool CanFreeGet
    {
        get;
        set;
    }

  

   

    //Upgrade
    private int quality; 
    private int nextQuality; 
    private int cost;
    private int OneKeyCost;
    private int money;
    private int packageId;
    private int OneKeymoney;
    private int OneKeypackageId;
    public int OneTolevel;
    public int Money
    {
        get { return money; }
    }
    public int PackageId
    {
        get { return packageId; }
    }
    public int OneKeyMoney
    {
        get { return OneKeymoney; }
    }
    public int OneKeyPackageId
    {
        get { return OneKeypackageId; }
    }
    private ResType extraType ; 
    private int extraRescouse;
    public ResType ExtraType
    {
        get { return extraType; }
    }
   
    public int ExtraRescouse
    {
        get { return extraRescouse; }
    }

    private ResType costType;
    private ResType OnecostType;
    public int CostType
    {
        get
        {
            return (int)costType;
        }
    }
    public int OneCostType {
        get {
            return (int)OnecostType;
        }
    }
    public int CostNum
    {
        get
        {
            return cost;
        }
    }
    public int OneKeyCostNum
    {
        get
        {
            return OneKeyCost;
        }
    }
    
    public int Quality
    {
        get;
        set;
    }
    public int MaxLvForQuality
    {
        get;
        set;
    }
    public int NextLevel
    {
        get;
        set;
    }

    /// <summary>
    /// Amounts built by GetExtraResource or GetMoneyExtraResource, in the same order as the names
    /// they produce. GetNumForExtraList reads whichever of the two ran last.
    /// </summary>
    private List<int> numList = new List<int>();

    /// <summary>
    /// Rebuilds names and amounts from OneKeyUpgradPackDic in dictionary enumeration order and
    /// returns the name at position id. id must be below the number of names, or indexing throws.
    /// </summary>
    public string GetExtraResource(int id)
    {
        numList.Clear();
        List<string> nameList = new List<string>();
        foreach (ResType type in OneKeyUpgradPackDic.Keys)
        {
            switch (type)
            {
                case ResType.Diamond:
                    nameList.Add("Diamond");
                    break;
                case ResType.Gold:
                    nameList.Add("Gold");
                    break;
                case ResType.CoreEnergy:
                    nameList.Add("Energy");
                    break;
            }
            numList.Add(OneKeyUpgradPackDic[type]);
        }

        return nameList[id];
               
    }
    /// <summary>
    /// Same as GetExtraResource, but over MoneyPackDic.
    /// </summary>
    public string GetMoneyExtraResource(int id)
    {
        numList.Clear();
        List<string> nameList = new List<string>();
        foreach (ResType type in MoneyPackDic.Keys)
        {
            switch (type)
            {
                case ResType.Diamond:
                    nameList.Add("Diamond");
                    break;
                case ResType.Gold:
                    nameList.Add("Gold");
                    break;
                case ResType.CoreEnergy:
                    nameList.Add("Energy");
                    break;
            }
            numList.Add(MoneyPackDic[type]);
        }

        return nameList[id];

    }
    public int GetNumForExtraList(int i)
    {
        return numList[i];
    }

    //avatar

    private RabbitAvInfo[] avList;

    /// <summary>
    /// Sorts a copy, so the caller's array keeps its order.
    /// </summary>
    public void SetAvList(RabbitAvInfo[] avs)
    {
        List<RabbitAvInfo> tmp = new List<RabbitAvInfo>(avs);

        tmp.Sort(CompareCmd.DoCompare);

        avList = tmp.ToArray();
    }
    /// <summary>
    /// Swaps in place the first match found from the end, without re-sorting. If the replaced
    /// avatar was the current one, NowAvId moves to the new id.
    /// </summary>
    public void ReplaceAv(RabbitAvInfo newInfo, int oldAvId)
    {
        bool result = false;

        for (int i = avList.Length - 1; i >= 0; --i)
        {
            if (avList[i].avId == oldAvId)
            {
                avList[i] = newInfo;
                result = true;
                break;
            }
        }
        if (NowAvId == oldAvId)
        {
            NowAvId = newInfo.avId;
        }
    }

    /// <summary>
    /// Removes the old entry, then marks the new id's entry owned and unlocked if it is present,
    /// and re-sorts. The entry is copied out, changed and stored back, as a list indexer hands out
    /// a copy when the element type is a value type.
    /// </summary>
    public void ReplaceAv(int newId, int oldAvId)
    {
        List<RabbitAvInfo> tmp = new List<RabbitAvInfo>(avList);
        bool result = false;
        for (int i = tmp.Count - 1; i >= 0; --i)
        {
            if (tmp[i].avId == oldAvId)
            {
                tmp.RemoveAt(i);
                result = true;
                break;
            }
        }
        result = false;
        for (int i = 0; i <= tmp.Count - 1; ++i)
        {
            if (tmp[i].avId == newId)
            {
                RabbitAvInfo tAv = tmp[i];
                tAv.isOwn = true;
                tAv.isUnLocked = true;
                tmp[i] = tAv;
                result = true;
                break;
            }
        }

        tmp.Sort(CompareCmd.DoCompare);

        avList = tmp.ToArray();

        if (NowAvId == oldAvId)
        {
            NowAvId = newId;
        }

    }

    
    /// <summary>
    /// Needs both a matching id and ownership; a listed but unowned avatar gives false.
    /// </summary>
    public bool HaveThisAvatar(int avId)
    {
        for (int i = 0; i < avList.Length; ++i)
        {
            if (avList[i].avId == avId && avList[i].isOwn)
            {
                return true;
            }
        }
        return false;
    }

    //Skill
 
    private List<int> unlockSkillList = new List<int>();

    /// <summary>
    /// Counts the non-null groups in the config's skillClassify array.
    /// </summary>
    public int GetSkillCount()
    {

        LinkedList<int>[] skillArr = SingletonBase<ConfigDataModel>.getInstance().GetRabbitBase(id).skillClassify;

        int sum = 0;

        foreach (LinkedList<int> x in skillArr)
        {
            if (x == null)
            {
                continue;
            }
            sum++;
        }

        return sum;
    }
    /// <summary>
    /// Integer division: 59 gives 2, and anything below 20 gives 0.
    /// </summary>
    public int GetHpNum(int num)
    {
        return num / 20;
    }

    public RabbitSkillItem[] GetTopLayerSkillGrp()
    {
        return RabbitMergeHelper.GetTopLayerSkillGrp(id, unlockSkillList);
    }

    /// <summary>
    /// One entry per item from GetTopLayerSkillGrp, each converted by
    /// ResourceManager.PackSkilLocalBase from its skill config.
    /// </summary>
    public List<RewardLocalBase> GetSkilList()
    {
        List<RewardLocalBase> result = new List<RewardLocalBase>();

        RabbitSkillItem[] rabbitSkillGroup = GetTopLayerSkillGrp();

        foreach (RabbitSkillItem rSkill in rabbitSkillGroup)
        {
            result.Add(ResourceManager.PackSkilLocalBase(SingletonBase<ConfigDataModel>.getInstance().GetSkill(rSkill.rabbitSkillId)));
        }
        return result;
    }

    //proporty

    private BaseProperty[] rbtPropertyQue = new BaseProperty[3];

    public BaseProperty[] bt = {new BaseProperty(), new BaseProperty()};
    private BaseProperty maxProperty = new BaseProperty();


    //equip

    private RabbitSlotItem[] slotsInfo ;

    public void SetSlotList(RabbitSlotItem[] slots)
    {
        slotsInfo = slots;
    }
    public void SetSlotList()
    {
        slotsInfo = new RabbitSlotItem[3];
    }

    /// <summary>
    /// Clears only the first slot that holds the instance.
    /// </summary>
    public void UpdateEquipSlot(string inst)
    {
        for (int i = 0; i < slotsInfo.Length; ++i)
        {
            if (slotsInfo[i].HaveThis(inst))
            {
                slotsInfo[i].RemoveEquip();
                return;
            }
        }
    }

    public void SetEquipSlotUnlock(int slot)
    {
        slotsInfo[slot].isUnlock = true;
    }

    public void UpdateEquipSlot(int slotIndex, bool isAdd, string inst = "")
    {
        slotsInfo[slotIndex].haveEquip = isAdd;
        slotsInfo[slotIndex].eInst = inst;
    }

    /// <summary>
    /// False when slot 1 is locked while slot 0 holds equipment, or when any unlocked slot is
    /// empty; true otherwise. At least two slots must exist.
    /// </summary>
    public bool CanShowSelection
    {
        get
        {
            if (!slotsInfo[1].isUnlock && slotsInfo[0].haveEquip)
            {
                return false;
            }
            for (int i = 0; i < slotsInfo.Length; ++i)
            {
                if (slotsInfo[i].isUnlock && !slotsInfo[i].haveEquip)
                {
                    return false; 
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Index of the first unlocked, empty slot; falls back to 0 when there is none.
    /// </summary>
    public int GetMinSlotForDressed()
    {
        for (int i = 0; i < slotsInfo.Length; ++i)
        {
            if (slotsInfo[i].isUnlock && !slotsInfo[i].haveEquip)
            {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns -1 when no slot holds the instance.
    /// </summary>
    public int GetSlotByEquip(string inst)
    {
        for (int i = 0; i < slotsInfo.Length; ++i)
        {
            if (slotsInfo[i].HaveThis(inst))
            {
                return i;
            }
        }
        return -1;
    }

    //evolute
    private QuestInfo mEvoluteQuest = null;

    public bool EvoluteState;

    /// <summary>
    /// Looks the quest up in RabbitMergeHelper on every read. TryGetValue sets the out value to
    /// null on a miss, so the result is null when no quest is registered for this id.
    /// </summary>
    public QuestInfo EvoluteQuest
    {
        get {
            RabbitMergeHelper.IsRabbitEvoluteState(id, out mEvoluteQuest);
            return mEvoluteQuest; 
        }

    }

    private List<SpawnBase> mEvoluteCost = new List<SpawnBase>();

    public void SetEvoCost(List<SpawnBase> spawn)
    {
        mEvoluteCost = spawn;
    }

    public List<SpawnBase> GetEvoCost()
    {
        return mEvoluteCost;
    }

    /// <summary>
    /// Checks only the first cost entry, so SetEvoCost must have supplied at least one.
    /// </summary>
    public bool EvoluteEnough()
    {
        List<SpawnBase> evoCost = GetEvoCost();

        if (ResourceManager.HaveItemEnough(evoCost[0].id, evoCost[0].para))
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// A null or empty instance id is never worn.
    /// </summary>
    public bool GetEquipWearStatus(string inst)
    {
        if (string.IsNullOrEmpty(inst)) {
            return false;
        }
        for (int i = 0; i < slotsInfo.Length; ++i)
        {
            if (slotsInfo[i].HaveThis(inst))
            {
                return true;
            }
        }
        return false;
    }

    public RabbitSlotItem[] GetSlot()
    {
        return slotsInfo;
    }




    #region propert



    /// <summary>
    /// Refills layer 0 from the message, then stores newPro - originPro, as computed by
    /// BaseProperty's subtraction operator, in layer 2.
    /// </summary>
    public void UpdateCurrProperty(ByteMessage bm)
    {
        

        BaseProperty originPro = rbtPropertyQue[0];

        rbtPropertyQue[0].ConstructProperty(bm);

        BaseProperty newPro = rbtPropertyQue[0];

        rbtPropertyQue[2] = newPro - originPro;

    }

    #endregion


    public void SetPropertAtLayer(int propLayer, ByteMessage bm)
    {
        rbtPropertyQue[propLayer].ConstructProperty(bm);
    }
    public void SetMaxProperty(ByteMessage bm)
    {
        maxProperty.ConstructProperty(bm);
    }
  

    /// <summary>
    /// Reads money, the package id, then a short count of (resource type, amount) int pairs. Each
    /// pair overwrites or adds its entry, and entries absent from the message stay. extraType is
    /// left at the last type read.
    /// </summary>
    public void SetOneKeyPackage(ByteMessage bm)
    {
        OneKeymoney = bm.readInt();
        OneKeypackageId = bm.readInt();

        short extraSize = bm.readShort();

        for (int i = 0; i < extraSize; ++i)
        {
            extraType = (ResType)bm.readInt();
            if (OneKeyUpgradPackDic.ContainsKey(extraType))
            {
                int tmExrRes = bm.readInt();
                OneKeyUpgradPackDic[extraType] = tmExrRes;
            }
            else 
            {
             int tmExrRes = bm.readInt();
             OneKeyUpgradPackDic.Add(extraType, tmExrRes);
            }
        }
    }
    /// <summary>
    /// Same layout as SetOneKeyPackage, filling money, packageId and MoneyPackDic.
    /// </summary>
    public void SetMoneyPackage(ByteMessage bm)
    {
        money = bm.readInt();
        packageId = bm.readInt();

        short extraSize = bm.readShort();

        for (int i = 0; i < extraSize; ++i)
        {
            extraType = (ResType)bm.readInt();
            if (MoneyPackDic.ContainsKey(extraType))
            {
                 MoneyPackDic[extraType]= bm.readInt() ;
            }
            else
            {
                MoneyPackDic.Add(extraType, bm.readInt());
            }
        }

       
    }


    public Dictionary<ResType, int> OneKeyUpgradPackDic = new Dictionary<ResType, int>();
    public Dictionary<ResType, int> MoneyPackDic = new Dictionary<ResType, int>();

    /// <summary>
    /// Layer 1 minus layer 0, floored at 0. Score addition is also divided by 100, so 250 against
    /// 150 gives 1.0. Other types give 0.
    /// </summary>
    public float GetPropertyAdd(BpAttributeType type)
    {
        float value = 0;
        switch (type)
        {
            case BpAttributeType.ScoreAddition:
                value = (rbtPropertyQue[1].scoreAddition - rbtPropertyQue[0].scoreAddition) / 100f;
                break;
            case BpAttributeType.AcceSpdFinal:
                value = rbtPropertyQue[1].accelerate - rbtPropertyQue[0].accelerate;
                break;
        }
        return value > 0 ? value : 0;
    }

    /// <summary>
    /// Max property over the player's final property as a float division, so a zero divisor gives
    /// infinity or NaN rather than an exception.
    /// </summary>
    public float GetPropertyPercent(BpAttributeType type)
    {
        float value = 0;
        switch (type)
        {
            case BpAttributeType.ScoreAddition:
                value = (float)GetMaxProperty().scoreAddition / GameManager._Player.finalPropery.scoreAddition;
                break;
            case BpAttributeType.AcceSpdFinal:
                value = (float)GetMaxProperty().accelerate / GameManager._Player.finalPropery.Finalaccelerate;
                break;
        }
        return value;
    }

    /// <summary>
    /// Layer 0 as a fraction of the max; 30 of 120 gives 0.25. Other types give 0.
    /// </summary>
    public float GetMaxPropertyPercent(BpAttributeType type) {
        float value = 0;
        switch (type) {
            case BpAttributeType.ScoreAddition:
                value = (float)GetPropertyAtLayer(0).scoreAddition / GetMaxProperty().scoreAddition;
                break;
            case BpAttributeType.AcceSpdFinal:
                value =(float)GetPropertyAtLayer(0).accelerate / GetMaxProperty().accelerate;
                break;
        }
        return value;
    }

    public void SetPropertAtLayer(int index, BaseProperty bp)
    {
        rbtPropertyQue[index] = bp;
    }

    public void ClearPropertAtLayer(int properLayer)
    {
        rbtPropertyQue[properLayer].Clear();
    }

    //upgrade

    public void SetUpgradeMats(SpawnBase[] mats)
    {
        upgradeMats = mats;
        // An empty list means a free upgrade priced in gold. Otherwise each item id the switch
        // knows (1001 gold, 1002 diamond, 1019 badge) sets cost type and amount. When several of
        // these appear the last one wins, and other ids leave earlier values.
        if (mats.Length == 0)
        {
            costType = ResType.Gold;
            cost = 0;
            return;
        }
        foreach (SpawnBase spBase in mats)
        {
            switch (spBase.id)
            {
                case 1001:
                    costType = ResType.Gold;
                    cost = spBase.para;
                    break;
                case 1002:
                    costType = ResType.Diamond;
                    cost = spBase.para;
                    break;
                case 1019:
                    costType = ResType.DalsarexBadge;
                    cost = spBase.para;
                    break;
            }
        }
    }
    private SpawnBase[] upgradeMats;

    /// <summary>
    /// Same scheme for the one-key cost, knowing only 1001 and 1002. It writes the same upgradeMats
    /// field as SetUpgradeMats.
    /// </summary>
    public void SetOneUpgradeMats(SpawnBase[] mats)
    {
        upgradeMats = mats;
        if (mats.Length == 0)
        {
            OnecostType = ResType.Gold;
            OneKeyCost = 0;
            return;
        }
        foreach (SpawnBase spBase in mats)
        {
            switch (spBase.id)
            {
                case 1001:
                    OnecostType = ResType.Gold;
                    OneKeyCost = spBase.para;
                    break;
                case 1002:
                    OnecostType = ResType.Diamond;
                    OneKeyCost = spBase.para;
                    break;
                default:
                    break;
            }
        }
    }


    //reponse

    public void SetSkillUnlockInfo(ByteMessage bm)
    {
        // Replaces the unlock list with a length-prefixed run of skill ids from the message.
        if (unlockSkillList.Count > 0)
        {
            unlockSkillList.Clear();
        }

        short len = bm.readArrLength();
        for (short i = 0; i < len; ++i)
        {
            unlockSkillList.Add(bm.readInt());
        }
    }
    /// <summary>
    /// Appends without checking for duplicates.
    /// </summary>
    public void SetSkillUnlockInfo(int rbtSkillId)
    {
        unlockSkillList.Add(rbtSkillId);
    }

    public RabbitAvInfo GetAvAtIndex(int i)
    {
        return avList[i];
    }

    /// <summary>
    /// A missing id gives a newly created default entry.
    /// </summary>
    public RabbitAvInfo GetAvInfo(int id)
    {
        foreach (RabbitAvInfo info in avList)
        {
            if (info.avId == id)
            {
                return info;
            }
        }
        return new RabbitAvInfo();
    }

    
    public bool CanTicketBuy(int i)
    {
        return avList[i].canTicketBuy;
    }

    /// <summary>
    /// True only for an avatar that can be bought with a ticket and is not yet owned.
    /// </summary>
    public bool HaveTicketBuyAv()
    {
        foreach (RabbitAvInfo info in avList)
        {
            if (info.canTicketBuy && !info.isOwn)
            {
                return true;
            }
        }
        return false;
    }

    public int GetAvNum()
    {
        return avList.Length;
    }

    /// <summary>
    /// A new list, so adding or removing entries leaves avList unchanged.
    /// </summary>
    public List<RabbitAvInfo> GetAvInfoList()
    {
        List<RabbitAvInfo> ret = new List<RabbitAvInfo>();
        for (int i = 0; i < avList.Length; ++i)
        {
            ret.Add(avList[i]);
        }
        return ret;
    }


    /// <summary>
    /// Marks the avatar owned and unlocked. If it is not listed, a new owned, unlocked entry with
    /// no time limit is added, then the list is re-sorted.
    /// </summary>
    public void ResetAvState(int av)
    {
        bool result = false;

        for (int i = 0; i <= avList.Length - 1; ++i)
        {
            if (avList[i].avId == av)
            {
                avList[i].isOwn = true;
                avList[i].isUnLocked = true;
                result = true;
                break;
            }
        }

        List<RabbitAvInfo> tmp = new List<RabbitAvInfo>(avList);

        if (!result)
        {
            RabbitAvInfo info ;
            info = new RabbitAvInfo();

            info.avId = av;
            info.isOwn = true;
            info.timeLeft = 0;
            info.isTimeLimit = false;
            info.isUnLocked = true;

            tmp.Add(info);
        }

        tmp.Sort(CompareCmd.DoCompare);

        avList = tmp.ToArray();
    }

    /// <summary>
    /// Like the single-argument overload, but it also sets timeLeft, and an unlisted id is not
    /// added.
    /// </summary>
    public void ResetAvState(int av, long leftTime)
    {
        for (int i = 0; i <= avList.Length - 1; ++i)
        {
            if (avList[i].avId == av)
            {
                avList[i].isOwn = true;
                avList[i].isUnLocked = true;
                avList[i].timeLeft = leftTime;

                break;
            }
        }
        List<RabbitAvInfo> tmp = new List<RabbitAvInfo>(avList);

        tmp.Sort(CompareCmd.DoCompare);

        avList = tmp.ToArray();
    }

    public void AddNewTimeLimitAv(RabbitAvInfo avInfo)
    {
        List<RabbitAvInfo> tmp = new List<RabbitAvInfo>(avList);

        tmp.Add(avInfo);

        tmp.Sort(CompareCmd.DoCompare);

        avList = tmp.ToArray();
    }

    /// <summary>
    /// tmp starts as a copy of avList, so index i found in avList removes the same entry from tmp.
    /// Only the first match is removed.
    /// </summary>
    public void RemoveTimeLimitAv(int avId)
    {
        List<RabbitAvInfo> tmp = new List<RabbitAvInfo>(avList);
        bool result = false;
        for (int i = 0; i <= avList.Length - 1; ++i)
        {
            if (avList[i].avId == avId)
            {
                result = true;
                tmp.RemoveAt(i);
                break;
            }
        }
        avList = tmp.ToArray();
    }

    /// <summary>
    /// Marks the config's default avatar owned and unlocked, which needs baseProp.
    /// </summary>
    public void ResetAvState()
    {

        for (int i = 0; i <= avList.Length - 1; ++i)
        {
            if (avList[i].avId == baseProp.defaultAvId)
            {
                avList[i].isOwn = true;
                avList[i].isUnLocked = true;
                break;
            }
        }

        List<RabbitAvInfo> tmp = new List<RabbitAvInfo>(avList);

        tmp.Sort(CompareCmd.DoCompare);

        avList = tmp.ToArray();
    }



    /// <summary>
    /// Each call lowers every positive timeLeft by one; entries at zero or below stay as they are.
    /// </summary>
    public void AvatartClick()
    {
        for (int i = 0; i < avList.Length; ++i)
        {
            if (avList[i].timeLeft > 0)
            {
                avList[i].timeLeft -= 1;
            }
        }
    }

    public DataRabbitBase BaseProp
    {
        get
        {
            return baseProp;
        }
    }

    public BaseProperty GetPropertyAtLayer(int index)
    {
        return rbtPropertyQue[index];
    }

    public BaseProperty GetMaxProperty()
    {
        return maxProperty;
    }

    /// <summary>
    /// Spends the costType and cost last set by SetUpgradeMats.
    /// </summary>
    public void SpendForUpgrade()
    {
        ResourceManager.SpendNoCheck(costType, cost);
    }
}
