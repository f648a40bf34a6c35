/*
 * Data holders for the item-preview popup. The base class keeps an anchor transform plus title,
 * name, level, label-to-value attributes, content lines, a reward list and one raw content string,
 * and exposes them through getters. Each subclass fills only what its kind needs from config or
 * player data in its constructor, and sets PopType so the popup can tell the kinds apart. Nothing
 * changes after construction.
 */
using System.Collections.Generic;
using UnityEngine;

//信息预览页面模块使用的数据结构，内容包含模块需要使用的所有数据

/// <summary>
/// 信息预览基模块
/// </summary>
public class MessageInfoPreviewModule
{
    /// <summary>
    /// Anchor of the popup. GetPos converts its position through its parent.
    /// </summary>
    private Transform targeTransform;

    /// <summary>
    /// Starts empty so GetLv returns "" unless a subclass sets a level. Only CoreInfoPreview does
    /// so.
    /// </summary>
    protected string lv = string.Empty;
    protected string title;
    protected string name;
    public bool hasHeart;
    protected RewardLocalBase localBase;
    public InfoPopType PopType;

    /// <summary>
    /// These start empty so the getters return empty collections for subclasses that don't fill
    /// them. Some subclasses replace them outright instead of adding to them.
    /// </summary>
    protected Dictionary<string, string> attributeDict = new Dictionary<string, string>();
    protected List<string> contentList = new List<string>();
    protected List<RewardLocalBase> RewardList = new List<RewardLocalBase>();
    protected string OneContent;
    
    public MessageInfoPreviewModule(Transform Trans)
    {
        targeTransform = Trans;
    }

    public virtual Vector3 GetPos()
    {
        // Unlike the info-arg version, no offset is applied. The point is the anchor itself,
        // converted to world space.
        return targeTransform.parent.TransformPoint(targeTransform.localPosition);
    }

    public string GetTitle()
    {
        return title;
    }

    public string GetName()
    {
        return name;
    }
    public RewardLocalBase GetLocalBase()
    {
        return localBase;
    }
    public Dictionary<string, string> GetAttributeDict()
    {
        return attributeDict;
    }

    public List<string> GetContentList()
    {
        return contentList;
    }

    public string GetLv()
    {
        return lv.ToString();
    }

    public List<RewardLocalBase> GetRewardLocalBaseList()
    {
        return RewardList;
    }

    public string GetOneContnent()
    {
        return OneContent;
    }
}

public class RabbitInfoPreview : MessageInfoPreviewModule
{
    public RabbitInfoPreview(RewardLocalBase local,Transform Trans)
        : base(Trans)
    {
        PopType = InfoPopType.Rabbit;
        hasHeart = true;
        // The rabbit comes from the player's own data, and its stats are read at layer 0.
        RabbitInfo info = GameManager._Player.GetRabbit(local.rewardId);
        BaseProperty property = info.GetPropertyAtLayer(0);
        ConfigDataModel dataModel = ConfigDataModel.getInstance();
        title = ExtensionFunction.GetLanguage("btn_char");
        name = ExtensionFunction.GetLanguage(info.BaseProp.rabbitName);
        localBase = local;
        // Keys are localized labels, so two labels with the same text would make the initializer
        // throw. Score addition is divided by 100 for display: 250 becomes "2.5%".
        attributeDict = new Dictionary<string, string>()
        {
            {dataModel.GetBpWord(LanguageAttriType.MaxHp),property.maxHp.ToString()},
            {dataModel.GetBpWord(LanguageAttriType.MaxSpeed),property.maxSpeed.ToString()},
            {dataModel.GetBpWord(LanguageAttriType.Accelerate),property.accelerate.ToString()},
            {dataModel.GetBpWord(LanguageAttriType.ScoreAddition),(property.scoreAddition / 100f).ToString()+"%"}
        };
        // One content line per top-layer skill, numbered from 1. For example, the first line is
        // the "tip_skill" text plus "1:" at font size 22, followed by the localized skill
        // description with its symbols replaced.
        RabbitSkillItem[] skillGroup = info.GetTopLayerSkillGrp();
        for (int i = 0; i < skillGroup.Length; ++i)
        {
            string strDesc = BpUtil.RichtextFontSize(ExtensionFunction.GetLanguage("tip_skill") + (i + 1) + ":",22) + ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage(dataModel.GetSkill(skillGroup[i].rabbitSkillId).skillDesc));
            contentList.Add(strDesc);
        }
    }
}

public class RabbitAvatarInfoPreview : MessageInfoPreviewModule
{
    public RabbitAvatarInfoPreview(RewardLocalBase rwdLocal, Transform Trans)
        : base(Trans)
    {
        PopType = InfoPopType.Avatar;
        DataRabbitAvatar av = ConfigDataModel.getInstance().GetRabbitAv(rwdLocal.rewardId);
        title = ExtensionFunction.GetLanguage("tip_mall_av");
        name = ExtensionFunction.GetLanguage(av.avatShowName);
        localBase = rwdLocal;
        attributeDict = new Dictionary<string, string>();
        for (int i = 0; i < av.attributeList.Count; ++i)
        {
            // Attribute names and values are copied from the avatar config as they are. A repeated
            // name makes Add throw.
            attributeDict.Add(av.attributeList[i].name, av.attributeList[i].value);
        }
        contentList.Add(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage(av.avatDes)));
    }
}

