using System.Security;

// One day of the check-in calendar, in the order of the rows.
public class DataSign
{
    public RewardLocalBase rewardLocal;

    public string signUiReward { get; set; }

    public string signUiDes { get; set; }

    public void initWithXml(SecurityElement child)
    {
        signUiReward = child.Attribute("sign_ui_reward");
        signUiDes = child.Attribute("sign_ui_des");
        rewardLocal = ResourceManager.PackRewardBasePara(ResourceManager.GetRewardFormatItemSimple(signUiReward));
    }
}
