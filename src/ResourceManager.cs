/*
 * Static helper for the player's resources and rewards. It checks whether currencies or items
 * suffice and reacts to a shortage with a tip, a popup or a request packet, and it forwards spend
 * and gain calls to GameManager._Player. Reward strings in type_id_num form are parsed into
 * RewardItem values, which PackRewardBasePara turns into icon, frame, background, name and
 * description data for display. Server reward and unlock messages are read field by field from a
 * ByteMessage and applied to local player state. A FIFO queue holds special reward arrays, a
 * single stored callback serves close actions, and a multicast event hands reward arrays to
 * registered handlers.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;

public static class ResourceManager
{
    //使用函数指针,以下是调用函数指针的定义
    public delegate void ExcuteRewardDel(RewardLocalCollection arg);
    /// <summary>
    /// Holds the collection built by the latest ExcuteRewardEvt call that had handlers; each such
    /// call replaces it.
    /// </summary>
    private static RewardLocalCollection simpleCollection;
    
    //以下为仅弹出奖励使用
    private static UnityAction closeAct;
    private static UnityAction no;
    /// <summary>
    /// FIFO buffer of reward arrays: AddSpecialRwdList appends at the back and GetSpecialRwd
    /// removes from the front.
    /// </summary>
    private static Queue<RewardItem[]> specialRwdListQueue = new Queue<RewardItem[]>();
    /// <summary>
    /// Null while no handler is registered; ExcuteRewardEvt relies on that to skip all work.
    /// </summary>
    private static event ExcuteRewardDel onRewardExcuteEvt;
    
    public static bool HasSpecialRwd
    {
        get {
            if (specialRwdListQueue.Count > 0)
            {
                return true;
            }
            return false;
        }
        
    }
    
    // 暂时兼容动画返还关闭
    public static void SetAct(UnityAction act)
    {
        closeAct = act;
    }
    public static void GetAct()
    {
        if (closeAct != null)
        {
            closeAct();
        }
    }
    
    
    /// <summary>
    /// An empty queue yields a new empty array instead of the InvalidOperationException that
    /// Dequeue would throw.
    /// </summary>
    public static RewardItem[] GetSpecialRwd()
    {
        if(!HasSpecialRwd)
        {
            return new RewardItem[] { };
        }
        return specialRwdListQueue.Dequeue();
    }
    public static void AddSpecialRwdList(RewardItem[] arr)
    {
        specialRwdListQueue.Enqueue(arr);
    }
    
    //判断资源是否够，若不够抛出消息提示缺少资源
    public static bool HaveEnoughRes(ResType type, int num)
    {
        // The returned value is always the player's own check. The switch below only adds feedback
        // on a shortage and never changes the result.
        bool ret = GameManager._Player.HaveEnoughRes(type, num);
        if (!ret)
        {
           
                // Diamond, Gold, CoreEnergy and EndlessKey either show a tip or, when
                // GameManager.openRecommendBuyPop is set, send a not-enough request with the item
                // code from GetResCode. Carrot, Stamina and ExchangeTicket only show a tip.
                // ResType values not listed give no feedback at all.
                switch (type)
                {
                    case (ResType.Carrot):

                        GameManager.PushErrorMessage(LanguageConstantType.tip_carrot_error);
                        break;
                    case (ResType.Diamond):

                        if (!GameManager.openRecommendBuyPop)
                            GameManager.PushErrorMessage(LanguageConstantType.tip_need_diamond, type);
                        else
                            Message_Item.SendNotEnoughResGetPacket(GetResCode((int)type), num);
                        break;

                    case (ResType.Gold):

                        if (!GameManager.openRecommendBuyPop)
                            GameManager.PushErrorMessage(LanguageConstantType.tip_need_gold, type);
                        else
                            Message_Item.SendNotEnoughResGetPacket(GetResCode((int)type), num);
                        break;

                    case (ResType.Stamina):

                        GameManager.PushErrorMessage(LanguageConstantType.tip_need_stamina, type);
                        break;

                    case (ResType.CoreEnergy):

                        if (GameManager.openRecommendBuyPop == false)

                            GameManager.PushErrorMessage(LanguageConstantType.tip_need_core_energy, type);
                        else
                            Message_Item.SendNotEnoughResGetPacket(GetResCode((int)type), num);
                        break;
                    case ResType.EquipStone:


                        LanguageConstantType currencyName = LanguageConstantType.tip_need_stone;
                        // Builds a confirmation popup from two config words. Its fourth argument
                        // is a callback that pushes the PopGuide node with 1014, the same code
                        // GetResCode returns for EquipStone.
                        MessageNormalConfirm arg = MessageArgsFactory.CreateNormalConfirmArg(
                            SingletonBase<ConfigDataModel>.getInstance().GetBpWord(currencyName),
                            SingletonBase<ConfigDataModel>.getInstance().GetBpWord(LanguageConstantType.tip_origin),
                            null,
                            () => { LuaCavManager.PushCavNode(UIRootType.PopGuide, 1014); },
                            null);
                        LuaCavManager.PushCavNode(UIRootType.TipMessage, arg);
                        break;
                    case ResType.ExchangeTicket:

                        GameManager.PushErrorMessage(LanguageConstantType.tip_need_exchangeTicket);
                        break;
                    case ResType.EndlessKey:
                        if (!GameManager.openRecommendBuyPop)
                        {
                            GameManager.PushErrorMessage(LanguageConstantType.tip_need_key, type);
                        }
                        else
                        {
                            Message_Item.SendNotEnoughResGetPacket(GetResCode((int)type), num);
                        }
                        break;
                    case ResType.DalsarexBadge:
                        // Unlike the other cases, this tip looks up its language entry by a string
                        // key rather than a LanguageConstantType value.
                        SingletonBase<GameManager>.getInstance().ShowUITip(ExtensionFunction.GetLanguage("tip_need_badge"));
                        break;
                }
        }
        return ret;
    }

    public static bool HaveItemEnough(int id, int cost)
    {
        int curNum;
        bool isEnough = GameManager._Player.GetItemPacket().HaveEnoughItem(id, cost, out curNum);
        // The reaction to a shortage depends on GameManager.IsQuaveLorAppReview. When it is true,
        // a confirmation popup names the item, and its callback calls LuaCavManager.PopCavNode
        // with a further callback that pushes the PopGuide node for this item id. Otherwise a
        // not-enough request is sent with the item id and cost.
        if (!isEnough)
        {
            if (GameManager.IsQuaveLorAppReview())
            {
                //云审期间额外增加特判
                string itemName = ExtensionFunction.GetLanguage(SingletonBase<ConfigDataModel>.getInstance().GetItemInfo(id).itemName);
                MessageNormalConfirm arg = MessageArgsFactory.CreateNormalConfirmArg(string.Format(ExtensionFunction.GetLanguage("char_piece_from"), itemName), () =>
                {
                    LuaCavManager.PopCavNode(() => { LuaCavManager.PushCavNode(UIRootType.PopGuide, id); }, 1);
                }, null);

                LuaCavManager.PushCavNode(UIRootType.TipMessage, arg);

            }
            else
            {
                Message_Item.SendNotEnoughResGetPacket(id, cost);
            }

        }
        return isEnough;
    }


    public static int GetItemNeedNum(int id, int cost)
    {
        int curNum ;
        GameManager._Player.GetItemPacket().HaveItem(id, out curNum);
        // The shortfall is clamped at zero: a cost of 10 with 4 held gives 6, and with 12 held
        // gives 0.
        int needNum = cost - curNum;
        if (needNum <= 0)
        {
            return 0;
        }

        return needNum;
    }

    /// <summary>
    /// The integer overload casts straight to ResType. An int outside the listed cases reaches the
    /// switch unmatched, so only the player check applies.
    /// </summary>
    public static bool HaveEnoughRes(int type, int num)
    {
        return HaveEnoughRes((ResType)type,num);
    }
    /// <summary>
    /// These spend and gain wrappers forward to GameManager._Player without any check or message of
    /// their own.
    /// </summary>
    public static void SpendNoCheck(int type, int num)
    {
        GameManager._Player.SpendNoCheck((ResType)type, num);
    }
    public static void SpendNoCheck(ResType type, int num)
    {
        GameManager._Player.SpendNoCheck(type, num);
    }
    public static void SpendNoCheck(SpawnBase item)
    {
        GameManager._Player.SpendNoCheck(item);
    }
    public static void GainNoCheck(ResType type, int num)
    {
        GameManager._Player.GainNoCheck(type, num);
    }
    public static void GainNoCheck(SpawnBase item)
    {
        GameManager._Player.GainNoCheck(item);
    }

    /// <summary>
    /// 只返回数组长度就知道有几样奖品了
    /// </summary>
    /// <param name="rwdStr"></param>
    /// <returns></returns>
    public static RewardItem[] GetRewardFormatItems(string rwdStr)
    {
        // Entries are comma-separated and each uses the type_id_num layout. For example,
        // "1_1001_50,3_2002_1" yields two items, the first with type 1, id 1001 and num 50; the
        // array length always equals the entry count.
        string[] rwdArray = rwdStr.Split(',');
        RewardItem[] rwdPara = new RewardItem[rwdArray.Length];
        for (int i = 0; i < rwdArray.Length; i++)
        {
            // Each entry needs at least three integer parts, and parts after the third are
            // ignored. Fewer parts throw IndexOutOfRangeException, and non-numeric parts throw
            // FormatException; an empty rwdStr therefore throws as well.
            string[] five = rwdArray[i].Split('_');
            rwdPara[i].rewardType = int.Parse(five[0]);
            rwdPara[i].rewardId = int.Parse(five[1]);
            rwdPara[i].rewardNum = int.Parse(five[2]);
        }
        return rwdPara;
    }

    //非up游戏使用
    public static RewardItem GetRewardFormatItemSimple(string rwdStr)
    {
        // Parses a single entry in the same type_id_num layout, with the same exceptions on short
        // or non-numeric input.
        RewardItem rwdPara = new RewardItem();
        string[] five = rwdStr.Split('_');
        rwdPara.rewardType = int.Parse(five[0]);
        rwdPara.rewardId = int.Parse(five[1]);
        rwdPara.rewardNum = int.Parse(five[2]);
        return rwdPara;
    }
    //提取数据库中相应奖励行的描述和命名
    //bp底层的规则就是使用ToString获取所有的本地语言配置 type[0001] name[0001] desc[0001]
    public static Descinfo GetBpRewardDesc(int type, int id)
    {
        // key is reused: first for the description lookup, then for the name lookup, and both go
        // through GetBpWordById.
        ConfigDataModel manager = SingletonBase<ConfigDataModel>.getInstance();
        string key = string.Empty;
        //这段代码的可读性不是很强 没什么改进
        Descinfo dinfo = new Descinfo();
        // The nine item-like types all read the item table by id, while StartItem, Rabbit, Avatar
        // and NitroCore use their own lookups. Any other type returns the Descinfo exactly as it
        // was constructed.
        switch ((BpRewardType)type)
        {
            case BpRewardType.Gold:
            case BpRewardType.Diamond:
            case BpRewardType.ActionPoint:
            case BpRewardType.Item:
            case BpRewardType.Carrot:
            case BpRewardType.Gift:
            case BpRewardType.EquipStone:
            case BpRewardType.Energy:
            case BpRewardType.ExchangeTicket:
                key = manager.GetItemInfo(id).itemDes;
                dinfo.desc = manager.GetBpWordById(key);
                key = manager.GetItemInfo(id).itemName;
                dinfo.name = manager.GetBpWordById(key);
                break;

            case BpRewardType.StartItem:
                key = manager.GetRaceItem(id).startItemDesc ;
                dinfo.desc = manager.GetBpWordById(key);
                key = manager.GetRaceItem(id).startItemName ;
                dinfo.name = manager.GetBpWordById(key);
                break;
            case BpRewardType.Rabbit:
                key = manager.GetRabbitBase(id).rabbitDesc ;
                dinfo.desc = manager.GetBpWordById(key);
                key = manager.GetRabbitBase(id).rabbitName ;
                dinfo.name = manager.GetBpWordById(key);
                break;
            case BpRewardType.Avatar:
                key = manager.GetRabbitAvAtId(id).avatDes ;
                dinfo.desc = manager.GetBpWordById(key);
                key = manager.GetRabbitAvAtId(id).avatName ;
                dinfo.name = manager.GetBpWordById(key);
                break;
            case BpRewardType.NitroCore:
                key = manager.GetCoreBaseInfo(id).coreDesc;
                dinfo.desc = manager.GetBpWordById(key);
                key = manager.GetCoreBaseInfo(id).coreName;
                dinfo.name = manager.GetBpWordById(key);
                break;
        }
        return dinfo;
    }

    /// <summary>
    /// 需要查表格
    /// </summary>
    public static RewardLocalBase PackRewardBasePara(RewardItem item)
    {
        //需要查表格
        ConfigDataModel manager = SingletonBase<ConfigDataModel>.getInstance();
        // The result type depends on the case: Item, StartItem and VirtualReward build an
        // ItemRewardExpand, the other listed types a ResRewardExpand. Any unlisted type returns
        // null, which the caller has to handle.
        BpRewardType type = (BpRewardType)item.rewardType;
        RewardLocalBase basePara = null;
        switch (type)
        {
            case BpRewardType.Item:
                DataItem dItem = manager.GetItemInfo(item.rewardId);
                basePara = new ItemRewardExpand();
                // namePath keeps the raw language key, while des is already localized through
                // ExtensionFunction.GetLanguage. This split repeats in the cases below.
                basePara.iconPath = dItem.itemIcon;
                basePara.namePath = dItem.itemName;
                basePara.des = ExtensionFunction.GetLanguage(dItem.itemDes);
               DataItemType dtype= (DataItemType)dItem.itemType;
                // NitroSplit items get the core split frame and background; every other item type
                // gets the shield frame and the default background.
                if (dtype == DataItemType.NitroSplit)
                {
                    basePara.framePath = "Frame/Core/core_split_frame";
                    basePara.bgPath = "Frame/Core/core_split_bg";
                }
                else
                {
                    basePara.framePath = "shield";
                    basePara.bgPath = "Frame/UI_Icon70x70_BG";
                }
                break;
            case BpRewardType.Exp:
                basePara = new ResRewardExpand();
                basePara.framePath = "shield";
                basePara.bgPath = "Frame/UI_Icon70x70_BG";
                basePara.iconPath = "exp_h";
                // The fixed resource types take their name from a fixed item-table entry rather
                // than from item.rewardId. Exp sets no description.
                basePara.namePath = manager.GetItemInfo(1004).itemName;
                break;
            case BpRewardType.ActionPoint:
                basePara = new ResRewardExpand();
                basePara.framePath = "shield";
                basePara.bgPath = "Frame/UI_Icon70x70_BG";
                basePara.iconPath = "stamina_h";
                DataItem actionPointInfo = manager.GetItemInfo(1003);
                basePara.namePath = actionPointInfo.itemName;
                basePara.des = ExtensionFunction.GetLanguage(actionPointInfo.itemDes);
                break;
            case BpRewardType.Gold:
                basePara = new ResRewardExpand();
                basePara.framePath = "shield";
                basePara.bgPath = "Frame/UI_Icon70x70_BG";
                basePara.iconPath = "Gold";
                basePara.namePath = manager.GetItemInfo(1001).itemName;
                basePara.des = ExtensionFunction.GetLanguage(manager.GetItemInfo(1001).itemDes);
                break;
            case BpRewardType.Diamond:
                basePara = new ResRewardExpand();
                basePara.framePath = "shield";
                basePara.bgPath = "Frame/UI_Icon70x70_BG";
                basePara.iconPath = "Diamond";
                basePara.namePath = manager.GetItemInfo(1002).itemName;
                basePara.des = ExtensionFunction.GetLanguage(manager.GetItemInfo(1002).itemDes);
                break;
            case BpRewardType.Carrot:
                basePara = new ResRewardExpand();
                basePara.framePath = "shield";
                basePara.bgPath = "Frame/UI_Icon70x70_BG";
                basePara.iconPath = "carrot";
                basePara.namePath = manager.GetItemInfo(1010).itemName;
                basePara.des = ExtensionFunction.GetLanguage(manager.GetItemInfo(1010).itemDes);
                break;

            case BpRewardType.Energy:
                basePara = new ResRewardExpand();
                basePara.framePath = "shield";
                basePara.bgPath = "Frame/UI_Icon70x70_BG";
                basePara.iconPath = "Icon/Item/icon_item_1013";
                basePara.namePath = manager.GetItemInfo(1013).itemName;
                basePara.des = ExtensionFunction.GetLanguage(manager.GetItemInfo(1013).itemDes);
                break;
            case BpRewardType.StartItem:
                DataStartItem sItem = manager.GetRaceItem(item.rewardId);
                basePara = new ItemRewardExpand();
                basePara.iconPath = sItem.startItemIcon;
                basePara.namePath = sItem.startItemName;
                // Only startItemIsHighLayer equal to 1 selects the first layout; any other value
                // selects the second.
                if (sItem.startItemIsHighLayer == 1)
                {
                    basePara.bgPath = "Frame/icon_raceItemBg";
                    basePara.framePath = "Frame/UI_Icon70x70_BG";		
                }
                else
                {
                    basePara.bgPath = "Frame/icon_raceItemBg1";
                    basePara.framePath = "Frame/icon_raceItem";
                }
                break;
            case BpRewardType.Rabbit:
                basePara = new ResRewardExpand();
                basePara.framePath = "shield";
                basePara.bgPath = "shield";
                DataRabbitBase base_rabbit = manager.GetRabbitBase(item.rewardId);
                basePara.iconPath = base_rabbit.rabbitRewardIcon;
                basePara.namePath = base_rabbit.rabbitName;
                basePara.des = ExtensionFunction.GetLanguage(base_rabbit.rabbitDesc);
                break;
            case BpRewardType.Avatar:
                basePara = new ResRewardExpand();

                //兔子icon上面的框都是对应j头像的品质
                int avQuality = SingletonBase<ConfigDataModel>.getInstance().GetRabbitAv(item.rewardId).avatQuality;
                // avatQuality is used one-based: quality 1 reads IconAvFramePaths[0]. A quality of
                // 0, or one above the array's length, throws IndexOutOfRangeException.
                basePara.bgPath = GlobalConstant.IconAvFramePaths[avQuality - 1];
                basePara.framePath = "shield";
                
                DataRabbitAvatar dp_skin = manager.GetRabbitAv(item.rewardId);
                // A duration of 0 maps to quality value 1, and any other duration maps to value 0.
                basePara.rwdQuality = (RewardQuality)(dp_skin.avatDuration == 0 ? 1 : 0);
                basePara.iconPath = dp_skin.avatIcon;
                basePara.namePath = dp_skin.avatShowName;
                break;
            case BpRewardType.Gift:
                basePara = new ResRewardExpand();
                basePara.framePath = "shield";
                basePara.bgPath = "shield";
                basePara.iconPath = manager.GetGiftInfo(item.rewardId).giftIcon;
                basePara.namePath = manager.GetGiftInfo(item.rewardId).giftName;
                break;
            case BpRewardType.NitroCore:
                basePara = new ResRewardExpand();
			    basePara.framePath = "Frame/Core/core_frame";
			    basePara.bgPath = "Frame/Core/core_bg";
                DataCoreBase core = manager.GetCoreBaseInfo(item.rewardId);
                //基础品质2
                basePara.rwdQuality = RewardQuality.Q2;
                basePara.iconPath = core.coreIcon;
                basePara.namePath = core.coreName;
                basePara.des = ExtensionFunction.GetLanguage(core.coreDesc);
                break;
            case BpRewardType.EquipStone:
                basePara = new ResRewardExpand();
                basePara.framePath = "shield";
                basePara.bgPath = "Frame/UI_Icon70x70_BG";
                basePara.iconPath = "equipStone";
                basePara.namePath = manager.GetItemInfo(1014).itemName;
                break;
            case BpRewardType.ExchangeTicket:
                basePara = new ResRewardExpand();
                basePara.framePath = "shield";
                basePara.bgPath = "Frame/UI_Icon70x70_BG";
                basePara.iconPath = "exchangeTicket";
                basePara.namePath = manager.GetItemInfo(1012).itemName;
                break;
            case BpRewardType.EndlessKey:
                basePara = new ResRewardExpand();
                DataItem keyInfo = manager.GetItemInfo(1016);
                basePara.framePath = "shield";
                basePara.bgPath = "Frame/UI_Icon70x70_BG";
                basePara.iconPath = keyInfo.itemIcon;
                basePara.namePath = keyInfo.itemName;
                basePara.des = ExtensionFunction.GetLanguage(keyInfo.itemDes);
                break;
            case BpRewardType.dalsarexBadge:
                basePara = new ResRewardExpand();
                DataItem badgeInfo = manager.GetItemInfo(1019);
                basePara.framePath = "shield";
                basePara.bgPath = "Frame/UI_Icon70x70_BG";
                basePara.iconPath = badgeInfo.itemIcon;
                basePara.namePath = badgeInfo.itemName;
                basePara.des = ExtensionFunction.GetLanguage(badgeInfo.itemDes);
                break;
            case BpRewardType.VirtualReward:
                DataItem comInfo = manager.GetItemInfo(item.rewardId);
                basePara = new ItemRewardExpand();
                basePara.iconPath = comInfo.itemIcon;
                basePara.namePath = comInfo.itemName;
                basePara.des = ExtensionFunction.GetLanguage(comInfo.itemDes);
                basePara.framePath = "shield";
                basePara.bgPath = "Frame/UI_Icon70x70_BG";
                break;
        }
        // The shared fields are filled only when a case matched; needNum carries the reward
        // amount.
        if (basePara != null)
        {
            basePara.type = type;
            basePara.rewardId = item.rewardId;
            basePara.needNum = item.rewardNum;
        }
        return basePara;
    }

    /// <summary>
    /// IsHas selects the core_frame_lv frame over core_frame. The type, rewardId and needNum fields
    /// are left unset here.
    /// </summary>
    public static RewardLocalBase PackRewardBasePara(NitroCoreInfo info)
    {
        RewardLocalBase basePara = new ResRewardExpand();
        basePara.framePath = info.IsHas?"Frame/Core/core_frame_lv": "Frame/Core/core_frame";
        basePara.bgPath = "Frame/Core/core_bg";
        basePara.iconPath = info.BaseInfo.coreIcon;
        basePara.namePath = info.BaseInfo.coreName;
        return basePara;
    }

    public static RewardLocalBase PackSkilLocalBase(DataSkill skill)
    {
        RewardLocalBase basePara = new ItemRewardExpand();
        // Level 1 skills get the first frame and background, and every other level gets the
        // second. des is copied from skillDesc without a GetLanguage call.
        if (skill.skillLevel == 1)
        {
            basePara.framePath = "Frame/Skill/skill_frame1";
            basePara.bgPath = "Frame/Skill/skill_bg1";
        }
        else
        {
            basePara.framePath = "Frame/Skill/skill_frame2";
            basePara.bgPath = "Frame/Skill/skill_bg2";
        }
        basePara.iconPath = skill.skillIcon;
        basePara.namePath =skill.skillName;
        basePara.des = skill.skillDesc;
        return basePara;
    }



    /// <summary>
    /// 根据卖弄传输过来的类型和ByteMessage反射出具体的联系,同时返回一个RewardItem，附带的参数是ID和数目
    /// </summary>
    /// <param name="rType">rType传输类型</param>
    /// <param name="bm">回复ByteMessage</param>
    public static RewardItem HanlderRewardContentFromSrv(int rType, ByteMessage bm)
    {
        // Reads are order-sensitive: each case consumes its fields in the exact sequence they sit
        // in bm. Adding, dropping or reordering a read shifts every later read on bm.
        ConfigDataModel dataManager = SingletonBase<ConfigDataModel>.getInstance();
        PlayerManager playerManger = GameManager._Player;
        BpRewardType type = (BpRewardType)rType;
        RewardItem backPara = new RewardItem();
        // rewardType starts as the raw server type, and only the ExchangeTicket avatar branch
        // rewrites it.
        backPara.rewardType = rType;
        
        
        //此case需要添加其他的处理
        switch (type)
        {
            case BpRewardType.Gold:
            case BpRewardType.Diamond:
            case BpRewardType.EquipStone:
                // These types read an id and an amount and pass both to playerManger.GainNoCheck.
                // Carrot and EndlessKey below follow the same read-then-gain pattern.
                backPara.rewardId = bm.readInt();
                backPara.rewardNum = bm.readInt();
                //不会有消息提示,只会修改玩家数据
                playerManger.GainNoCheck(backPara.rewardId, backPara.rewardNum);
                break;

            case BpRewardType.Carrot:
                backPara.rewardId = bm.readInt();
                backPara.rewardNum = bm.readInt();
                //不会有消息提示,只会修改玩家数据
                playerManger.GainNoCheck(backPara.rewardId, backPara.rewardNum);

                break;
            case BpRewardType.StartItem:
                backPara.rewardId = bm.readInt();
                backPara.rewardNum = bm.readInt();
                RacePrepareManager.Instance.AddItemFromReward(backPara.rewardId, backPara.rewardNum);
                break;
            case BpRewardType.Item:
                backPara.rewardId = bm.readInt();
                backPara.rewardNum = bm.readInt();
                // Where the item goes depends on its configured itemType. NitroSplit amounts go to
                // the core split map, RaceItem is returned but stored nowhere, and any other type
                // is added to the item packet.
                DataItemType id = (DataItemType)dataManager.GetItemInfo(backPara.rewardId).itemType;
                switch (id)
                {
                    case DataItemType.NitroSplit:

                        NitroCoreInfoController.Instance.GainSplitToMap(backPara.rewardId, backPara.rewardNum);
                        break;
                    case DataItemType.RaceItem: //赛道道具不需要计入玩家物品

                        break;
                    default:
                        playerManger.GetItemPacket().AddItemToPacket(backPara.rewardId, backPara.rewardNum);
                        break;
                }

                break;
            // Nothing is read for Exp, so the returned item keeps rewardId and rewardNum as the
            // new RewardItem left them.
            case BpRewardType.Exp:
                //不会发生

                break;
            case BpRewardType.ActionPoint:
                backPara.rewardId = bm.readInt();
                backPara.rewardNum = bm.readInt();
                //不会有消息提示,只会修改玩家数据,特殊意义属性较多特殊处理
                ResourceManager.GainNoCheck(ResType.Stamina, backPara.rewardNum);

                break;
            case BpRewardType.Rabbit:
                //这个处理有个偷懒了
                RabbitInfo info = playerManger.GetRabbit(bm.readInt());
                info.IsOwn = true;
                info.IsUnlocked = true;
                info.ResetAvState();
                MessagePackFactory.SyncRabbitBase(info, bm);
                MessagePackFactory.SyncRabbitLv(info, bm);
                MessagePackFactory.SynceRabbitBlessInfo(bm);
                MessagePackFactory.SyncGlobalInfo(bm);

                backPara.rewardId = info.Id;
                backPara.rewardNum = 1;
                playerManger.SortRabbits();

                break;
            case BpRewardType.Avatar:
                int rabbitId = bm.readInt();
                int av_Id = bm.readInt();
                byte avType = bm.readByte();
                // The layout is a rabbit id, an avatar id, then a type byte. Type 1 adds a long
                // and a bag flag byte, and a set flag adds another avatar id and a long time
                // limit. Any other type byte is handled as a permanent avatar, with no further
                // reads before SyncGlobalInfo.
                if (avType == 1)
                {
                    long lastTime = bm.readLong();
                    bool isStoreInBag = bm.readByte() == 1;
                    if (isStoreInBag)
                    {
                        //相当于更新数据 并且更新包裹内
                        int storeAvid = bm.readInt();
                        long timeLimit = bm.readLong();
                        playerManger.GetRabbit(rabbitId).ResetAvState(storeAvid, timeLimit);
                    }
                    else
                    {
                        //只会发生在彩蛋头像中---刷新已经持有礼包里的限时头像
                        RabbitAvInfo avInfo = new RabbitAvInfo();
                        avInfo.avId = av_Id;
                        avInfo.isOwn = true;
                        avInfo.timeLeft = lastTime;
                        avInfo.isTimeLimit = true;
                        avInfo.isUnLocked = true;
                        //不属于礼包里的限时头像 直接装配
                        playerManger.GetRabbit(rabbitId).AddNewTimeLimitAv(avInfo);

                    }
                }

                else
                {
                    //只可能永久类型的头像
                    RabbitInfo tmpInfo = playerManger.GetRabbit(rabbitId);
                    tmpInfo.ResetAvState(av_Id);
                }
                backPara.rewardId = av_Id;
                backPara.rewardNum = 1;
                MessagePackFactory.SyncGlobalInfo(bm);
                       
                break;
            case BpRewardType.NitroCore:

                //不管如何都会返回id
                int coreId = bm.readInt();
                backPara.rewardId = coreId;
                backPara.rewardNum = 1;
                // A zero byte means the core arrives as chips: the player gains
                // BaseInfo.coreChipCount of them and nothing more is read before the global sync.
                // Otherwise the star value is read, IsHas is set, and the black tech and level
                // data follow.
                bool isSplit = bm.readByte()==0;

                NitroCoreInfo coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
                if (isSplit)
                {
                    coreInfo.GainSplit(coreInfo.BaseInfo.coreChipCount);

                }
                else
                {
                    coreInfo.NowStar = bm.readInt();
                    coreInfo.IsHas = true;
                    MessagePackFactory.SyncCoreBlackTec(bm);
                    MessagePackFactory.SyncCoreLv(bm, coreInfo);
                }
                MessagePackFactory.SyncGlobalInfo(bm);
                break;
            case BpRewardType.ExchangeTicket:
                //会发两次
                AvatarTransferType sType = (AvatarTransferType)bm.readByte();
                int rabbitIndex = bm.readInt();
                int srvAvId = bm.readInt();
                int srvUpId = bm.readInt();

                backPara.rewardNum = bm.readInt();
                if (sType == AvatarTransferType.RewardTransferToTicket)
                {
                    //异化头像回流得到兑换券
                    GameManager._Player.GainNoCheck(ResType.ExchangeTicket, backPara.rewardNum);

                }
                else
                {
                    RabbitAvInfo avInfo = new RabbitAvInfo();
                    avInfo.avId = srvAvId;
                    avInfo.isOwn = true;
                    avInfo.timeLeft = 0;

                    avInfo.isUnLocked = true;
                    if (sType == AvatarTransferType.OldTransferToTicketNotInList)
                    {
                        GameManager._Player.GetRabbit(rabbitIndex).ReplaceAv(avInfo, srvUpId);

                    }
                    else if (sType == AvatarTransferType.OldTransferToTicketInList)
                    {
                        GameManager._Player.GetRabbit(rabbitIndex).ReplaceAv(srvAvId, srvUpId);
                    }
                    backPara.rewardType = 7;
                    backPara.rewardId = srvAvId;
                    GameManager._Player.GainNoCheck(ResType.ExchangeTicket, backPara.rewardNum);
                    backPara.rewardNum = 1;
                }
                break;
            case BpRewardType.Energy:
                backPara.rewardId = bm.readInt();
                backPara.rewardNum = bm.readInt();
                GameManager._Player.GetEnergyInfo().Add(backPara.rewardNum);
                break;
            case BpRewardType.VipShip:

                // The level read here goes to SetVip along with the id; rewardNum is only
                // returned.
                backPara.rewardId = bm.readInt();
                int shipLv = bm.readInt();
                backPara.rewardNum = bm.readInt();

                GameManager._Player.GetVip.SetVip(backPara.rewardId, shipLv);
                break;
            case BpRewardType.VirtualReward:
                // VirtualReward and dalsarexBadge only read an id and an amount; no local state
                // changes.
                backPara.rewardId = bm.readInt();
                backPara.rewardNum = bm.readInt();
                break;
            case BpRewardType.EndlessKey:
                backPara.rewardId = bm.readInt();
                backPara.rewardNum = bm.readInt();
                //不会有消息提示,只会修改玩家数据
                playerManger.GainNoCheck(backPara.rewardId, backPara.rewardNum);
                break;
            case BpRewardType.dalsarexBadge:
                backPara.rewardId = bm.readInt();
                backPara.rewardNum = bm.readInt();
                break;
            // Unknown types read nothing from bm and return only the type.
            default:
                break;

        }
        return backPara;
    }
    
  /// <summary>
  /// 解锁服务器通知处理
  /// </summary>
    /// <param name="rType"></param>
  /// <param name="bm"></param>
    public static void HanlderUnlockContentFromSrv(byte rType, ByteMessage bm)
    {
        PlayerManager playerManger = GameManager._Player;

        // The array length is read before the switch for every type. Level ignores it and reads
        // its own three ints, and RabbitSkill reads nothing further.
        short length = bm.readArrLength();
        UnlockServerType type = (UnlockServerType)rType;
        switch (type)
        {
            case UnlockServerType.Rabbit:
                for (int i = 0; i < length; i++)
                {
                    int rabbitIndex = bm.readInt();
                    RabbitInfo info = playerManger.GetRabbit(rabbitIndex);
                    info.IsUnlocked = true;
                }
                break;
            case UnlockServerType.EquipSlot:
                //装配栏解锁
                for (int i = 0; i < length; i++)
                {
                    int rabbitIndex = bm.readInt();
                    short num = bm.readArrLength();
                    for (short j = 0; j < num; j++)
                    {
                        GameManager._Player.GetRabbit(rabbitIndex).SetEquipSlotUnlock(bm.readByte());
                    }
                }
                break;
            case UnlockServerType.Level:
                {
                    int levelId = bm.readInt();

                    int nStar = bm.readInt();

                    int nTime = bm.readInt();

                    LevelInfoController.Instance.UnlockLevel(levelId, nStar, nTime);
                }
       
                break;
            case UnlockServerType.RabbitSkill:

                break;
            case UnlockServerType.System:
                for (short i = 0; i < length; i++)
                {
                    // Each system id is sent on through GuideEventSender.SendSystemUnlockEvt.
                    int systemId = bm.readInt();
                    GuideEventSender.SendSystemUnlockEvt(systemId);
                }
                break;
        }
    }


    #region  RewardTypeEvt

    //Tips:奖赏类型的事件
    public static void ResisterRewardEvt(ExcuteRewardDel action)
    {
        // Uses standard delegate combining, so a handler registered twice runs twice per
        // ExcuteRewardEvt until it is removed twice.
        onRewardExcuteEvt += action;
    }
    public static void UnResisterRewardEvt(ExcuteRewardDel action)
    {
        onRewardExcuteEvt -= action;
    }
    public static void ClearExcuteRewardEvt()
    {
        // Drops every registered handler at once, including handlers added elsewhere.
        onRewardExcuteEvt = null;

    }
    /// <summary>
    /// 执行弹窗
    /// </summary>
    /// <param name="items"></param>
    public static void ExcuteRewardEvt(RewardItem[] items)
    {
        //此判断应该写在这里
        if (onRewardExcuteEvt != null)
        {
            // With no handlers, the items are not shown and simpleCollection keeps its previous
            // value. The collection is built once, and the same instance goes to every handler.
            simpleCollection = new RewardLocalCollection(items);
            onRewardExcuteEvt(simpleCollection);
            // The receive sound plays after all handlers have run, but only outside the GameFight
            // state and only when the current UI root is not PopLotteryRwd.
            if (GameManager.CurrState != GameStateType.GameFight && LuaCavManager.GetCurrentCavType() != UIRootType.PopLotteryRwd)
            {
                SingletonBase<AudioManager>.GetInstance().Play2DEffect(AudioOriginType.sound_ui_receive_reward);

            }
        }
    }

    #endregion



    public static int GetResCode(int type)
    {
        // Maps a ResType to the item code sent in not-enough requests; any unlisted type returns
        // -1.
        ResType curency = (ResType)type;
        switch (curency)
        {
            case ResType.Gold:
                return 1001;
            case ResType.Diamond:
                return 1002;
            case ResType.Carrot:
                return 1003;
            case ResType.Stamina:
                return 1010;
            case ResType.ExchangeTicket:
                return 1012;
            case ResType.CoreEnergy:
                return 1013;
            case ResType.EquipStone:
                return 1014;
            case ResType.RMB:
                return 1015;
            case ResType.EndlessKey:
                return 1016;
            case ResType.DalsarexBadge:
                return 1019;
            default:
                break;
        }
        return -1;
    }

    public static int GetResTypeId(int id)
    {
        int resId = 0;
        // Maps item codes to small integers; unknown codes return 0, not the -1 that GetResCode
        // uses.
        switch (id)
        {
            case 1001:
                resId = 1;
                break;
            case 1002:
                resId = 2;
                break;
            case 1003:
                resId = 4;
                break;
            case 1010:
                resId = 3;
                break;
            case 1012:
                resId = 7;
                break;
            case 1013:
                resId = 5;
                break;
            case 1014:
                resId = 6;
                break;
            case 1015:
                resId = 8;
                break;
            case 1016:
                resId = 9;
                break;
            case 1019:
                resId = 10;
                break;
            default:
                break;
        }
        return resId;
    }

    public static string GetResErrorLang(ResType type)
    {
        // Only Diamond, Gold and Carrot have an error key. Every other type returns null, so
        // callers must check the result before using it.
        switch (type)
        {
            case ResType.Diamond:
                return LanguageConstantType.tip_diamond_error.ToString();
            case ResType.Gold:
                return LanguageConstantType.tip_gold_error.ToString();
            case ResType.Carrot:
                return LanguageConstantType.tip_carrot_error.ToString();
            default:
                return null;
        }
    }


}
