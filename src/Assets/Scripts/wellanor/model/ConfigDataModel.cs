/*
 * Loads the game's configuration tables from XML files into in-memory dictionaries and lists, then
 * answers lookups on them by id, type, level or group. initData empties the collections through
 * ResetDataResult. For most tables it then reads the file named in gameConfigMap, builds one
 * record per child element with initWithXml, and passes it to the PackCommand overload for its
 * type, which files it under a key or into a group. Once the rows are in, the rank rewards and
 * rookie guide groups are sorted and the config asset bundle is unloaded. The getters only hold
 * data after initData has run; many index directly and throw KeyNotFoundException on an unknown
 * id, while others return null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security;

/// <summary>
/// 这里存放xml数据文件的相关数据
/// 全部数据会被存在这里
/// </summary>
public class ConfigDataModel : SingletonBase<ConfigDataModel>
{

    /// <summary>
    /// Keyed by prefab name and filled by InitAssetData, which can also be called on its own to
    /// reload only this table.
    /// </summary>
    private Dictionary<string, DataAssetPrefab> assetPrefabDict = new Dictionary<string, DataAssetPrefab>();
    private Dictionary<int, DataBuff> buffDict = new Dictionary<int, DataBuff>();
    /// <summary>
    /// Obstacle prefab rows grouped by obstacleType, each list in file order; GetObstacleEle finds
    /// an entry by scanning one type's list for its obstacleId.
    /// </summary>
    private Dictionary<int, List<DataObstaclePrefab>> obstaclePrefabeDict = new Dictionary<int, List<DataObstaclePrefab>>();
    private Dictionary<int, DataRabbitBase> rabbitBaseDict = new Dictionary<int, DataRabbitBase>();

    private Dictionary<int, DataItem> itemInfoDict = new Dictionary<int, DataItem>();

    private Dictionary<int, DataGift> giftInfoDict = new Dictionary<int, DataGift>();

    private Dictionary<int, DataLevel> levelDict = new Dictionary<int, DataLevel>();
    private Dictionary<int, DataChapter> chapterDict = new Dictionary<int, DataChapter>();

    /// <summary>
    /// chapterList and levelList hold the same records as chapterDict and levelDict, in the order
    /// the rows appear in their files.
    /// </summary>
    private List<DataChapter> chapterList = new List<DataChapter>();
    private List<DataLevel> levelList = new List<DataLevel>();
    private Dictionary<int, DataNitro> nitroDict = new Dictionary<int, DataNitro>();

    private Dictionary<int, DataRabbitAvatar> rabbitAvDict = new Dictionary<int, DataRabbitAvatar>();

    private Dictionary<int, DataSceneRes> sceneResDict = new Dictionary<int, DataSceneRes>();

    private Dictionary<string, DataLanguage> languageDict = new Dictionary<string, DataLanguage>();

    private Dictionary<int, DataCondition> conditionDict = new Dictionary<int, DataCondition>();

    private Dictionary<int, DataTarget> targetDict = new Dictionary<int, DataTarget>();

    private Dictionary<int, DataTask> taskDict = new Dictionary<int, DataTask>();
    private Dictionary<int, DataStartItem> raceItemDict = new Dictionary<int, DataStartItem>();

    private Dictionary<string, DataSkill> skillDict = new Dictionary<string, DataSkill>();

    private Dictionary<int, DataRabbitSkill> skillRabbitDict = new Dictionary<int, DataRabbitSkill>();

    private Dictionary<int, DataGuide> guideDict = new Dictionary<int, DataGuide>();
    /// <summary>
    /// Sign-in rows in file order; callers read them by position through GetChceckInDataAtIndex and
    /// GetCheckInItemLength.
    /// </summary>
    private List<DataSign> checkInDict = new List<DataSign>();

    /// <summary>
    /// Store rows bucketed by storeType, so storeType must fall in 0 to 5. A slot stays null until
    /// a row of that type is loaded, and ResetDataResult nulls every slot again.
    /// </summary>
    private List<DataStore>[] storeInfoGrp = new List<DataStore>[6];
    private Dictionary<int, DataSystemUnlock> unlockDict = new Dictionary<int, DataSystemUnlock>();

    private Dictionary<int, DataRookieGuide> guideRookieDict = new Dictionary<int, DataRookieGuide>();
    /// <summary>
    /// Maps a rookie guide group id to the guide ids in that group; SortRookieGuide orders each
    /// list ascending once loading ends.
    /// </summary>
    private Dictionary<int, List<int>> guideRookieGourpDict = new Dictionary<int, List<int>>();
    private Dictionary<int, DataDialog> gameDialogDict = new Dictionary<int, DataDialog>();

    /// <summary>
    /// Keyed by boxId and itemId joined with an underscore, the same key GetRandomItem builds.
    /// </summary>
    private Dictionary<string, DataRandomItem> ufoItemDict = new Dictionary<string, DataRandomItem>();

    private Dictionary<int, DataCoreBase> coreBaseDict = new Dictionary<int, DataCoreBase>();
    /// <summary>
    /// Star rows per core id in file order; GetCoreStarInfo reads star n at list index n - 1, so
    /// rows must be listed from the first star upward.
    /// </summary>
    private Dictionary<int, List<DataCoreStar>> coreStarDict = new Dictionary<int, List<DataCoreStar>>();

    private List<DataEndlessRankReward> rankRewardType0 = new List<DataEndlessRankReward>();               // 世界排行榜上
    private List<DataEndlessRankReward> rankRewardType1 = new List<DataEndlessRankReward>();               // 好友排行榜上

    private Dictionary<int, List<DataTalk>> talkStartDict = new Dictionary<int, List<DataTalk>>();			// 对话数据 (开始对话)
    private Dictionary<int, List<DataTalk>> talkEndDict = new Dictionary<int, List<DataTalk>>();			// 对话数据 (结束对话)

    private Dictionary<int, DataShop> mallDict = new Dictionary<int, DataShop>();

    //邀请奖励数据
    private List<DataInviteReward> inviteRewards = new List<DataInviteReward>();

    //恶魔随机对话
    private List<DataDevilTalk> devilTalkRandomList = new List<DataDevilTalk>();
    /// <summary>
    /// Devil talk rows of talkType 3, one per levelId; types 1, 2 and 4 go into the random lists
    /// around it.
    /// </summary>
    private Dictionary<int, DataDevilTalk> devilTalkLevelDict = new Dictionary<int, DataDevilTalk>();
    private List<DataDevilTalk> devilTalkFlyRandomList = new List<DataDevilTalk>();
    private List<DataDevilTalk> devilTalkSingleRandomList = new List<DataDevilTalk>();

    /// <summary>
    /// Score reward rows grouped by scoreType, each list in file order.
    /// </summary>
    private Dictionary<int, List<DataScoreReward>> scoreRewardDict = new Dictionary<int, List<DataScoreReward>>();

    private Dictionary<int, DataVipTencentReward> tencentVipDict = new Dictionary<int, DataVipTencentReward>();

    //联赛组段排名奖励
    private List<DataLeagueReward> leagueRewardList = new List<DataLeagueReward>();

    //腾讯特权每日奖励
    private Dictionary<int, DataTencentPrivilege> tencentPrivilegeDict = new Dictionary<int, DataTencentPrivilege>();

    //体力奖励
    private List<DataDailyReward> dailyVitRewardList = new List<DataDailyReward>();

    // 礼包包数据
    private Dictionary<int, DataPackage> packageDict = new Dictionary<int, DataPackage>();

    // gvg赛区数据
    private Dictionary<int, DataGvgSeason> gvgSeasonDict = new Dictionary<int, DataGvgSeason>();
    // 段位配置
    private Dictionary<int, DataGvgDanRanking> gvgDanRanking = new Dictionary<int, DataGvgDanRanking>();
    // Gvg赛道
    private Dictionary<int, DataGvgTrack> gvgTrackDict = new Dictionary<int, DataGvgTrack>();

    /// <summary>
    /// Keyed by level, and GlobalQuestExpMaxLv reports its count as the top level. This table and
    /// globalQuest are filled by key assignment, so a repeated key replaces the earlier row instead
    /// of throwing. ResetDataResult does not clear them.
    /// </summary>
    private Dictionary<int, DataExp> questExpDict = new Dictionary<int, DataExp>();
    private Dictionary<int, DataGameTarget> globalQuest = new Dictionary<int, DataGameTarget>();

    /// <summary>
    /// Language keys looked up by the integer value of LanguageAttriType in GetBpWord, or by a
    /// plain int in GetBpWordByType. The index must stay below the array's 19 entries, so the enum
    /// and this array have to keep the same order.
    /// </summary>
    private string[] languageQue = { "attr_1000", "attr_1002", "attr_1003", "attr_1004", "attr_1005", "attr_1007", "attr_1012", "attr_1013", "attr_1014", "attr_1015", "attr_1016", "attr_1017", "attr_1018", "attr_1019", "attr_1020", "attr_1021", "attr_1022", "attr_1023", "attr_1025" };


    /// <summary>
    /// Names each config table. gameConfigMap supplies the file for a member, and looking up a
    /// member with no entry there, such as Section, throws KeyNotFoundException.
    /// </summary>
    private enum GameConfigStr
    {
        ObstaclePrefab = 0,
        Section,
        RandomTemplate,
        Buff,
        Nitro,
        CharNormal,
        CharLv,
        Item,
        Level,
        Chapter,
        Tollgate,
        RabbitAv,
        SceneRes,
        Language,
        RabbitQuality,
        Condition,
        Target,
        Task,
        RaceItem,
        Skill,
        SkillRabbit,
        CheckIn,
        Guide,
        Store,
        SystemUnlock,
        RookieGuide,
        GuideDialog,
        RandamItem,
        CoreBase,
        CoreStar,
        RankReward,
        Talk,
        InviteRwd,
        AssetPrefab,
        Mall,
        GiftDt,
        DevilTalk,
        ScoreReward,
        VipTencent,
        leagueReward,
        tencentPrivilege,
        DailyReward,
        Package,
        GvgDanRanking,
        GvgSeason,
        GvgTrack,
        GameTarget,
        QuestExp,
    }

    /// <summary>
    /// File name for each table, passed to XmlUtil.readConfigXml. InitLanguage does not use the
    /// Language entry; it builds a per-language file name itself.
    /// </summary>
    private Dictionary<GameConfigStr, string> gameConfigMap = new Dictionary<GameConfigStr, string>()
    {
        {GameConfigStr.ObstaclePrefab, "obstaclePrefabData.xml" },
        {GameConfigStr.AssetPrefab, "assetPrefabData.xml"   },
        {GameConfigStr.Buff, "buffData.xml"  },
        {GameConfigStr.CharNormal, "rabbitBaseData.xml"  },
        {GameConfigStr.Item, "itemData.xml" },
        {GameConfigStr.Level, "LevelData.xml" },
        {GameConfigStr.Chapter, "ChapterData.xml" },
        {GameConfigStr.Nitro, "nitroData.xml" },
        {GameConfigStr.Tollgate, "tollgateData.xml" },
        {GameConfigStr.RabbitAv, "rabbitAvatarData.xml" },
        {GameConfigStr.SceneRes, "sceneResData.xml" },
        {GameConfigStr.Language, "languageData.xml" },
        {GameConfigStr.RabbitQuality, "rabbitQualityData.xml" },
        {GameConfigStr.Condition, "conditionData.xml" },
        {GameConfigStr.Task, "taskData.xml" },
        {GameConfigStr.Target, "targetData.xml" },
        {GameConfigStr.RaceItem, "startItemData.xml" },
        {GameConfigStr.Skill, "skillData.xml" },
        {GameConfigStr.SkillRabbit, "rabbitSkillData.xml" },
        {GameConfigStr.CheckIn, "signData.xml" },
        {GameConfigStr.Guide, "guideData.xml" },
        {GameConfigStr.Store, "storeData.xml" },
        {GameConfigStr.SystemUnlock, "systemUnlockData.xml" },
        {GameConfigStr.RookieGuide, "rookieGuideData.xml" },
        {GameConfigStr.GuideDialog, "dialogData.xml" },
        {GameConfigStr.RandamItem, "randomItemData.xml" },
        {GameConfigStr.CoreBase, "coreBaseData.xml" },
        {GameConfigStr.CoreStar, "coreStarData.xml" },
        {GameConfigStr.RankReward, "endlessRankRewardData.xml" },
        {GameConfigStr.Talk, "talkData.xml" },
        {GameConfigStr.InviteRwd, "inviteRewardData.xml" },
        {GameConfigStr.GiftDt, "giftData.xml" },
        {GameConfigStr.Mall, "shopData.xml" },
        {GameConfigStr.DevilTalk, "devilTalkData.xml" },
        {GameConfigStr.ScoreReward, "scoreRewardData.xml" },
        {GameConfigStr.VipTencent, "vipTencentRewardData.xml" },
        {GameConfigStr.leagueReward, "leagueRewardData.xml" },
        {GameConfigStr.tencentPrivilege, "tencentPrivilegeData.xml" },
        {GameConfigStr.DailyReward, "dailyRewardData.xml" },
        {GameConfigStr.Package, "packageAndroidData.xml" },
        {GameConfigStr.GvgDanRanking, "gvgDanRankingData.xml" },
        {GameConfigStr.GvgSeason, "gvgSeasonData.xml" },
        { GameConfigStr.GvgTrack, "gvgTrackData.xml" },
         {GameConfigStr.GameTarget, "gameTargetData.xml" },
         {GameConfigStr.QuestExp, "expData.xml" },



    };

    /// <summary>
    /// Static accessor returning the same singleton instance as getInstance.
    /// </summary>
    public static ConfigDataModel getInstanceLua()
    {
        return ConfigDataModel.getInstance();
    }

    /// <summary>
    /// Rebuilds assetPrefabDict from its file. It clears the dictionary first, so it can run by
    /// itself or inside initData without duplicate-key failures.
    /// </summary>
    public void InitAssetData()
    {
        // 数据清理
        assetPrefabDict.Clear();
        var rootXml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.AssetPrefab]);
        // SecurityElement.Children is null when the root has no child elements, so this check lets
        // an empty file leave the table empty instead of throwing. The other loaders have no such
        // guard and need at least one row.
        if (rootXml.Children != null)
        {
            foreach (SecurityElement ssROW in rootXml.Children)
            {
                DataAssetPrefab avage = new DataAssetPrefab();
                avage.initWithXml(ssROW);
                PackCommand(avage);
            }
        }
    }

    /// <summary>
    /// Rebuilds languageDict from the file for the current GameManager.languageShortName. It clears
    /// the dictionary first, so the text can be reloaded without re-running initData.
    /// </summary>
    public void InitLanguage()
    {
        // 数据清理
        languageDict.Clear();
        // For example, a short name of "en" reads languageData_en.xml.
        string file = "languageData_" + GameManager.languageShortName + ".xml";
        var rootXml = XmlUtil.readConfigXml(file);
        foreach (SecurityElement ssROW in rootXml.Children)
        {
            DataLanguage avage = new DataLanguage();
            avage.initWithXml(ssROW);
            PackCommand(avage);
        }
    }


    /// <summary>
    /// Reloads the tables in the order below. Most blocks follow one pattern: read the file, create
    /// a record per child element, parse it with initWithXml, then file it with PackCommand.
    /// PackCommand mostly uses Dictionary.Add, so a duplicate id in a file throws ArgumentException
    /// and stops the load partway, leaving the later tables empty.
    /// </summary>
    public void initData()
    {
        // Clears the collections first, so a second call neither hits duplicate keys on Add nor
        // appends rows twice to the lists.
        ResetDataResult();

        //unlock
        var uRootPath = gameConfigMap[GameConfigStr.SystemUnlock];
        var rootXml = XmlUtil.readConfigXml(uRootPath);
        // System unlock rows load first; like most loops here, this one expects the root to have
        // child elements.
        foreach (SecurityElement ssellementsc in rootXml.Children)
        {
            DataSystemUnlock ddu = new DataSystemUnlock();
            ddu.initWithXml(ssellementsc);
            PackCommand(ddu);
        }

        // Both helpers clear their own collections again, which is harmless after ResetDataResult.
        InitAssetData();
        InitLanguage();
        //障碍物预设
        var root2 = gameConfigMap[GameConfigStr.ObstaclePrefab];
        rootXml = XmlUtil.readConfigXml(root2);
        foreach (SecurityElement ssellementsc in rootXml.Children)
        {
            DataObstaclePrefab dop = new DataObstaclePrefab();
            dop.initWithXml(ssellementsc);
            PackCommand(dop);
        }


        var giftRoot = gameConfigMap[GameConfigStr.GiftDt];
        rootXml = XmlUtil.readConfigXml(giftRoot);
        foreach (SecurityElement ssellementsc in rootXml.Children)
        {
            var dtInfo = new DataGift();
            dtInfo.initWithXml(ssellementsc);
            PackCommand(dtInfo);
        }

        //条件表
        var dataCondition = gameConfigMap[GameConfigStr.Condition];
        rootXml = XmlUtil.readConfigXml(dataCondition);
        foreach (SecurityElement ssellementsc in rootXml.Children)
        {
            DataCondition dataCon = new DataCondition();
            dataCon.initWithXml(ssellementsc);
            PackCommand(dataCon);
        }

        //兔子技能表
        var skillRabbitRoot = gameConfigMap[GameConfigStr.SkillRabbit];
        rootXml = XmlUtil.readConfigXml(skillRabbitRoot);
        foreach (SecurityElement ssellementsc in rootXml.Children)
        {
            DataRabbitSkill dataSkill = new DataRabbitSkill();
            dataSkill.initWithXml(ssellementsc);
            PackCommand(dataSkill);
        }

        // buff数据
        var root3 = gameConfigMap[GameConfigStr.Buff];
        rootXml = XmlUtil.readConfigXml(root3);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataBuff dbuff = new DataBuff();
            dbuff.initWithXml(ssel);
            PackCommand(dbuff);
        }
        var itemRoot = gameConfigMap[GameConfigStr.Item];
        rootXml = XmlUtil.readConfigXml(itemRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataItem iinfo = new DataItem();
            iinfo.initWithXml(ssel);
            PackCommand(iinfo);
        }

        var nitroRoot = gameConfigMap[GameConfigStr.Nitro];
        rootXml = XmlUtil.readConfigXml(nitroRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataNitro dnitro = new DataNitro();
            dnitro.initWithXml(ssel);
            PackCommand(dnitro);
        }

        var sceneResRoot = gameConfigMap[GameConfigStr.SceneRes];
        // 关卡结算场景信息
        rootXml = XmlUtil.readConfigXml(sceneResRoot);
        foreach (SecurityElement sselement in rootXml.Children)
        {
            DataSceneRes dsr = new DataSceneRes();
            dsr.initWithXml(sselement);
            PackCommand(dsr);
        }

        var rabbitAvRoot = gameConfigMap[GameConfigStr.RabbitAv];
        // 兔子形象表
        rootXml = XmlUtil.readConfigXml(rabbitAvRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataRabbitAvatar dr = new DataRabbitAvatar();
            dr.initWithXml(ssel);
            PackCommand(dr);
        }

        var targetRoot = gameConfigMap[GameConfigStr.Target];
        rootXml = XmlUtil.readConfigXml(targetRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataTarget tgData = new DataTarget();
            tgData.initWithXml(ssel);
            PackCommand(tgData);
        }

        var taskRoot = gameConfigMap[GameConfigStr.Task];
        rootXml = XmlUtil.readConfigXml(taskRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataTask dt = new DataTask();
            dt.initWithXml(ssel);
            PackCommand(dt);
        }

        var normalCharRoot = gameConfigMap[GameConfigStr.CharNormal];
        //兔子mModel表
        rootXml = XmlUtil.readConfigXml(normalCharRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataRabbitBase drb = new DataRabbitBase();
            drb.initWithXml(ssel);
            PackCommand(drb);
        }

        var chapterRoot = gameConfigMap[GameConfigStr.Chapter];
        //关卡章节数据
        rootXml = XmlUtil.readConfigXml(chapterRoot);

        // Each chapter goes into both chapterDict and chapterList.
        foreach (SecurityElement chapterEle in rootXml.Children)
        {
            DataChapter dataChapter = new DataChapter();
            dataChapter.initWithXml(chapterEle);
            PackCommand(dataChapter);

        }

        // This reads the Level entry (LevelData.xml), and each row lands in both levelDict and
        // levelList.
        var tollgateRoot = gameConfigMap[GameConfigStr.Level];
        //关卡数据
        rootXml = XmlUtil.readConfigXml(tollgateRoot);

        foreach (SecurityElement ssel in rootXml.Children)
        {
            var data = new DataLevel();
            data.initWithXml(ssel);
            PackCommand(data);
        }

        var startItemRoot = gameConfigMap[GameConfigStr.RaceItem];
        rootXml = XmlUtil.readConfigXml(startItemRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {

            DataStartItem dsi = new DataStartItem();
            dsi.initWithXml(ssel);
            PackCommand(dsi);
        }

        var skillRoot = gameConfigMap[GameConfigStr.Skill];
        // 技能数据
        rootXml = XmlUtil.readConfigXml(skillRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataSkill dataSkill = new DataSkill();
            dataSkill.initWithXml(ssel);
            PackCommand(dataSkill);
        }

        var guideRoot = gameConfigMap[GameConfigStr.Guide];
        rootXml = XmlUtil.readConfigXml(guideRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataGuide dataGuide = new DataGuide();
            dataGuide.initWithXml(ssel);
            PackCommand(dataGuide);
        }

        // Store rows are bucketed by storeType into storeInfoGrp; a storeType outside 0 to 5
        // throws IndexOutOfRangeException.
        var storeRoot = gameConfigMap[GameConfigStr.Store];
        rootXml = XmlUtil.readConfigXml(storeRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataStore dataStore = new DataStore();
            dataStore.initWithXml(ssel);
            PackCommand(dataStore);
        }

        var dialogRoot = gameConfigMap[GameConfigStr.GuideDialog];
        rootXml = XmlUtil.readConfigXml(dialogRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataDialog data = new DataDialog();
            data.initWithXml(ssel);
            PackCommand(data);
        }

        // Rookie guide rows must load before SortRookieGuide runs further down; each row also
        // registers its id under its group.
        var rookieRoot = gameConfigMap[GameConfigStr.RookieGuide];
        rootXml = XmlUtil.readConfigXml(rookieRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataRookieGuide data = new DataRookieGuide();
            data.initWithXml(ssel);
            PackCommand(data);
        }

        var randomItemRoot = gameConfigMap[GameConfigStr.RandamItem];
        rootXml = XmlUtil.readConfigXml(randomItemRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataRandomItem data = new DataRandomItem();
            data.initWithXml(ssel);
            PackCommand(data);
        }

        var coreBaseRoot = gameConfigMap[GameConfigStr.CoreBase];
        rootXml = XmlUtil.readConfigXml(coreBaseRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataCoreBase data = new DataCoreBase();
            data.initWithXml(ssel);
            PackCommand(data);
        }

        // Star rows are appended per core in file order, which fixes the star numbering used by
        // GetCoreStarInfo.
        var coreStarRoot = gameConfigMap[GameConfigStr.CoreStar];
        rootXml = XmlUtil.readConfigXml(coreStarRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataCoreStar data = new DataCoreStar();
            data.initWithXml(ssel);
            PackCommand(data);
        }

        var inviteRewardRoot = gameConfigMap[GameConfigStr.InviteRwd];
        // 邀请页面奖励
        rootXml = XmlUtil.readConfigXml(inviteRewardRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataInviteReward data = new DataInviteReward();
            data.initWithXml(ssel);
            PackCommand(data);
        }

        var rankRewardRoot = gameConfigMap[GameConfigStr.RankReward];
        // 排行榜奖励
        rootXml = XmlUtil.readConfigXml(rankRewardRoot);
        foreach (SecurityElement ssellement in rootXml.Children)
        {
            DataEndlessRankReward dt = new DataEndlessRankReward();
            dt.initWithXml(ssellement);
            PackCommand(dt);
        }
        // Sorted once all rows are loaded, with the shared CompareCmd.DoCompare comparer, so
        // GetRankRewardByType returns ordered lists without sorting on each call.
        rankRewardType0.Sort(CompareCmd.DoCompare);
        rankRewardType1.Sort(CompareCmd.DoCompare);
        // Sorts each rookie guide group's id list ascending; it sits here because the rookie guide
        // rows were loaded above.
        SortRookieGuide();

        var talkRoot = gameConfigMap[GameConfigStr.Talk];
        // 对话数据
        rootXml = XmlUtil.readConfigXml(talkRoot);
        foreach (SecurityElement ssellement in rootXml.Children)
        {
            DataTalk dt = new DataTalk();
            dt.initWithXml(ssellement);
            PackCommand(dt);
        }

        var checkInRoot = gameConfigMap[GameConfigStr.CheckIn];
        // 签到数据
        rootXml = XmlUtil.readConfigXml(checkInRoot);
        foreach (SecurityElement ssellement in rootXml.Children)
        {
            DataSign dt = new DataSign();
            dt.initWithXml(ssellement);
            PackCommand(dt);
        }

        //兔子商店
        var mallRoot = gameConfigMap[GameConfigStr.Mall];
        rootXml = XmlUtil.readConfigXml(mallRoot);
        foreach (SecurityElement ssellement in rootXml.Children)
        {
            DataShop dt = new DataShop();
            dt.initWithXml(ssellement);
            PackCommand(dt);
        }


        //恶魔随机对话
        var deVilTalkRoot = gameConfigMap[GameConfigStr.DevilTalk];
        rootXml = XmlUtil.readConfigXml(deVilTalkRoot);
        // Devil talk rows are not passed to PackCommand; they are routed by talkType here. A row
        // whose talkType is not 1 to 4 is parsed and then dropped.
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataDevilTalk data = new DataDevilTalk();
            data.initWithXml(ssel);
            if (data.talkType == 1)
            {                
                devilTalkRandomList.Add(data);
            }
            if (data.talkType == 2)
            {                
                devilTalkFlyRandomList.Add(data);
            }
            if (data.talkType == 3)
            {                
                // Add throws if two type 3 rows share a levelId.
                devilTalkLevelDict.Add(data.levelId, data);
            }
            //----单机
            if (data.talkType == 4)
            {                
                devilTalkSingleRandomList.Add(data);
            }

        }
        var scoreRewardRoot = gameConfigMap[GameConfigStr.ScoreReward];
        rootXml = XmlUtil.readConfigXml(scoreRewardRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataScoreReward data = new DataScoreReward();
            data.initWithXml(ssel);
            PackCommand(data);

        }

        var tencentRewardRoot = gameConfigMap[GameConfigStr.VipTencent];
        rootXml = XmlUtil.readConfigXml(tencentRewardRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataVipTencentReward data = new DataVipTencentReward();
            data.initWithXml(ssel);
            PackCommand(data);
        }

        var leagueRewardRoot = gameConfigMap[GameConfigStr.leagueReward];
        rootXml = XmlUtil.readConfigXml(leagueRewardRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataLeagueReward data = new DataLeagueReward();
            data.initWithXml(ssel);
            PackCommand(data);
        }

        var tencentPrivilegeRoot = gameConfigMap[GameConfigStr.tencentPrivilege];
        rootXml = XmlUtil.readConfigXml(tencentPrivilegeRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataTencentPrivilege data = new DataTencentPrivilege();
            data.initWithXml(ssel);
            PackCommand(data);
        }

        var dailyVitRoot = gameConfigMap[GameConfigStr.DailyReward];
        rootXml = XmlUtil.readConfigXml(dailyVitRoot);
        foreach (SecurityElement ssel in rootXml.Children)
        {
            DataDailyReward data = new DataDailyReward();
            data.initWithXml(ssel);
            PackCommand(data);
        }

        var packageRoot = gameConfigMap[GameConfigStr.Package];
        rootXml = XmlUtil.readConfigXml(packageRoot);
        foreach (SecurityElement ssellement in rootXml.Children)
        {
            DataPackage dt = new DataPackage();
            dt.initWithXml(ssellement);
            PackCommand(dt);
        }
        var gvgSeasonRoot = gameConfigMap[GameConfigStr.GvgSeason];
        rootXml = XmlUtil.readConfigXml(gvgSeasonRoot);
        foreach (SecurityElement ssellement in rootXml.Children)
        {
            DataGvgSeason dt = new DataGvgSeason();
            dt.initWithXml(ssellement);
            PackCommand(dt);
        }

        var gvgDanRanking = gameConfigMap[GameConfigStr.GvgDanRanking];
        rootXml = XmlUtil.readConfigXml(gvgDanRanking);
        foreach (SecurityElement ssellement in rootXml.Children)
        {
            DataGvgDanRanking dt = new DataGvgDanRanking();
            dt.initWithXml(ssellement);
            PackCommand(dt);
        }

        var gvgTrack = gameConfigMap[GameConfigStr.GvgTrack];
        rootXml = XmlUtil.readConfigXml(gvgTrack);
        foreach (SecurityElement ssellement in rootXml.Children)
        {
            DataGvgTrack dt = new DataGvgTrack();
            dt.initWithXml(ssellement);
            PackCommand(dt);
        }

        // The experience and game target tables are filled by key assignment, so duplicates here
        // overwrite rather than throw.
        var questExpDataRoot = gameConfigMap[GameConfigStr.QuestExp];
        rootXml = XmlUtil.readConfigXml(questExpDataRoot);
        foreach (SecurityElement ssellement in rootXml.Children)
        {
            DataExp dt = new DataExp();
            dt.initWithXml(ssellement);
            PackCommand(dt);
        }
        var gameTargetRoot = gameConfigMap[GameConfigStr.GameTarget];
        rootXml = XmlUtil.readConfigXml(gameTargetRoot);
        foreach (SecurityElement ssellement in rootXml.Children)
        {
            DataGameTarget dt = new DataGameTarget();
            dt.initWithXml(ssellement);
            PackCommand(dt);
        }




        // Runs after the last readConfigXml of this pass and releases the asset bundle registered
        // under GlobalConstant.CONFIG_XML_DIR.
        SingletonBase<GameAssetManager>.getInstance().UnloadAssetBundle(GlobalConstant.CONFIG_XML_DIR);

    }

    /// <summary>
    /// Each PackCommand overload below files one parsed record, and C# overload resolution picks
    /// the overload from the record's static type. A new table therefore needs its own overload
    /// here and a matching clear in ResetDataResult.
    /// </summary>
    private void PackCommand(DataPackage ds)
    {
        packageDict.Add(ds.packageId, ds);
    }

    private void PackCommand(DataDailyReward dt)
    {
        dailyVitRewardList.Add(dt);
    }


    private void PackCommand(DataInviteReward dt)
    {
        inviteRewards.Add(dt);
    }


    /// <summary>
    /// rankType 0 goes to the world list; any other value, not only 1, goes to the friend list.
    /// </summary>
    private void PackCommand(DataEndlessRankReward dt)
    {
        if (dt.rankType == 0)
        {
            rankRewardType0.Add(dt);
        }
        else
        {
            rankRewardType1.Add(dt);
        }
    }


    /// <summary>
    /// Creates the list for a new obstacleType on first use, so rows of one type may appear
    /// anywhere in the file.
    /// </summary>
    private void PackCommand(DataObstaclePrefab dop)
    {
        List<DataObstaclePrefab> dopsec = null;
        if (!obstaclePrefabeDict.TryGetValue(dop.obstacleType, out dopsec))
        {
            dopsec = new List<DataObstaclePrefab>();
            obstaclePrefabeDict[dop.obstacleType] = dopsec;
        }
        dopsec.Add(dop);
    }

    private void PackCommand(DataBuff buff)
    {
        buffDict.Add(buff.buffId, buff);
    }

    private void PackCommand(DataRabbitSkill dt)
    {
        skillRabbitDict.Add(dt.rabbitSkillId, dt);
    }

    private void PackCommand(DataSign dt)
    {
        checkInDict.Add(dt);
    }

    private void PackCommand(DataShop dt)
    {
        mallDict.Add(dt.shopId, dt);
    }

    /// <summary>
    /// Creates the slot's list on the first row of a storeType.
    /// </summary>
    private void PackCommand(DataStore dt)
    {
        if (storeInfoGrp[dt.storeType] == null)
        {
            storeInfoGrp[dt.storeType] = new List<DataStore>();
        }
        storeInfoGrp[dt.storeType].Add(dt);
    }

    private void PackCommand(DataRabbitBase dc)
    {
        rabbitBaseDict.Add(dc.rabbitId, dc);
    }

    private void PackCommand(DataGuide dt)
    {
        guideDict.Add(dt.guideId, dt);
    }

    /// <summary>
    /// Keyed by nitroStage; the cap in GetNotriStage works only when the keys run from 1 up to the
    /// number of rows.
    /// </summary>
    private void PackCommand(DataNitro de)
    {
        nitroDict.Add(de.nitroStage, de);
    }

    private void PackCommand(DataRabbitAvatar dr)
    {
        rabbitAvDict.Add(dr.avatId, dr);
    }

    private void PackCommand(DataCondition cd)
    {
        conditionDict.Add(cd.conditionId, cd);
    }

    private void PackCommand(DataTarget tg)
    {
        targetDict.Add(tg.targetId, tg);
    }

    private void PackCommand(DataTask dt)
    {
        taskDict.Add(dt.taskId, dt);
    }

    private void PackCommand(DataStartItem dt)
    {
        raceItemDict.Add(dt.startItemId, dt);

    }

    /// <summary>
    /// A duplicate wordId makes Add throw. The catch logs the id and keeps the first text, so one
    /// repeated key does not abort the language load.
    /// </summary>
    private void PackCommand(DataLanguage dl)
    {
        try
        {
            languageDict.Add(dl.wordId, dl);
        }
        catch
        {
            UnityEngine.Debug.Log(dl.wordId);
        }
    }

    private void PackCommand(DataSystemUnlock dl)
    {
        unlockDict.Add(dl.unlockSystemId, dl);
    }

    private void PackCommand(DataVipTencentReward dl)
    {
        tencentVipDict.Add(dl.tencentId, dl);
    }

    /// <summary>
    /// Registers the guide both by id and in its group's id list, creating the group list on the
    /// group's first guide. A duplicate guideId throws before the id reaches any group.
    /// </summary>
    private void PackCommand(DataRookieGuide dl)
    {
        guideRookieDict.Add(dl.guideId, dl);
        List<int> group = null;
        if (!guideRookieGourpDict.TryGetValue(dl.classifyItem.groupId, out group))
        {
            group = new List<int>();
            guideRookieGourpDict.Add(dl.classifyItem.groupId, group);
        }
        group.Add(dl.guideId);
    }

    /// <summary>
    /// Sorts each group's ids numerically, so a group lists its guides in ascending id order
    /// whatever the file order.
    /// </summary>
    private void SortRookieGuide()
    {
        foreach (var item in guideRookieGourpDict.Keys)
        {
            List<int> ids = guideRookieGourpDict[item];
            ids.Sort();
        }
    }

    /// <summary>
    /// Rebuilds the given list in the order CompareCmd.DoCompare gives the guide records. It clears
    /// and refills the same list object, so every holder of it sees the new order. Each id must
    /// exist in guideRookieDict, or the lookup throws.
    /// </summary>
    private void SortRookieGuide(ref List<int> originList)
    {
        List<DataRookieGuide> sortList = new List<DataRookieGuide>();
        for (int i = 0; i < originList.Count; i++)
        {
            sortList.Add(guideRookieDict[originList[i]]);
        }
        sortList.Sort(CompareCmd.DoCompare);
        originList.Clear();
        for (int i = 0; i < sortList.Count; i++)
        {
            originList.Add(sortList[i].guideId);
        }
    }

    private void PackCommand(DataTencentPrivilege data)
    {
        tencentPrivilegeDict.Add(data.tencentPrivilegeId, data);
    }

    private void PackCommand(DataDialog dlg)
    {
        gameDialogDict.Add(dlg.dialogID, dlg);
    }

    private void PackCommand(DataItem dl)
    {
        itemInfoDict.Add(dl.itemId, dl);
    }

    private void PackCommand(DataGift dl)
    {
        giftInfoDict.Add(dl.giftId, dl);
    }

    /// <summary>
    /// Records go into both the keyed dictionary and the ordered list. Add on the dictionary runs
    /// first, so a duplicate levelId throws before the list is touched.
    /// </summary>
    private void PackCommand(DataLevel data)
    {
        levelDict.Add(data.levelId, data);
        levelList.Add(data);
    }

    private void PackCommand(DataChapter data)
    {
        chapterDict.Add(data.chapterId, data);
        chapterList.Add(data);
    }

    private void PackCommand(DataCoreBase dt)
    {
        coreBaseDict.Add(dt.coreId, dt);
    }

    /// <summary>
    /// Appends in file order per coreId; a row's position in its list is its star number minus one.
    /// </summary>
    private void PackCommand(DataCoreStar dt)
    {
        List<DataCoreStar> list = null;
        if (!coreStarDict.TryGetValue(dt.coreId, out list))
        {
            list = new List<DataCoreStar>();
            coreStarDict.Add(dt.coreId, list);
        }
        list.Add(dt);
    }

    private void PackCommand(DataSceneRes data)
    {
        sceneResDict.Add(data.sceneResId, data);
    }

    /// <summary>
    /// The underscore keeps keys distinct: box 1 with item 12 gives "1_12", while box 11 with item
    /// 2 gives "11_2".
    /// </summary>
    private void PackCommand(DataRandomItem data)
    {
        ufoItemDict.Add(data.boxId + "_" + data.itemId, data);
    }

    /// <summary>
    /// The key is skillId and skillLevel joined by an underscore, matching the key GetSkill builds;
    /// for example, skill 101 at level 2 is "101_2".
    /// </summary>
    private void PackCommand(DataSkill data)
    {
        skillDict.Add(data.skillId + "_" + data.skillLevel, data);
    }

    private void PackCommand(DataAssetPrefab data)
    {
        assetPrefabDict.Add(data.prefabName, data);
    }

    /// <summary>
    /// showType 0 files the line under the level's start talks, and any other value files it under
    /// end talks. Each level's list keeps file order.
    /// </summary>
    private void PackCommand(DataTalk dt)
    {
        if (dt.showType == 0)
        {
            List<DataTalk> list;
            if (talkStartDict.ContainsKey(dt.levelId))
            {
                list = talkStartDict[dt.levelId];
            }
            else
            {
                list = new List<DataTalk>();
                talkStartDict.Add(dt.levelId, list);
            }
            list.Add(dt);
        }
        else
        {
            List<DataTalk> list;
            if (talkEndDict.ContainsKey(dt.levelId))
            {
                list = talkEndDict[dt.levelId];
            }
            else
            {
                list = new List<DataTalk>();
                talkEndDict.Add(dt.levelId, list);
            }
            list.Add(dt);
        }
    }

    /// <summary>
    /// Groups rows by scoreType, creating the list on the first row of a type.
    /// </summary>
    private void PackCommand(DataScoreReward dt)
    {
        List<DataScoreReward> scrlist;
        if (scoreRewardDict.ContainsKey(dt.scoreType))
        {
            scrlist = scoreRewardDict[dt.scoreType];
        }
        else
        {
            scrlist = new List<DataScoreReward>();
            scoreRewardDict.Add(dt.scoreType, scrlist);
        }
        scrlist.Add(dt);
    }

    private void PackCommand(DataLeagueReward dt)
    {
        leagueRewardList.Add(dt);
    }
    private void PackCommand(DataGvgSeason dt)
    {
        gvgSeasonDict.Add(dt.seasonId, dt);
    }
    private void PackCommand(DataGvgDanRanking dt)
    {
        gvgDanRanking.Add(dt.danId, dt);
    }

    private void PackCommand(DataGvgTrack dt)
    {
        gvgTrackDict.Add(dt.trackId, dt);
    }


    /// <summary>
    /// Indexer assignment, so a repeated level replaces the earlier row.
    /// </summary>
    private void PackCommand(DataExp dt)
    {
        questExpDict[dt.level] = dt;
    }
    private void PackCommand(DataGameTarget dt)
    {
        globalQuest[dt.targetId] = dt;
    }

    /// <summary>
    /// Empties the tables initData fills so it can be called more than once. questExpDict and
    /// globalQuest are left as they are.
    /// </summary>
    private void ResetDataResult()
    {
        unlockDict.Clear();
        buffDict.Clear();
        obstaclePrefabeDict.Clear();
        rabbitBaseDict.Clear();
        guideDict.Clear();
        assetPrefabDict.Clear();
        itemInfoDict.Clear();
        giftInfoDict.Clear();
        levelDict.Clear();
        levelList.Clear();
        nitroDict.Clear();
        skillRabbitDict.Clear();
        checkInDict.Clear();
        skillDict.Clear();
        rabbitAvDict.Clear();
        sceneResDict.Clear();
        languageDict.Clear();
        conditionDict.Clear();
        taskDict.Clear();
        targetDict.Clear();
        raceItemDict.Clear();
        guideRookieGourpDict.Clear();
        guideRookieDict.Clear();
        gameDialogDict.Clear();
        rankRewardType0.Clear();
        rankRewardType1.Clear();
        talkStartDict.Clear();
        talkEndDict.Clear();
        inviteRewards.Clear();
        chapterDict.Clear();
        chapterList.Clear();
        ufoItemDict.Clear();
        coreBaseDict.Clear();
        coreStarDict.Clear();
        Array.Clear(storeInfoGrp, 0, storeInfoGrp.Length);
        mallDict.Clear();
        devilTalkRandomList.Clear();
        devilTalkLevelDict.Clear();
        devilTalkFlyRandomList.Clear();
        devilTalkSingleRandomList.Clear();
        scoreRewardDict.Clear();
        leagueRewardList.Clear();
        tencentVipDict.Clear();
        tencentPrivilegeDict.Clear();
        dailyVitRewardList.Clear();
        packageDict.Clear();
        gvgDanRanking.Clear();
        gvgSeasonDict.Clear();
        gvgTrackDict.Clear();
    }

    /// <summary>
    /// Levels below 1 are raised to 1, so 0 or -3 returns the level 1 row. A level missing from the
    /// table throws KeyNotFoundException.
    /// </summary>
    public DataExp GetGlobalQuestExp(int lv)
    {
        if (lv < 1)
        {
            lv = 1;
        }
        return questExpDict[lv];
    }

    /// <summary>
    /// Equals the highest level only when the levels run from 1 without gaps.
    /// </summary>
    public int GlobalQuestExpMaxLv()
    {
        return questExpDict.Count;
    }

    /// <summary>
    /// Throws for an unknown id; globalQuest holds the last row loaded for each targetId.
    /// </summary>
    public DataGameTarget GetGlobalQuest(int id)
    {
        return globalQuest[id];
    }
    /// <summary>
    /// The argument is looked up among the gvg track keys, which are trackId values; an unknown
    /// value throws.
    /// </summary>
    public DataGvgTrack GetTrackData(int levelId)
    {
        return gvgTrackDict[levelId];
    }

    /// <summary>
    /// This getter and the next two check the key first and return null for an unknown id instead
    /// of throwing.
    /// </summary>
    public DataGvgDanRanking GetDivisionData(int id)
    {
        if (gvgDanRanking.ContainsKey(id))
            return gvgDanRanking[id];
        return null;
    }

    public DataGvgSeason GetSeason(int id)
    {
        if (gvgSeasonDict.ContainsKey(id))
            return gvgSeasonDict[id];
        return null;
    }

    public DataPackage GetPackage(int id)
    {
        if (packageDict.ContainsKey(id))
            return packageDict[id];
        return null;
    }

    /// <summary>
    /// Returns the row when ContianIndex accepts the index, otherwise null. Positions follow file
    /// order.
    /// </summary>
    public DataDailyReward GetDailyVit(int index)
    {
        if (dailyVitRewardList.ContianIndex(index))
            return dailyVitRewardList[index];
        return null;
    }

    /// <summary>
    /// Returns the live dictionary, so changes made by the caller alter the shared data.
    /// </summary>
    public Dictionary<int, DataTencentPrivilege> GetTencentPrivileges()
    {
        return tencentPrivilegeDict;
    }

    /// <summary>
    /// Linear scan that returns the first value, in enumeration order, whose type matches, or null.
    /// </summary>
    public DataTencentPrivilege GetTencentPrivilegeOneData(TencentPrivilegeType type)
    {
        DataTencentPrivilege data = null;
        var e = tencentPrivilegeDict.Values.GetEnumerator();
        while (e.MoveNext())
        {
            if (e.Current.tencentPrivilegeType == (int)type)
            {
                data = e.Current;
                break;
            }
        }
        return data;
    }

    /// <summary>
    /// Scans the values for the id. The result is the same as a keyed lookup, except that a miss
    /// gives null instead of an exception.
    /// </summary>
    public DataTencentPrivilege GetTencentPrivilegeById(int id)
    {
        DataTencentPrivilege data = null;
        var e = tencentPrivilegeDict.Values.GetEnumerator();
        while (e.MoveNext())
        {
            if (e.Current.tencentPrivilegeId == id)
            {
                data = e.Current;
                break;
            }
        }
        return data;
    }

    /// <summary>
    /// Builds a new list on each call with the type 1 privileges, sorted by
    /// CompareCmd.DoCompareTencentPrivilege.
    /// </summary>
    public List<DataTencentPrivilege> GetTencentPrivilegeGrowUpList()
    {
        List<DataTencentPrivilege> dts = new List<DataTencentPrivilege>();
        var e = tencentPrivilegeDict.Values.GetEnumerator();
        while (e.MoveNext())
        {
            if (e.Current.tencentPrivilegeType == 1)
            {
                dts.Add(e.Current);
            }
        }
        dts.Sort(CompareCmd.DoCompareTencentPrivilege);
        return dts;
    }
    /// <summary>
    /// First reward of the given type in enumeration order, or null.
    /// </summary>
    public DataVipTencentReward GetTencentDataByType(DataVipTencentReward.TencentRwdType type)
    {
        var dvr = tencentVipDict.Values.GetEnumerator();
        while (dvr.MoveNext())
        {
            if (dvr.Current.tencentType == (int)type)
            {
                return dvr.Current;
            }
        }
        return null;
    }

    public DataVipTencentReward GetTencentDailyDataById(int id)
    {
        var dvr = tencentVipDict.Values.GetEnumerator();
        while (dvr.MoveNext())
        {
            if (dvr.Current.tencentId == id)
            {
                return dvr.Current;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches only type 1 rows at the given level; null when no row matches.
    /// </summary>
    public DataVipTencentReward GetTencentDailyData(int vipLv)
    {
        var dvr = tencentVipDict.Values.GetEnumerator();
        while (dvr.MoveNext())
        {
            if (dvr.Current.tencentType == 1 && dvr.Current.tencentLevel == vipLv)
            {
                return dvr.Current;
            }
        }
        return null;
    }

    /// <summary>
    /// state is runtime state kept on the shared config records; this reports whether any record is
    /// Ready.
    /// </summary>
    public bool HaveTencentVipRwd()
    {
        var dvr = tencentVipDict.Values.GetEnumerator();
        while (dvr.MoveNext())
        {
            if (dvr.Current.state == DataVipTencentReward.State.Ready)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets every record back to Normal. Because the records are shared, any code holding one sees
    /// the reset.
    /// </summary>
    public void RestTencentVipRwd()
    {
        var dvr = tencentVipDict.Values.GetEnumerator();
        while (dvr.MoveNext())
        {
            dvr.Current.state = DataVipTencentReward.State.Normal;
        }
    }

    /// <summary>
    /// Linear scan for the first row matching both league group and rank; null if none matches.
    /// </summary>
    public DataLeagueReward GetLeagueReward(int group, int rank)
    {
        var size = leagueRewardList.Count;
        for (var i = 0; i < size; i++)
        {
            if (leagueRewardList[i].leagueType == group && leagueRewardList[i].leagueRank == rank)
            {
                return leagueRewardList[i];
            }
        }
        return null;
    }

    public DataShop GetMallInfo(int mallId)
    {
        return mallDict[mallId];
    }

    public DataAssetPrefab getDataAssetPrefab(string prefabName)
    {
        if (assetPrefabDict.ContainsKey(prefabName))
        {
            return assetPrefabDict[prefabName];
        }
        return null;
    }

    public DataRabbitSkill GetRabbitSkill(int id)
    {
        return skillRabbitDict[id];
    }


    public DataGuide GetGuide(int id)
    {
        if (guideDict.ContainsKey(id))
        {
            return guideDict[id];
        }
        return null;
    }

    /// <summary>
    /// Stages past the last are capped at the row count, so with 3 stages, stage 7 returns stage 3.
    /// Values at or below 0 are not raised and throw unless such a key exists.
    /// </summary>
    public DataNitro GetNotriStage(int stage)
    {
        stage = Mathf.Min(stage, nitroDict.Count);
        return nitroDict[stage];
    }

    /// <summary>
    /// Applies the same cap as GetNotriStage and returns that stage's buff id list itself.
    /// </summary>
    public List<int> GetNotriStageBuffs(int stage)
    {
        stage = Mathf.Min(stage, nitroDict.Count);
        return nitroDict[stage].buffList;
    }

    /// <summary>
    /// Returns the Rewards list of the first row whose BoxId matches, or null.
    /// </summary>
    public List<RewardLocalBase> GetInviteReward(int id)
    {
        foreach (var items in inviteRewards)
        {
            if (items.BoxId == id)
                return items.Rewards;
        }
        return null;
    }

    public List<DataInviteReward> GetInviteDatas()
    {
        return inviteRewards;
    }

    public DataBuff GetBuff(int id)
    {
        return buffDict[id];
    }

    /// <summary>
    /// An unknown type throws KeyNotFoundException, while a known type without the id returns null.
    /// </summary>
    public DataObstaclePrefab GetObstacleEle(int type, int id)
    {
        List<DataObstaclePrefab> sec = obstaclePrefabeDict[type];
        foreach (var item in sec)
        {
            if (item.obstacleId == id)
            {
                return item;
            }
        }
        return null;
    }

    public DataRabbitBase GetRabbitBase(int id)
    {
        return rabbitBaseDict[id];
    }

    public DataChapter GetChapter(int chapterId)
    {
        if (chapterDict.ContainsKey(chapterId))
            return chapterDict[chapterId];
        return null;
    }

    /// <summary>
    /// Returns the live list, unlike GetLevelInfolist, which hands back a copy.
    /// </summary>
    public List<DataChapter> GetChapterList()
    {
        return chapterList;
    }

    public DataLevel GetLevelInfo(int levelId)
    {
        return levelDict[levelId];
    }

    public bool ContianLevelInfo(int levelId)
    {
        return levelDict.ContainsKey(levelId);
    }

    /// <summary>
    /// Returns a new list on each call, so callers may reorder or trim it without touching
    /// levelList.
    /// </summary>
    public List<DataLevel> GetLevelInfolist()
    {
        return new List<DataLevel>(levelList);
    }

    public DataSceneRes GetSceneRes(int sceneResId)
    {
        return sceneResDict[sceneResId];
    }

    /// <summary>
    /// Throws KeyNotFoundException when that skill and level pair is not loaded.
    /// </summary>
    public DataSkill GetSkill(int skillId, int skillLevel)
    {
        return skillDict[skillId + "_" + skillLevel];
    }

    public bool HasRabbitAv(int avId)
    {
        return rabbitAvDict.ContainsKey(avId);
    }

    public DataRabbitAvatar GetRabbitAv(int avId)
    {
        return rabbitAvDict[avId];
    }

    /// <summary>
    /// Gives the same result as GetRabbitAv.
    /// </summary>
    public DataRabbitAvatar GetRabbitAvAtId(int avId)
    {
        DataRabbitAvatar volta = rabbitAvDict[avId];
        return volta;
    }

    /// <summary>
    /// Collects the avatar ids belonging to one rabbit, in dictionary enumeration order; an unknown
    /// rabbit gives an empty list.
    /// </summary>
    public List<int> GetRabbitAvList(int rbtId)
    {
        List<int> volta = new List<int>();
        var vcs = rabbitAvDict.Values.GetEnumerator();
        while (vcs.MoveNext())
        {
            if (vcs.Current.rabbitId == rbtId)
            {
                volta.Add(vcs.Current.avatId);
            }
        }
        return volta;
    }

    /// <summary>
    /// 获取关卡随机模板数据(返回数据不会改变, 因为模板与type无关)
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<DataLevel> CollectLevelTempalteData(byte type)
    {
        // The type argument is not read. Every level with an id of 1100 or less is collected into
        // a fresh list, which is sorted with CompareCmd.DoCompare.
        List<DataLevel> volta = new List<DataLevel>();
        var dvn = levelDict.Values.GetEnumerator();
        while (dvn.MoveNext())
        {
            if (dvn.Current.levelId > 1100)
            {
                continue;
            }
            volta.Add(dvn.Current);
        }
        volta.Sort(CompareCmd.DoCompare);
        return volta;
    }

    /// <summary>
    /// Falls back to returning the key itself, so missing text shows up as its key rather than
    /// failing.
    /// </summary>
    public string GetBpWordById(string id)
    {
        if (languageDict.ContainsKey(id))
        {
            return languageDict[id].language;
        }
        return id;
    }

    public bool CheckExsistLanguageById(string id)
    {
        return languageDict.ContainsKey(id);
    }

    /// <summary>
    /// Resolves lid through GetLanguage and substitutes obj for {0}.
    /// </summary>
    public string GetFormatLang(string lid, object obj)
    {
        return string.Format(lid.GetLanguage(), obj);
    }

    /// <summary>
    /// The enum value picks a key in languageQue; for example, value 1 picks "attr_1002". Values of
    /// 19 or more throw IndexOutOfRangeException.
    /// </summary>
    public string GetBpWord(LanguageAttriType lType)
    {
        return GetBpWordById(languageQue[(int)lType]);
    }

    /// <summary>
    /// Uses the enum member's name as the language key.
    /// </summary>
    public string GetBpWord(LanguageConstantType lType)
    {
        return GetBpWordById(lType.ToString());
    }

    public string GetBpWordByType(int type)
    {
        return GetBpWordById(languageQue[type]);
    }

    /// <summary>
    /// The condition row stores a language key, which is resolved here to text; an unknown
    /// conditionId throws.
    /// </summary>
    public string GetConditionWord(int conditionId)
    {
        return GetBpWordById(conditionDict[conditionId].condition);
    }

    /// <summary>
    /// Fills {0} of the condition text with value.
    /// </summary>
    public string GetConditionWord(int conditionId, object value)
    {
        return string.Format(GetConditionWord(conditionId), value);
    }

    public string GetTargetWord(int targetId)
    {
        return GetBpWordById(targetDict[targetId].targetDes);
    }

    public DataTarget GetTargetInfo(int targetId)
    {
        return targetDict[targetId];
    }

    public DataItem GetItemInfo(int id)
    {
        return itemInfoDict[id];
    }

    public DataGift GetGiftInfo(int id)
    {
        return giftInfoDict[id];
    }

    public DataTask GetTaskInfo(int id)
    {
        return taskDict[id];
    }

    /// <summary>
    /// For each group id among tasks of taskType 1, keeps the task with the largest groupArgs.para;
    /// on a tie, the one enumerated first stays. For example, tasks in group 5 with para 1, 3 and 2
    /// leave the para 3 task.
    /// </summary>
    public Dictionary<int, DataTask> GetTaskHighGroupLayerList()
    {
        Dictionary<int, DataTask> result = new Dictionary<int, DataTask>();
        var e = taskDict.Values.GetEnumerator();
        while (e.MoveNext())
        {
            if (e.Current.taskType == 1)
            {
                if (!result.ContainsKey(e.Current.groupArgs.id))
                {
                    result.Add(e.Current.groupArgs.id, e.Current);
                }
                else if (e.Current.groupArgs.para > result[e.Current.groupArgs.id].groupArgs.para)
                {
                    result[e.Current.groupArgs.id] = e.Current;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Throws for an unknown id.
    /// </summary>
    public bool IsEvoluteQuest(int id)
    {
        return taskDict[id].taskType == 3;
    }

    public DataStartItem GetRaceItem(int id)
    {
        return raceItemDict[id];
    }

    public Dictionary<int, DataStartItem> GetStartItem()
    {
        return raceItemDict;
    }

    /// <summary>
    /// Returns a new list of start items, skipping those of startItemType 2.
    /// </summary>
    public List<DataStartItem> GetRaceItemData()
    {
        List<DataStartItem> volta = new List<DataStartItem>();
        var dsin = raceItemDict.Values.GetEnumerator();
        while (dsin.MoveNext())
        {
            if (dsin.Current.startItemType == 2)
            {
                continue;
            }
            volta.Add(dsin.Current);
        }
        return volta;
    }

    /// <summary>
    /// Resolves a rabbit skill to its skill id and level, then reads that skill's icon; either
    /// lookup throws on a miss.
    /// </summary>
    public string GetSkillIconFromRbtSkill(int id)
    {
        DataRabbitSkill data = GetRabbitSkill(id);
        return GetSkill(data.skillId, data.skillLevel).skillIcon;
    }

    public DataSkill GetSkill(int rabbitSkillId)
    {
        DataRabbitSkill data = GetRabbitSkill(rabbitSkillId);
        return GetSkill(data.skillId, data.skillLevel);
    }

    /// <summary>
    /// Position follows file order, and index must be below GetCheckInItemLength.
    /// </summary>
    public DataSign GetChceckInDataAtIndex(int index)
    {
        return checkInDict[index];
    }

    public int GetCheckInItemLength()
    {
        return checkInDict.Count;
    }

    /// <summary>
    /// May return null when no store row had that type; a type outside 0 to 5 throws.
    /// </summary>
    public List<DataStore> GetSotreList(int type)
    {
        return storeInfoGrp[type];
    }

    /// <summary>
    /// Scans every non-null slot in type order and returns the first row with the id, or null.
    /// </summary>
    public DataStore GetSotreInfo(int id)
    {
        for (int i = 0; i < storeInfoGrp.Length; i++)
        {
            if (storeInfoGrp[i] == null)
            {
                continue;
            }
            for (int j = 0; j < storeInfoGrp[i].Count; j++)
            {
                if (storeInfoGrp[i][j].storeId == id)
                {
                    return storeInfoGrp[i][j];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Looks up the unlock row's description key and turns it into text.
    /// </summary>
    public string GetUnlockDesc(int type)
    {
        return GetBpWordById(unlockDict[type].unlockSystemDes);
    }

    public string GetUnlockTittle(int type)
    {
        return GetBpWordById(unlockDict[type].unlockSystemTitle);
    }

    public DataRookieGuide GetGuideInfo(int guideId)
    {
        return guideRookieDict[guideId];
    }

    /// <summary>
    /// Returns the group's shared, already sorted id list; an unknown group throws.
    /// </summary>
    public List<int> GetGuideGroupList(int groupId)
    {
        return guideRookieGourpDict[groupId];
    }

    public DataDialog GetDialogInfo(int dialogId)
    {
        return gameDialogDict[dialogId];
    }

    /// <summary>
    /// Builds the same key as PackCommand and returns null on a miss.
    /// </summary>
    public DataRandomItem GetRandomItem(int boxId, int itemId)
    {
        if (ufoItemDict.ContainsKey(boxId + "_" + itemId))
        {
            return ufoItemDict[boxId + "_" + itemId];
        }
        return null;
    }

    public DataCoreBase GetCoreBaseInfo(int coreId)
    {
        return coreBaseDict[coreId];
    }

    /// <summary>
    /// starNo counts from 1, so star 1 is list index 0. A starNo of 0, or one past GetCoreStarNum,
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public DataCoreStar GetCoreStarInfo(int coreId, int starNo)
    {
        return coreStarDict[coreId][starNo - 1];
    }


    /// <summary>
    /// Copies the core ids into a new linked list in dictionary key order.
    /// </summary>
    public LinkedList<int> GetCoreIdList()
    {
        LinkedList<int> list = new LinkedList<int>();
        var de = coreBaseDict.Keys.GetEnumerator();
        while (de.MoveNext())
        {
            list.AddLast(de.Current);
        }
        return list;
    }

    public int GetCoreStarNum(int coreId)
    {
        return coreStarDict[coreId].Count;
    }

    /// <summary>
    /// World gives the type 0 list, and every other value gives the type 1 list. Both are the
    /// shared lists sorted during initData.
    /// </summary>
    public List<DataEndlessRankReward> GetRankRewardByType(WorldOrFriend type)
    {
        if (type == WorldOrFriend.World)
        {
            return rankRewardType0;
        }
        else
        {
            return rankRewardType1;
        }
    }

    /// <summary>
    /// Returns null rather than an empty list when the level has no start talk.
    /// </summary>
    public List<DataTalk> GetStartTalkListByLevelId(int levelId)
    {
        if (talkStartDict.ContainsKey(levelId))
        {
            return talkStartDict[levelId];
        }
        return null;
    }

    public List<DataTalk> GetEndTalkListByLevelId(int levelId)
    {
        if (talkEndDict.ContainsKey(levelId))
        {
            return talkEndDict[levelId];
        }
        return null;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Count -
    /// 1.
    /// </summary>
    public DataDevilTalk GetFlyDevilTalk()
    {
        if (devilTalkFlyRandomList.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, devilTalkFlyRandomList.Count);
            return devilTalkFlyRandomList[index];
        }
        return null;
    }
    public DataDevilTalk GetSingleDevilTalk()
    {
        if (devilTalkSingleRandomList.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, devilTalkSingleRandomList.Count);
            return devilTalkSingleRandomList[index];
        }
        return null;
    }

    /// <summary>
    /// A level with its own type 3 line returns that line. Otherwise a random type 1 line is
    /// picked, which needs at least one type 1 row.
    /// </summary>
    public DataDevilTalk GetLevelDevilTalk(int levelId)
    {
        if (devilTalkLevelDict.ContainsKey(levelId))
        {
            return devilTalkLevelDict[levelId];
        }
        else
        {
            int index = UnityEngine.Random.Range(0, devilTalkRandomList.Count);
            return devilTalkRandomList[index];
        }
    }

    /// <summary>
    /// Null when no row had this scoreType.
    /// </summary>
    public List<DataScoreReward> GetScoreRewardList(int scoreType)
    {
        if (scoreRewardDict.ContainsKey(scoreType))
        {
            return scoreRewardDict[scoreType];
        }
        return null;
    }
}
