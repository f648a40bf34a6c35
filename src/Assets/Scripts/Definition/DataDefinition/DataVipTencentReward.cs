using System.Collections.Generic;
using System.Security;

// QQ blue-vip check-in rewards: the daily row of each vip level and the once-only rows.
public class DataVipTencentReward
{
    // tencentType of the once-only rows; 1 is the daily reward of tencentLevel
    public enum TencentRwdType
    {
        Luxe = 2,
        Annual,
        Onece
    }

    // also the index of the item's layer that shows it
    public enum State
    {
        Normal,
        CanTake,
        Already,
        Ready = CanTake
    }

    public State state = State.Normal;
    public List<RewardLocalBase> rewardList = new List<RewardLocalBase>();

    public int tencentId { get; set; }

    public int tencentType { get; set; }

    public int tencentLevel { get; set; }

    public string tencentUiReward { get; set; }

    public void initWithXml(SecurityElement child)
    {
        tencentId = int.Parse(child.Attribute("tencent_id"));
        tencentType = int.Parse(child.Attribute("tencent_type"));
        tencentLevel = int.Parse(child.Attribute("tencent_level"));
        tencentUiReward = child.Attribute("tencent_ui_reward");
        rewardList = BpUtil.GetRewardItem(tencentUiReward).ToLocalBaseList();
    }
}
