// The part of MessageInfoArgBase with the texts an info pop-up shows, which the
// argument kinds override; by default those of the reward the argument was made with.
public partial class MessageInfoArgBase
{
    public virtual string GetDesc()
    {
        // With no reward both texts are empty; otherwise both come from one GetBpRewardDesc entry.
        return rewardInfo == null ? string.Empty : ResourceManager.GetBpRewardDesc(rewardInfo.GetRewardType(), rewardInfo.rewardId).desc;
    }

    public virtual string GetTittle()
    {
        return rewardInfo == null ? string.Empty : ResourceManager.GetBpRewardDesc(rewardInfo.GetRewardType(), rewardInfo.rewardId).name;
    }

    public virtual string GetSkillDesc()
    {
        // Empty unless an argument kind overrides it.
        return string.Empty;
    }
}
