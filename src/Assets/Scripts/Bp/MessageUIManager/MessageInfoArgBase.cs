/*
 * Argument objects for the info popup. Each subclass sets popType, the target transform and a
 * screen offset, and supplies the text getters the popup reads. GetPos combines target and offset
 * to find where the popup goes. RaceItemInfoPopArgs reads its text from the config model, and
 * RewardInfoPopArgs resolves its name and description once when it is built.
 */
using System.Collections.Generic;
using DataConfig;
using UnityEngine;

public class RaceItemInfoPopArgs : MessageInfoArgBase
{
    private int raceItemId;

    public RaceItemInfoPopArgs(int raceItemId, Transform target)
    {
        popType = InfoPopType.RaceItemDesc;
        this.raceItemId = raceItemId;
        this.target = target;
        // Shifts the popup 200 right and 90 up in the target parent's local space.
        offset = new Vector3(200, 90, 0);
    }

    public override string GetDesc()
    {
        // The race item's description key is turned into text through the model's word table.
        string key = model.GetRaceItem(raceItemId).startItemDesc;
        return model.GetBpWordById(key);
    }
}

public class RewardInfoPopArgs : MessageInfoArgBase
{
    private RewardLocalBase localBase;

    private Descinfo detail;

    public RewardInfoPopArgs(RewardItem item, Transform target)
    {
        popType = InfoPopType.RewardDetail;
        // The RewardItem is packed into a RewardLocalBase, and its name and description are looked
        // up by reward type and id.
        localBase = ResourceManager.PackRewardBasePara(item);
        this.target = target;
        detail = ResourceManager.GetBpRewardDesc(item.rewardType, item.rewardId);
        offset = Vector3.up * 50f;
    }

    public RewardInfoPopArgs(RewardLocalBase localBase, Transform target)
    {
        popType = InfoPopType.RewardDetail;
        this.localBase = localBase;
        this.target = target;
        detail = ResourceManager.GetBpRewardDesc(localBase.GetRewardType(), localBase.rewardId);
        offset = Vector3.up * 50f;
    }

    public override string GetDesc()
    {
        return detail.desc;
    }

    public override string GetTittle()
    {
        return detail.name;
    }

    public RewardLocalBase GetRewardDisplay()
    {
        return localBase;
    }
}

public partial class MessageInfoArgBase
{
    protected Vector3 offset;
    public InfoPopType popType;
    public BpRewardType rewardType;

    /// <summary>
    /// Assigned only by the parameterless constructor. The two reward constructors below do not
    /// chain to it.
    /// </summary>
    protected ConfigDataModel model;

    protected List<AttributeReveal> attributeList;
    protected RewardLocalBase rewardInfo;
    protected Transform target;

    public MessageInfoArgBase()
    {
        model = ConfigDataModel.getInstance();
    }

    public MessageInfoArgBase(RewardItem item)
    {
        rewardInfo = ResourceManager.PackRewardBasePara(item);
    }

    public MessageInfoArgBase(RewardLocalBase reward)
    {
        rewardInfo = reward;
    }

    public virtual Vector3 GetPos()
    {
        // Adds offset to the target's local position and converts the result from parent space to
        // world space. A target without a parent is not handled.
        return target.parent.TransformPoint(target.localPosition + offset);
    }

    public List<AttributeReveal> GetAttributeReveals()
    {
        return attributeList;
    }
}

public class EquipInfoPopArg : MessageInfoArgBase
{
    public EquipInfoPopArg()
    {
    }

    public override string GetSkillDesc()
    {
        // Only defers to the base implementation.
        return base.GetSkillDesc();
    }
}