public class CoreInfoPreview : MessageInfoPreviewModule
{
    public CoreInfoPreview(int coreId,Transform Trans)
        : base(Trans)
    {
        PopType = InfoPopType.CoreDetail;
        NitroCoreInfo coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
        localBase = ResourceManager.PackRewardBasePara(coreInfo);
        name = ExtensionFunction.GetLanguage(coreInfo.BaseInfo.coreName);
        title = ExtensionFunction.GetLanguage("tip_mall_core");
        // Level text and stats both depend on ownership. An owned core uses its current level and
        // NowProperty; an unowned one shows no level and uses the default property.
        lv = coreInfo.IsHas ? (coreInfo.NowLevel).ToString() : string.Empty;
        NitroCoreProperty property = coreInfo.IsHas ? coreInfo.NowProperty : coreInfo.BaseInfo.defaultPropertyl;
        float maxNitro = property.maxNitro;
        float ScoreAddition = property.scoreAddition;
        // These collections are still empty here, so clearing them changes nothing on a fresh
        // object.
        attributeDict.Clear();
        attributeDict.Add(ExtensionFunction.GetLanguage("attr_1007"), maxNitro.ToString());
        attributeDict.Add(ExtensionFunction.GetLanguage("attr_1023"), property.GetEmission());
        // Integer or float division by 100: a value of 1500 shows as "15%".
        attributeDict.Add(ExtensionFunction.GetLanguage("attr_1018"), ScoreAddition / 100 + "%");
        contentList.Clear();
        contentList.Add(BpUtil.RichtextFontSize(ExtensionFunction.GetLanguage("tip_skill") + ":" ,22) +BpUtil.ReplaceRichText(ExtensionFunction.GetLanguage(coreInfo.GetSkillDescId())));
    }
}

public class CoreSplitInfoPreview : MessageInfoPreviewModule
{
    public CoreSplitInfoPreview(RewardLocalBase local, Transform trans)
        : base(trans)
    {
        // Uses the RewardDetail type. OneContent is the raw des field and is not passed through
        // GetLanguage.
        PopType = InfoPopType.RewardDetail;
        name = ExtensionFunction.GetLanguage(local.namePath);
        title = ExtensionFunction.GetLanguage("shop_name_40");
        lv = string.Empty;
        localBase = local;
        OneContent = local.des;
    }
}

public class NomalItemInfoPreview : MessageInfoPreviewModule
{
    public NomalItemInfoPreview(RewardLocalBase item,Transform Trans)
        : base(Trans)
    {
        // Uses the CheckIn popup type, like CheckInPreview, with a single raw content string.
        PopType = InfoPopType.CheckIn;
        title = ExtensionFunction.GetLanguage("title_mall_stuff");
        name = ExtensionFunction.GetLanguage(item.namePath);
        localBase = item;
        OneContent = item.des;
    }
}

public class GfitInfoPreview : MessageInfoPreviewModule
{
    public GfitInfoPreview(List<RewardLocalBase> rewardLocalList, Transform Trans)
        : base(Trans)
    {
        PopType = InfoPopType.Gift;
        title = ExtensionFunction.GetLanguage("title_mall_giftbox");
        // Stores the caller's list by reference, so later changes to that list show up in the
        // popup.
        RewardList = rewardLocalList;

    }
}

public class SkillInfoPreview : MessageInfoPreviewModule
{
    public SkillInfoPreview(int skillId,Transform trans):base(trans)
    {
        PopType = InfoPopType.SkilLDetail;
        title = ExtensionFunction.GetLanguage("tip_skill");
        DataSkill skill = ConfigDataModel.getInstance().GetSkill(skillId);
        name = ExtensionFunction.GetLanguage(skill.skillName);
        // The skill is packed as a RewardLocalBase so the popup can show its icon like a reward.
        RewardLocalBase rwd = ResourceManager.PackSkilLocalBase(skill);
        localBase = rwd;
        contentList.Add(BpUtil.RichtextFontSize(ExtensionFunction.GetLanguage("title_mall_skillinfo") + ":",22) + ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage(skill.skillDesc)));
    }
}

public class CheckInPreview : MessageInfoPreviewModule
{
    public CheckInPreview(int checkInId, Transform trans)
        : base(trans)
    {
        PopType = InfoPopType.CheckIn;
        title = ExtensionFunction.GetLanguage("title_mall_stuff");
        // The id is used as an index into the check-in data.
        DataSign checkInData = ConfigDataModel.getInstance().GetChceckInDataAtIndex(checkInId);
        name = ExtensionFunction.GetLanguage(checkInData.rewardLocal.namePath);
        localBase = checkInData.rewardLocal;
        contentList.Add(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage(checkInData.signUiDes)));
    }
}
