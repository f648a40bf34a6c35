/*
 * Keeps the client-side state of the logged-in player: identity fields, currencies, stamina and
 * core energy, tech and mascot attribute tables, store package lists, ladder costs, rank pages and
 * the rabbit roster. Server data arrives as ByteMessage streams, and each setter must read its
 * fields in the order they were written. Getters then derive ratios and level-up deltas from the
 * attribute dictionaries. Resource checks, spends and gains go through one pair of switches over
 * ResType, and spends and gains then call LuaCavManager.OnBGRefresh. For the rabbits, AddRabbit
 * fills a dictionary, SortRabbits rebuilds the id lists that index-based and owned-rabbit
 * navigation read, and GetRabbitSoreinfoList builds the display list that the previous/next
 * lookups walk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
public class PlayerManager
{
    public string SdkUserId;/**<SDK用户id,python登陆时传参*/
    public string SdkSessionId;/**<SDKsessionid，pyhton登陆时传参*/
    public string SdkHeadUrl;/**<sdk头像链接，python登陆时传参*/

    public string ShortUserId;
    public string NationCode;
    public string RandomName = string.Empty;
    public string PlayerName;
    public string PlayerId;
    public string Address;
    public string PlayerIcon;//角色头像
    private int lv;
    private int exp;
    /// <summary>
    /// isFirst, timer and _DeltaT are static, so every PlayerManager instance shares them, and
    /// ClearPlayer does not reset them.
    /// </summary>
    public static bool isFirst = true;
    public event Action onMidnightReset;//！午夜重置事件
    /// <summary>
    /// One-shot callback: CompleteOnResRcv invokes it and then sets it to null, so a listener must
    /// be assigned again before each completion it should see.
    /// </summary>
    public UnityEngine.Events.UnityAction onResRcvComplete;
    public static float timer;
    public static float _DeltaT;
    //////////7日签到 更新 仅作标记
    public int wishlevel;
    public int wishProperty;
    public int wishMaxprotery;
    //////////////无限地带
    public long EndlessScore;
    public float AddPoint;
    public bool canResetStartItem = false;//！重设起始物品
    //////////////
    private int vegetable = 0;//！成长值 
    public int FirstRechargePackageId;
    private bool _isEndlessAct;
    private long updateTime;//！计时
    public bool IsShare;
    public bool IsDailyShare;

    /// <summary>
    /// GetUpgradeRabbitNum and GetUpgradeCoretNum only test these two lists for being non-empty,
    /// and ClearPlayer empties both.
    /// </summary>
    public List<int> canUpgradeRabbits = new List<int>();//！已拥有兔子可升级
    public List<int> canUpgradeCores = new List<int>();//！已拥有核心 可升级

    /// <summary>
    /// Stays 1 until SetMainShipId writes another id. ClearPlayer does not reset it.
    /// </summary>
    private int _mainShipId = 1;
    private VipModel vipModel;

    #region 科技升级
    public int CoreTotalLvl;//战车科技的全部等级
    public int CoreNextLvl;//战车科技的下一个提升等级
    public int NowTotalLvl;//兔子科技的全部等级
    public int NextTotalLvl;//兔子科技的下一个提升等级
    public bool HaveBlueVipRwd = false;
    #endregion
    /// <summary>
    /// True only when PlayerName matches the literal default name exactly. The comparison is
    /// ordinal and case-sensitive, and a null name gives false.
    /// </summary>
    public bool isDefaultName
    {
        get
        {
            return string.Equals(PlayerName, "冷兔");
        }
    }

    #region upgrede
    public bool GetUpgradeRabbitNum()//！拥有兔子可升级
    {
        return this.canUpgradeRabbits.Count > 0;
    }


    public bool GetUpgradeCoretNum()//！拥有的核心可升级
    {
        return this.canUpgradeCores.Count > 0;
    }
    #endregion
    #region 全局信息
    /// <summary>
    /// Each table maps an attribute type to a float and is filled one entry at a time by the
    /// ByteMessage setters below. The ratio getters index these tables directly, so asking for a
    /// type that has not arrived yet throws KeyNotFoundException.
    /// </summary>
    public Dictionary<BpAttributeType, float> BlackNowTecProperty = new Dictionary<BpAttributeType, float>();//黑科技当前属性
    public Dictionary<BpAttributeType, float> BlackTecNextProperty = new Dictionary<BpAttributeType, float>();//黑科技下级属性
    public Dictionary<BpAttributeType, float> BlackTecMaxProperty = new Dictionary<BpAttributeType, float>();//黑科技最高属性
    public Dictionary<BpAttributeType, float> GlobalInfoDic = new Dictionary<BpAttributeType, float>();//全局增加信息

    public Dictionary<BpAttributeType, float> BestwishNowDic = new Dictionary<BpAttributeType, float>();//兔子当前吉祥物信息
    public Dictionary<BpAttributeType, float> BestwishNextDic = new Dictionary<BpAttributeType, float>();//兔子下级吉祥物信息
    public Dictionary<BpAttributeType, float> BestwishMaxDic = new Dictionary<BpAttributeType, float>();// 兔子最大吉祥物信息

    /// <summary>
    /// Turns the stored FinalMultiple bonus into a multiplier. For example, a stored 0.25 returns
    /// 1.25. It throws if SetGlobalInfo has not yet delivered that key.
    /// </summary>
    public float GetGlobalMultiple()
    {
        return (this.GlobalInfoDic[BpAttributeType.FinalMultiple] + 1.0f);
    }
    #endregion
    #region 最终属性
    public FinalProperty finalPropery = new FinalProperty();
    #endregion
    #region FriendRelated
    private bool ladderPosStatus = false;

    public void SetMainShipId(int id)
    {
        _mainShipId = id;
    }
    public int MainShipId
    {
        get { return _mainShipId; }
    }


    private ItemPacket packet;
    #endregion



    #region 天梯赛信息
    /// <summary>
    /// Two slots. SetPvpPrice fills them, and GetNowPvpPrice picks one by mPvpEnterIndex, which
    /// SetPvpEnterCode sets to 0 or 1.
    /// </summary>
    private PVPPriceInfo[] pvpPriceGrp = new PVPPriceInfo[2];
    #endregion

    #region  赛车预备
    private bool mPvpPriceSearchState = false;
    private int mPvpResEnterCode = 0;
    private int mPvpEnterIndex = 0;
    /// <summary>
    /// 天梯赛默认显示项目
    /// </summary>
    private PvpRivalInfo mMatchRivalInfo = new PvpRivalInfo();
    /// <summary>
    /// CacheItemListForSrv sets this list, and GetChosenRaceStartItem sets it back to null.
    /// </summary>
    private List<int> raceItemBufferList = null;
    #endregion

    #region 排行榜
    [SerializeField]
    private PlayerSelfRaceInfo raceInfo = new PlayerSelfRaceInfo();
    private PlayerCurrencyInfo currency = new PlayerCurrencyInfo();
    private StaminaInfo stamina = new StaminaInfo();
    private CoreEnergyInfo coreEnergyInfo = new CoreEnergyInfo();
    public PlayerFlagInfo flagInfo = new PlayerFlagInfo();

    public PlayerOtherRaceInfo OtherWatchInfo = new PlayerOtherRaceInfo();
    private InviteModel inviteModel = new InviteModel();

    public bool isRestRankContent = false;
    /// <summary>
    /// rankInfo holds the pages GetPlayerRankInfo returns. RefreshRankInfo takes an existing object
    /// from rankCacheInfo for reuse when one exists there.
    /// </summary>
    private Dictionary<string, PlayerRankInfo> rankInfo = new Dictionary<string, PlayerRankInfo>();
    private Dictionary<string, PlayerRankInfo> rankCacheInfo = new Dictionary<string, PlayerRankInfo>();
    private PlayerLevelRankInfo levelRankInfo = new PlayerLevelRankInfo();
    public RankMode CurrentRankMode;
    public RankType CurrentRankType;

    private LimitedPackage limitedPackage = new LimitedPackage();//！限时礼包
    #endregion

    public PlayerSelfRaceInfo GetRaceInfo()
    {
        return raceInfo;
    }

    public void RefreshRaceInfo(ByteMessage bm)
    {
        raceInfo.Refresh(bm);
    }

    public bool IsEndlessAct
    {
        get { return _isEndlessAct; }
    }

    public void SetEndlessAct(bool value)
    {
        _isEndlessAct = value;
    }
    /// <summary>
    /// Lazily creates the package. If the setter assigns null, the next get creates a fresh, empty
    /// LimitedPackage.
    /// </summary>
    public LimitedPackage LimitedPackage
    {
        get
        {
            if (limitedPackage == null)
            {
                limitedPackage = new LimitedPackage();
            }
            return limitedPackage;
        }
        set
        {
            limitedPackage = value;
        }
    }

    /// <summary>
    /// Reads the int key first and then the float value, matching the stream layout. A repeated key
    /// overwrites the earlier value, and a new key is added.
    /// </summary>
    public void SetGlobalInfo(ByteMessage bm)
    {
        int key = bm.readInt();
        if (GlobalInfoDic.ContainsKey((BpAttributeType)key))
        {
            GlobalInfoDic[(BpAttributeType)key] = bm.readFloat();
        }
        else
        {
            GlobalInfoDic.Add((BpAttributeType)key, bm.readFloat());
        }
    }

    /// <summary>
    /// 当前黑科技
    /// </summary>

    public void GetNowBlackTecConstant(ByteMessage bm)
    {
        // Same key-then-value read as SetGlobalInfo. It upserts into the current black-tech table,
        // which GetCoreNowMaxPropertypercent divides by the max table.
        int key = bm.readInt();
        if (BlackNowTecProperty.ContainsKey((BpAttributeType)key))
        {
            BlackNowTecProperty[(BpAttributeType)key] = bm.readFloat();
        }
        else
        {
            BlackNowTecProperty.Add((BpAttributeType)key, bm.readFloat());
        }

    }
    /// <summary>
    /// 下一个黑科技
    /// </summary>

    public void GetNextBlackTecConstant(ByteMessage bm)
    {
        // Upserts the next-level black-tech value that GetCoreNextMaxPropertypercent and
        // GetCorePropertyAdd compare against the current value.
        int key = bm.readInt();
        if (BlackTecNextProperty.ContainsKey((BpAttributeType)key))
        {
            BlackTecNextProperty[(BpAttributeType)key] = bm.readFloat();
        }
        else
        {
            BlackTecNextProperty.Add((BpAttributeType)key, bm.readFloat());
        }
    }
    /// <summary>
    /// 科技最大
    /// </summary>

    public void GetMaxBlackTecConstant(ByteMessage bm)
    {
        // Upserts the max black-tech value. Every core ratio getter uses it as the denominator.
        int key = bm.readInt();
        if (BlackTecMaxProperty.ContainsKey((BpAttributeType)key))
        {
            BlackTecMaxProperty[(BpAttributeType)key] = bm.readFloat();
        }
        else
        {
            BlackTecMaxProperty.Add((BpAttributeType)key, bm.readFloat());
        }
    }



    /// <summary>
    /// The mascot tables use the same upsert pattern as the black-tech ones. The cast to
    /// BpAttributeType happens once, before the lookup.
    /// </summary>
    public void GetRabbitNowBestWishConstant(ByteMessage bm)
    {
        BpAttributeType key = (BpAttributeType)bm.readInt();
        if (BestwishNowDic.ContainsKey(key))
        {
            BestwishNowDic[key] = bm.readFloat();
        }
        else
        {
            BestwishNowDic.Add(key, bm.readFloat());
        }
    }

    public void GetRabbitNextBestWishConstant(ByteMessage bm)
    {
        BpAttributeType key = (BpAttributeType)bm.readInt();
        if (BestwishNextDic.ContainsKey(key))
        {
            BestwishNextDic[key] = bm.readFloat();
        }
        else
        {
            BestwishNextDic.Add(key, bm.readFloat());
        }
    }


    /// <summary>
    /// Fills the max mascot table, which the rabbit ratio getters use as the denominator. Reading
    /// the float into a local first keeps the same stream order as the other setters.
    /// </summary>
    public void GetRabbitMaxBestWishConstant(ByteMessage bm)
    {


        BpAttributeType key = (BpAttributeType)bm.readInt();
        if (BestwishMaxDic.ContainsKey(key))
        {
            BestwishMaxDic[key] = bm.readFloat();
        }
        else
        {
            float _value = bm.readFloat();

            BestwishMaxDic.Add(key, _value);
        }
    }

    /// <summary>
    /// 获取最终根据核心和兔子增加的属性
    /// </summary>
    public FinalProperty GetProperty()
    {

        // Returns the single shared FinalProperty, so the ratio getters and any caller read the
        // same object.
        return finalPropery;
    }

    public void SetPropery(ByteMessage bm)
    {
        // ConstructProperty is called on the instance GetProperty returns rather than on a new
        // one, so references that callers already hold keep pointing at it.
        finalPropery.ConstructProperty(bm);

    }

    /// <summary>
    /// 获取核心养成指标当前进度条
    /// </summary>
    public float GetGlobalCoreInfo(BpAttributeType type)
    {

        // Current over max, for example 30 / 120 = 0.25. A max of 0 yields Infinity or NaN under
        // float division.
        return BlackNowTecProperty[type] / BlackTecMaxProperty[type];
    }

    /// <summary>
    /// 获取兔子当前进度条
    /// </summary>
    public float GetRabbitNowMaxPropertypercent(BpAttributeType type)
    {

        // Current mascot value over its max, for example 40 / 80 = 0.5. The next-level variant
        // below divides the next value by the same max.
        return BestwishNowDic[type] / BestwishMaxDic[type];
    }

    /// <summary>
    /// 获取兔子下一级进度条
    /// </summary>
    public float GetRabbitNextMaxPropertyPercent(BpAttributeType type)
    {

        return BestwishNextDic[type] / BestwishMaxDic[type];
    }

    /// <summary>
    /// 根据兔子吉祥物养成指标获取属性占其最终的百分比
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetRabbitMaxFinalProPercent(BpAttributeType type)
    {
        // Starting from the max value itself means any attribute type not listed in the switch
        // divides max by max and returns 1.
        float _value = BestwishMaxDic[type];

        switch (type)
        {
            case BpAttributeType.MaxHpFinal:
                _value = finalPropery.FinalmaxHp;
                break;
            case BpAttributeType.ScoreAddition:
                _value = finalPropery.scoreAddition;
                break;
            case BpAttributeType.AcceSpdFinal:
                _value = finalPropery.Finalaccelerate;
                break;
            case BpAttributeType.MaxNitroFinal:
                _value = finalPropery.FinalMaxNitro;
                break;
            case BpAttributeType.NitroEmissionSpeed:
                _value = finalPropery.FinalNitroEmissionSpeed;
                break;
            case BpAttributeType.RaceResultGoldAddtion:
                _value = finalPropery.RaceResultGoldAddtion;
                break;
            case BpAttributeType.FinalEnergy:
                _value = finalPropery.FinalEnergy;
                break;
        }
        // For listed types, the mascot max is divided by the matching final-property field. For
        // example, max 50 with FinalmaxHp 200 gives 0.25.
        return BestwishMaxDic[type] / _value;
    }


    /// <summary>
    /// 根据兔子吉祥物获取属性增加额度
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetRbtPropertyAdd(BpAttributeType type)
    {
        // Only ScoreAddition and RaceResultGoldAddtion produce a delta; any other type returns 0.
        float _value = 0;
        switch (type)
        {
            case BpAttributeType.ScoreAddition:
                // The next-minus-current gap is scaled down by 100. For example, next 150 and now
                // 120 gives 0.3.
                _value = (this.BestwishNextDic[type] - this.BestwishNowDic[type]) / 100f;
                break;
            case BpAttributeType.RaceResultGoldAddtion:
                _value = (this.BestwishNextDic[type] - this.BestwishNowDic[type]) / 100f;
                break;
        }
        // Negative gaps are clamped to 0, so a next value below the current one never shows as a
        // loss.
        return _value > 0 ? _value : 0;
    }

    /// <summary>
    /// 根据黑科技升级获取当前百分比
    /// </summary>
    /// <returns></returns>
    public float GetCoreNowMaxPropertypercent(BpAttributeType type)
    {
        // The same now/max ratio as GetGlobalCoreInfo. The next-level variant below swaps the
        // numerator for the next-level value.
        return BlackNowTecProperty[type] / BlackTecMaxProperty[type];
    }

    /// <summary>
    /// 根据黑科技升级获取下一级百分比
    /// </summary>
    /// <returns></returns>
    public float GetCoreNextMaxPropertypercent(BpAttributeType type)
    {
        return BlackTecNextProperty[type] / BlackTecMaxProperty[type];

    }

    /// <summary>
    /// 根据科技升级获取最终值占其百分比
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetCoreMaxFinalProPercent(BpAttributeType type)
    {

        // As in the rabbit version, types outside the switch divide the max by itself and give 1.
        float _value = BlackTecMaxProperty[type];
        switch (type)
        {
            case BpAttributeType.MaxHpFinal:
                _value = finalPropery.FinalmaxHp;
                break;
            case BpAttributeType.ScoreAddition:
                _value = finalPropery.scoreAddition;
                break;
            case BpAttributeType.AcceSpdFinal:
                _value = finalPropery.Finalaccelerate;
                break;
            case BpAttributeType.MaxNitroFinal:
                _value = finalPropery.FinalMaxNitro;
                break;
            case BpAttributeType.NitroEmissionSpeed:
                _value = finalPropery.FinalNitroEmissionSpeed;
                break;
            case BpAttributeType.RaceResultGoldAddtion:
                _value = finalPropery.RaceResultGoldAddtion;
                break;
            case BpAttributeType.FinalEnergy:
                _value = finalPropery.FinalEnergy;
                break;
        }
        // Black-tech max over the final-property total. For example, a FinalEnergy max of 20 over
        // a final energy of 80 gives 0.25.
        return BlackTecMaxProperty[type] / _value;
    }

    /// <summary>
    /// 根据核心升级获取属性增加额度
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetCorePropertyAdd(BpAttributeType type)
    {
        // Only ScoreAddition and FinalEnergy are handled here, with the same /100 scaling and zero
        // clamp as GetRbtPropertyAdd.
        float _value = 0f;
        switch (type)
        {
            case BpAttributeType.ScoreAddition:
                _value =   (this.BlackTecNextProperty[type] - this.BlackNowTecProperty[type])/100f;
                break;
            case BpAttributeType.FinalEnergy:
                _value = (this.BlackTecNextProperty[type] - this.BlackNowTecProperty[type]) / 100f;
                break;
        }
        return _value > 0 ? _value : 0;
    }

    public int GetVegetable()//！获取成长值
    {
        return this.vegetable;
    }

    public int GetLevel()//！获取玩家等级
    {
        return this.lv;
    }

    public int GetVipLv()
    {
        return 0;
    }

    public void SetEndlessKey(int num)
    {
        // HandlerPlayerAsset leaves EndlessKey untouched, so this method writes an absolute key
        // count, while GainNoCheck and SpendNoCheck adjust it relatively.
        currency.EndlessKey = num;
    }

    public int GetCarrot()
    {
        return this.currency.carrot;
    }

    public int GetExp()
    {
        return this.exp;
    }
    public int GetGold()
    {
        return this.currency.gold;
    }

    public int GetDiamond()
    {
        return this.currency.diamond;
    }

    public int GetStone()
    {
        return this.currency.equipStone;
    }

    public int GetBadge()
    {
        return this.currency.dalsarexBadge;
    }

    public int GetExchangeTicket()
    {
        return this.currency.exchangeTicket;
    }

    public int GetEndlessKey()
    {
        return this.currency.EndlessKey;
    }

    /// <summary>
    /// Both lists are null until InitDiamondStoreList runs. RemovePackageById dereferences
    /// DiamondStoreList without a null check.
    /// </summary>
    public List<DataRMBStore> DiamondStoreList { get; private set; }
    public List<DataRMBStore> BadgeStoreList { get; private set; }
    public void InitDiamondStoreList(ByteMessage bm)
    {
        // Existing lists are cleared rather than replaced, so references that callers already hold
        // see the new contents.
        if (null == DiamondStoreList)
        {
            DiamondStoreList = new List<DataRMBStore>();
        }
        else
        {
            DiamondStoreList.Clear();
        }
        if (null == BadgeStoreList)
        {
            BadgeStoreList = new List<DataRMBStore>();
        }
        else
        {
            BadgeStoreList.Clear();
        }

        // A synthetic entry with id -1, set up by Init4Ad, is always placed first in the diamond
        // list, ahead of the server packages.
        DataRMBStore _4ad = new DataRMBStore(-1);
        _4ad.Init4Ad();
        DiamondStoreList.Add(_4ad);

        short length = bm.readArrLength();
        for (short i = 0; i < length; i++)
        {
            // The leading int of each entry is consumed before DataRMBStore reads the entry body,
            // which keeps the stream aligned for the next element.
            int id = bm.readInt();
            DataRMBStore packData = new DataRMBStore(bm);
            // Under that one publisher and the app-review server type, packages with an rmb above
            // 30 are skipped. For example, an entry with rmb 68 is dropped, while one with rmb 30
            // is kept.
            if (GameManager.publisher == Publisher.DreamSky && GameManager.serverType == ServerType.AppReview && packData.rmb > 30)
            {
                continue;
            }
            // Packages with any nonzero badgeReceiveNum go to the badge list, and all others go to
            // the diamond list.
            if (packData.badgeReceiveNum != 0)
            {
                BadgeStoreList.Add(packData);
            }
            else
            {
                DiamondStoreList.Add(packData);
            }
        }
    }

    public void RemovePackageById(int packageId)
    {
        // Searches only the diamond list and stops after removing the first package whose id
        // matches. An id that is not present leaves the list unchanged.
        for (int i = 0; i < DiamondStoreList.Count; i++)
        {
            DataRMBStore pkg = DiamondStoreList[i];
            if (pkg.packageId == packageId)
            {
                DiamondStoreList.RemoveAt(i);
                break;
            }
        }
    }

    private void OniOSIAPInit(bool isSuccess)//！Ios
    {
        // Closes the loading module whatever isSuccess holds.
        GameManager.DynamicWin.CloseLoadingModule();
    }

    public bool InviteRemind()//！玩家邀请提醒
    {
        // Reads the invite model through GameManager._Player rather than through this instance.
        return GameManager._Player.GetInvite().HasBox;
    }

    public bool HaveTPrivilegeRwd()//！是否存在Tencent特权奖励
    {
        bool result = false;
        var list = SingletonBase<ConfigDataModel>.getInstance().GetTencentPrivileges();
        // Returns true as soon as any configured privilege entry has canGet set. An empty
        // collection returns false.
        foreach (KeyValuePair<int, DataTencentPrivilege> kv in list)
        {
            if (kv.Value.canGet)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    public bool HaveNoticeRemind()//！公告提醒
    {
        return SingletonBase<SystemActivityManager>.getInstance().HasNoticeRedPoint();
    }

    public void ResetOnMidnight() //！更新事件
    {
        // Does nothing when no subscriber is attached.
        if (null != onMidnightReset)
        {
            onMidnightReset();
        }
    }

    public void CompleteOnResRcv()
    {
        if (null != onResRcvComplete)
        {
            onResRcvComplete();
            onResRcvComplete = null;
        }
    }

    public int GetNoReadMail()//邮件提示
    {
        return SingletonBase<MailManagerNew>.getInstance().TotalNoReadNum();
    }

    public bool GetHaveFriend()
    {
        return false;
    }

    public StaminaInfo GetStamina()
    {
        return stamina;
    }

    public CoreEnergyInfo GetEnergyInfo()
    {
        return coreEnergyInfo;
    }

    public InviteModel GetInvite()
    {
        // Lazily recreates the invite model if the field has become null. GetVip and GetItemPacket
        // follow the same pattern.
        if (inviteModel == null)
        {
            inviteModel = new InviteModel();
        }
        return inviteModel;
    }

    public VipModel GetVip
    {
        get
        {
            if (vipModel == null)
            {
                vipModel = new VipModel();
            }
            return vipModel;
        }
    }

    public float CaclVipRaceItemSale(ref SpawnBase price)
    {
        // Scales the price in place and rounds up. For example, 10 × 0.75 = 7.5 becomes 8, and 15
        // × 0.8 becomes 12. The factor itself is returned as well.
        price.para = Mathf.CeilToInt(price.para * GetVip.MyVipInfo.RaceItemSaleFloat);
        return GetVip.MyVipInfo.RaceItemSaleFloat;
    }

    public bool LadderPosStatus
    {
        get
        {
            // The first read returns false and latches the flag to true, so every later read
            // returns true. Nothing in this class sets it back.
            if (!ladderPosStatus)
            {
                ladderPosStatus = true;
                return false;
            }
            return true;
        }
    }

    public bool HaveEnoughRes(ResType type, int num)
    {
        // The form balance − num ≥ 0 means a cost equal to the balance passes. For example, gold
        // 100 with num 100 returns true. Unlisted types always return true.
        switch (type)
        {
            case ResType.Diamond:
                return currency.diamond - num >= 0;
            case ResType.Gold:
                return currency.gold - num >= 0;
            case ResType.Carrot:
                return currency.carrot - num >= 0;
            case ResType.Stamina:
                // Stamina is checked against NowPoint, and core energy delegates to
                // CoreEnergyInfo.HaveEnough.
                return stamina.NowPoint - num >= 0;
            case ResType.CoreEnergy:
                return coreEnergyInfo.HaveEnough(num);
            case ResType.EquipStone:
                return currency.equipStone - num >= 0;
            case ResType.ExchangeTicket:
                return currency.exchangeTicket - num >= 0;
            case ResType.EndlessKey:
                return currency.EndlessKey - num >= 0;
            case ResType.DalsarexBadge:
                return currency.dalsarexBadge - num >= 0;
            default:
                return true;
        }
    }



    public void SpendNoCheck(ResType type, int num)
    {
        // Subtracts without checking the balance, so callers must call HaveEnoughRes first or
        // accept negative balances. Types not in the switch change nothing but still trigger the
        // refresh.
        switch (type)
        {
            case ResType.Diamond:
                currency.diamond -= num;
                break;
            case ResType.Gold:
                currency.gold -= num;
                break;
            case ResType.Carrot:
                currency.carrot -= num;
                break;
            case ResType.Stamina:
                stamina.Spend(num);
                break;
            case ResType.CoreEnergy:
                coreEnergyInfo.Speed(num);
                break;
            case ResType.EquipStone:
                currency.equipStone -= num;
                break;
            case ResType.ExchangeTicket:
                currency.exchangeTicket -= num;
                break;
            case ResType.EndlessKey:
                currency.EndlessKey -= num;
                break;
            case ResType.DalsarexBadge:
                currency.dalsarexBadge -= num;
                break;
        }
        LuaCavManager.OnBGRefresh();
    }

    public void SpendNoCheck(SpawnBase sp)
    {
        // sp.id is cast straight to ResType here, while GainNoCheck(int, int) first maps its id
        // through ResourceManager.GetResTypeId.
        ResType type = (ResType)sp.id;
        SpendNoCheck(type, sp.para);
        LuaCavManager.OnBGRefresh();
    }

    public void GainNoCheck(int id, int num)
    {
        // The raw id is first mapped to a resource type id, so item ids and resource type ids need
        // not coincide.
        ResType type = (ResType)ResourceManager.GetResTypeId(id);
        GainNoCheck(type, num);
    }

    public void GainNoCheck(ResType type, int num)
    {
        // Mirrors SpendNoCheck: amounts are added without an upper bound, and stamina and core
        // energy go through their own Add methods.
        switch (type)
        {
            case ResType.Diamond:
                currency.diamond += num;
                break;
            case ResType.Gold:
                currency.gold += num;
                break;
            case ResType.Carrot:
                currency.carrot += num;
                break;
            case ResType.Stamina:
                stamina.Add(num);
                break;
            case ResType.CoreEnergy:
                coreEnergyInfo.Add(num);
                break;
            case ResType.EquipStone:
                currency.equipStone += num;
                break;
            case ResType.ExchangeTicket:
                currency.exchangeTicket += num;
                break;
            case ResType.EndlessKey:
                currency.EndlessKey += num;
                break;
            case ResType.DalsarexBadge:
                currency.dalsarexBadge += num;
                break;
        }
        LuaCavManager.OnBGRefresh();
    }

    public void GainNoCheck(SpawnBase sp)
    {
        ResType type = (ResType)sp.id;
        GainNoCheck(type, sp.para);
        LuaCavManager.OnBGRefresh();
    }

    public void SetPlayerInfo(string plrId, string plrName, string plrIcon, int plrLv)
    {
        // Only level, id, name and icon are written; exp and the currencies are unchanged.
        lv = plrLv;
        PlayerId = plrId;
        PlayerName = plrName;
        PlayerIcon = plrIcon;
    }

    public void HandlerPlayerAsset(int code, int num)
    {
        // Unlike GainNoCheck, this overwrites balances with absolute server values. Stamina, core
        // energy and any unmapped type fall through unchanged.
        ResType type = (ResType)ResourceManager.GetResTypeId(code);
        switch (type)
        {
            case ResType.Diamond:
                currency.diamond = num;
                break;
            case ResType.Gold:
                currency.gold = num;
                break;
            case ResType.Carrot:
                currency.carrot = num;
                break;
            case ResType.EquipStone:
                currency.equipStone = num;
                break;
            case ResType.ExchangeTicket:
                currency.exchangeTicket = num;
                break;
            // Leaves the EndlessKey count unchanged; SetEndlessKey writes that count instead.
            case ResType.EndlessKey:
                break;
            case ResType.DalsarexBadge:
                currency.dalsarexBadge = num;
                break;

            default:
                break;
        }
    }

    public ItemPacket GetItemPacket()
    {
        if (packet == null)
        {
            packet = new ItemPacket();
        }
        return packet;
    }

    public void RestItemPacket()
    {
        // Replaces the packet outright, so code still holding the old ItemPacket keeps the old
        // object.
        packet = new ItemPacket();
    }

    public void SetPvpPrice(ByteMessage bm)
    {
        // A fresh array is allocated on each call, so slots the stream does not fill hold default
        // values.
        this.pvpPriceGrp = new PVPPriceInfo[2];
        short length = bm.readArrLength();
        // The first array fills the cost type and amount of each slot, with each type id mapped
        // through ResourceManager.GetResTypeId.
        for (short i = 0; i < length; i++)
        {
            pvpPriceGrp[i].priceType = ResourceManager.GetResTypeId(bm.readInt());
            pvpPriceGrp[i].priceNum = bm.readInt();
        }

        // The second array fills the reward type and amount of the same slots, by position.
        length = bm.readArrLength();
        for (short i = 0; i < length; i++)
        {
            pvpPriceGrp[i].rewardType = ResourceManager.GetResTypeId(bm.readInt());
            pvpPriceGrp[i].rewardNum = bm.readInt();
        }

    }

    public PVPPriceInfo[] GetPvpPrice()
    {
        return pvpPriceGrp;
    }

    public bool PvpPriceSearchState
    {
        get
        {
            if (!mPvpPriceSearchState)
            {
                mPvpPriceSearchState = true;
                return false;
            }
            return true;
        }
    }

    public void SetPvpEnterCode(int code)
    {
        mPvpResEnterCode = code;
        // Code 1001 selects slot 0 of pvpPriceGrp, and any other code selects slot 1. The raw code
        // is kept for PvpEnterCode.
        if (code == 1001)
        {
            mPvpEnterIndex = 0;
        }
        else
        {
            mPvpEnterIndex = 1;
        }
    }

    public int PvpEnterCode
    {
        get { return mPvpResEnterCode; }
    }

    /// <summary>
    /// 当前天梯赛费用
    /// </summary>
    /// <returns></returns>
    public PVPPriceInfo GetNowPvpPrice()
    {
        // Returns the slot chosen by the last SetPvpEnterCode call, or slot 0 if it was never
        // called.
        return pvpPriceGrp[mPvpEnterIndex];
    }

    public PvpRivalInfo MatchRivalInfo
    {
        get { return mMatchRivalInfo; }
    }

    public void SetPvpRival(ByteMessage bm)
    {
        mMatchRivalInfo.Init(bm);
    }

    public void CacheItemListForSrv(List<int> itemList)
    {
        raceItemBufferList = itemList;
    }
    /// <summary>
    /// Collects the ids of the chosen start items in the order RacePrepareManager returns them, and
    /// sets raceItemBufferList to null as a side effect.
    /// </summary>
    public List<int> GetChosenRaceStartItem(int type)
    {
        List<DataStartItem> myData = RacePrepareManager.Instance.GetStartItemInfo((int)type);
        List<int> targetData = new List<int>();
        for (int i = 0; i < myData.Count; i++)
        {
            DataStartItem temp = myData[i];
            if (temp.isChoosen)
            {
                targetData.Add(temp.startItemId);
            }
        }
        raceItemBufferList = null;
        return targetData;
    }

    /// <summary>
    /// Sums the para amounts of chosen items regardless of currency. For example, costs of 100 gold
    /// and 10 diamond give 110. The method below keeps the currencies apart.
    /// </summary>
    public int GetChosenRaceStartItemPrice(int type)
    {
        List<DataStartItem> myData = RacePrepareManager.Instance.GetStartItemInfo((int)type);
        int cost = 0;
        for (int i = 0; i < myData.Count; i++)
        {
            DataStartItem temp = myData[i];
            if (temp.isChoosen)
            {
                cost += temp.itemPrice.para;
            }
        }
        return cost;
    }

    public Hashtable GetChosenRaceStartItemCostType(int type)
    {
        List<DataStartItem> myData = RacePrepareManager.Instance.GetStartItemInfo((int)type);
        // Maps a price resource id to the total amount for that resource. For example, chosen
        // items costing gold 100, gold 50 and diamond 10 give {gold: 150, diamond: 10}.
        Hashtable res = new Hashtable();
        for (int i = 0; i < myData.Count; i++)
        {
            DataStartItem temp = myData[i];
            if (temp.isChoosen)
            {
                if (!res.Contains(temp.itemPrice.id))
                {
                    res.Add(temp.itemPrice.id, temp.itemPrice.para);
                }
                else
                {
                    // Hashtable stores boxed values, so the running total is unboxed, increased
                    // and stored back.
                    int nowval = (int)res[temp.itemPrice.id];
                    nowval += temp.itemPrice.para;
                    res[temp.itemPrice.id] = nowval;
                }
            }
        }
        return res;
    }

    public void RefreshRankInfo(RankMode rMode, RankType rType, ByteMessage bm)
    {
        // The reset flag byte comes first in the stream and must be read before the page body.
        isRestRankContent = ExtensionFunction.ToBool(bm.readByte());
        // The key concatenates the two enum values as decimal text. For example, mode 1 and type 2
        // give "12".
        string keyName = string.Empty + (int)rMode + (int)rType;
        PlayerRankInfo pri = null;
        // An object cached under the same key is refreshed and reused; otherwise a new
        // PlayerRankInfo is created.
        rankCacheInfo.TryGetValue(keyName, out pri);
        if (pri == null)
        {
            pri = new PlayerRankInfo();
        }
        pri.Refresh(bm, rMode, rType);
        // Adds the page or replaces the one already stored under the key.
        if (!rankInfo.ContainsKey(keyName))
        {
            rankInfo.Add(keyName, pri);
        }
        else
        {
            rankInfo[keyName] = pri;
        }
    }

    public void RefreshRankInfo()
    {
        // Empties only rankInfo; rankCacheInfo keeps its entries.
        rankInfo.Clear();
    }

    public PlayerRankInfo GetPlayerRankInfo(RankMode rMode, RankType rType)
    {
        // Builds the same key as RefreshRankInfo and returns null when no page has been stored for
        // that combination.
        string keyName = string.Empty + (int)rMode + (int)rType;
        PlayerRankInfo pri = null;
        rankInfo.TryGetValue(keyName, out pri);
        return pri;
    }

    public PlayerLevelRankInfo GetLevelRankInfo()
    {
        return levelRankInfo;
    }

    /// <summary>
    /// SortRabbits rebuilds rabbitSorList and ownedRabbitList from rabbitDict, and
    /// GetRabbitSoreinfoList rebuilds rabbitSortInfoList. AddRabbit alone changes none of them.
    /// </summary>
    private List<int> rabbitSorList = new List<int>();
    private List<RabbitInfo> rabbitSortInfoList = new List<RabbitInfo>(); //!兔子列表  未拥有也有 
    private Dictionary<int, RabbitInfo> rabbitDict = new Dictionary<int, RabbitInfo>();


    #region RabbitSystem
    #region upgradeRelated

    public void ClearRabbitAttributeClerp()
    {
        foreach (var item in this.rabbitDict.Values) //清理制作升级兔子重新刷新其等级的信息
        {
            // ClearPropertAtLayer(2) is applied to every rabbit in the dictionary, owned or not.
            item.ClearPropertAtLayer(2);
        }
    }
    #endregion

    public void RestAllRbtDiscount()//重置所有打折
    {

        // Gives every rabbit a fresh DiscountInfo, not just the owned ones.
        foreach (var item in rabbitDict)
        {
            item.Value.discount = new DiscountInfo();
        }
    }

    public List<RabbitInfo> GetAllRabbitInfoList()
    {
        // A new list of the same RabbitInfo references, in dictionary enumeration order and
        // unsorted.
        List<RabbitInfo> templeList = new List<RabbitInfo>();
        foreach (KeyValuePair<int, RabbitInfo> kvp in rabbitDict)
        {
            templeList.Add(kvp.Value);
        }
        return templeList;
    }

    public List<RabbitInfo> GetRabbitSoreinfoList() //! 排序列表  未拥有也有
    {
        // Reuses and rebuilds the shared list that the previous/next/index lookups below search,
        // so those lookups reflect the most recent call to this method.
        this.rabbitSortInfoList.Clear();
        foreach (var item in this.rabbitDict.Values)
        {
            // The on-race rabbit, read through GameManager._Player, is left out of the sort and
            // then inserted at index 0, so it always heads the list.
            if (item.Id != GameManager._Player.onRaceRabbit)
            {
                this.rabbitSortInfoList.Add(item);
            }
        }
        this.rabbitSortInfoList.Sort(CompareCmd.DoRabbitListCompare);
        this.rabbitSortInfoList.Insert(0, GameManager._Player.GetOnRaceRabbit());
        
        return this.rabbitSortInfoList;
    }

    public RabbitInfo GetRabbitLastIndex(RabbitInfo rabbitInfo)//! 列表头部单位获取
    {
        // Starting at 1 means a rabbit at index 0, or one not in the list, returns element 0. For
        // example, in [A, B, C], B gives A and A gives A. An empty list throws.
        for (int i = 1; i < this.rabbitSortInfoList.Count; i++)
        {
            if (this.rabbitSortInfoList[i] == rabbitInfo)
            {
                return this.rabbitSortInfoList[i - 1];
            }
        }
        return this.rabbitSortInfoList[0];
    }

    public int GetRabbitIndex(RabbitInfo rabbitInfo)
    {
        // Reports the position in the last list built by GetRabbitSoreinfoList, or -1 when the
        // rabbit is absent.
        List<RabbitInfo> infos = this.rabbitSortInfoList;
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i] == rabbitInfo)
            {
                return i;
            }
        }
        return -1;
    }


    public RabbitInfo GetRabbitNextIndex(RabbitInfo rabbitInfo)
    {
        // Stopping one short of the end means the last rabbit, or one not in the list, returns the
        // last element. For example, in [A, B, C], B gives C and C gives C.
        for (int i = 0; i < this.rabbitSortInfoList.Count - 1; i++)
        {
            if (this.rabbitSortInfoList[i] == rabbitInfo)
            {
                return this.rabbitSortInfoList[i + 1];
            }
        }
        return this.rabbitSortInfoList[this.rabbitSortInfoList.Count - 1];
    }

    public int SumLevel()
    {
        // Only owned rabbits count. For example, owned levels 3 and 5 plus an unowned level 4 give
        // 8.
        int sum = 0;
        foreach (var item in this.rabbitDict)
        {
            if (item.Value.IsOwn)
            {
                sum += item.Value.NowLv;
            }
        }
        return sum;
    }

    public RabbitInfo GetRabbit(int id)
    {
        // Throws KeyNotFoundException for an id that was never added.
        return this.rabbitDict[id];
    }

    public int GetRabbitNum()
    {
        // Counts the ids from the last SortRabbits run, not the dictionary, so it lags AddRabbit
        // until SortRabbits is called again.
        return this.rabbitSorList.Count;
    }

    public RabbitInfo GetRabbitAtIndex(int index)
    {
        // Maps a sorted position to its rabbit. An index outside the sorted id list throws.
        return this.rabbitDict[this.rabbitSorList[index]];
    }

    public void AddRabbit(RabbitInfo info)
    {
        // Adds the rabbit or replaces the one with the same Id. Call SortRabbits afterwards to
        // update the sorted and owned lists.
        this.rabbitDict[info.Id] = info;
    }

    public int GetDefaultRabbit()
    {
        // The first id in sorted order. It throws if SortRabbits has produced an empty list.
        return this.rabbitSorList[0];
    }

    public void SortRabbits()
    {
        List<RabbitInfo> templeList = new List<RabbitInfo>();
        foreach (var item in this.rabbitDict.Values)
        {
            templeList.Add(item);
        }
        // Both id lists come from this single CompareCmd.DoCompare ordering, so owned rabbits keep
        // their relative order in ownedRabbitList.
        templeList.Sort(CompareCmd.DoCompare);

        rabbitSorList.Clear();
        ownedRabbitList.Clear();
        foreach (var item in templeList)
        {
            rabbitSorList.Add(item.Id);
            if (item.IsOwn)
            {
                ownedRabbitList.Add(item.Id);
            }
        }
    }

    public RabbitInfo GetMaxLvRabbit()
    {
        RabbitInfo rabbitInfo = null;
        int maxLv = 0;
        foreach (var item in this.rabbitDict.Values)
        {
            // The strict comparison keeps the first rabbit found at a tied level, and since maxLv
            // starts at 0, owned rabbits at level 0 are never picked.
            if (item.IsOwn && item.NowLv > maxLv)
            {
                maxLv = item.NowLv;
                rabbitInfo = item;
            }
        }
        // If no owned rabbit has a level above 0, the on-race rabbit is returned instead.
        if (rabbitInfo == null)
        {
            rabbitInfo = this.GetOnRaceRabbit();
        }
        return rabbitInfo;
    }
    #endregion

    private int onRaceRabbit;
    public void SetOnRaceRabbit(int inst)
    {
        this.onRaceRabbit = inst;
    }

    public RabbitInfo GetOnRaceRabbit()
    {
        // Throws if the id passed to SetOnRaceRabbit is not in the dictionary. GetOnRaceAv and
        // GetOnRaceLv share that requirement.
        return this.rabbitDict[onRaceRabbit];
    }

    public int GetOnRaceAv()
    {
        return this.rabbitDict[onRaceRabbit].NowAvId;
    }

    public int GetOnRaceLv()
    {
        return this.rabbitDict[onRaceRabbit].NowLv;
    }

    public int GetOnRaceRabbitId()
    {
        return this.onRaceRabbit;
    }

    public bool Has7DaysFreeRabbit()
    {
        int soundingRabbitId = 12;
        // Looks up rabbit 12 via GetRabbit, so the method throws if that id is absent. It returns
        // true only when that rabbit is not owned and FreeGetAfterDay differs from -1.
        RabbitInfo sound = GetRabbit(soundingRabbitId);
        return !sound.IsOwn && sound.FreeGetAfterDay != -1;
    }

    private List<int> ownedRabbitList = new List<int>();
    /// <summary>
    /// 获取前一个/后一个已经拥有的兔子
    /// </summary>
    /// <param name="id">兔子id</param>
    /// <param name="direction">方向0 为前一个 1 为后一个</param>
    /// <returns></returns>
    public int GetNextOwnedRbtId(int id, int direction)
    {
        // With a single owned rabbit, that rabbit is returned in both directions.
        if (ownedRabbitList.Count == 1) return ownedRabbitList[0];
        int currentIdx = ownedRabbitList.IndexOf(id);
        // Direction 0 steps back and any other value steps forward. An id not in the list has
        // index -1, so it steps to the last or first entry.
        currentIdx = direction == 0 ? currentIdx - 1 : currentIdx + 1;
        // Wraps at both ends. For example, in [3, 5, 8], id 3 with direction 0 gives 8, and id 8
        // with direction 1 gives 3.
        if (currentIdx < 0)
        {
            currentIdx = ownedRabbitList.Count - 1;
        }
        else if (currentIdx == ownedRabbitList.Count)
        {
            currentIdx = 0;
        }
        return ownedRabbitList[currentIdx];
    }

    public void UnloadOwnedRabbitsEquip(string inst)
    {
        // Only owned rabbits are visited, using ownedRabbitList from the last SortRabbits run.
        for (int i = 0; i < ownedRabbitList.Count; i++)
        {
            this.rabbitDict[ownedRabbitList[i]].UpdateEquipSlot(inst);
        }
    }

    public bool GetCurrEquipWearStatus(string inst)
    {
        // Returns true as soon as any owned rabbit reports wearing the given instance.
        for (int i = 0; i < ownedRabbitList.Count; i++)
        {
            if (this.rabbitDict[ownedRabbitList[i]].GetEquipWearStatus(inst))
            {
                return true;
            }
        }
        return false;
    }

    public List<int> GetOwnedRabbitList()
    {
        return this.ownedRabbitList;
    }

    public List<SpawnBase> GetRabbitLvInfoList()
    {
        // Pairs each owned rabbit id with its current level, in owned-list order.
        List<SpawnBase> tmep = new List<SpawnBase>();
        for (int i = 0; i < ownedRabbitList.Count; i++)
        {
            SpawnBase spBsae = new SpawnBase();
            spBsae.Reset(ownedRabbitList[i], this.rabbitDict[ownedRabbitList[i]].NowLv);
            tmep.Add(spBsae);
        }
        return tmep;
    }

    private bool flagSecPassed;
    private float secPointer;

    public void UpdateResData()
    {
        // Must be called every frame. It accumulates real frame time and raises flagSecPassed for
        // exactly one call once a second has built up.
        secPointer += RealTime.deltaTime;
        if (secPointer >= 1f)
        {
            flagSecPassed = true;
            // The remainder is dropped rather than carried over. For example, frames of 0.4, 0.4
            // and 0.3 trigger at 1.1 and restart from 0, not 0.1.
            secPointer = 0;
        }
        else
        {
            flagSecPassed = false;
        }

        // On that tick, AvatartClick runs on every rabbit in the dictionary, owned or not.
        if (flagSecPassed)
        {
            var kv = rabbitDict.Values.GetEnumerator();
            while (kv.MoveNext())
            {
                kv.Current.AvatartClick();
            }
        }
    }

    public void ClearPlayer()
    {
        // Resets identity, level, exp, the rabbit dictionary and the upgrade lists. Currencies,
        // rank pages and the sorted id lists stay as they are until they are next rewritten.
        lv = 0;
        exp = 0;
        PlayerName = string.Empty;
        PlayerId = string.Empty;
        rabbitDict.Clear();
        canUpgradeRabbits.Clear();
        canUpgradeCores.Clear();
    }
}
