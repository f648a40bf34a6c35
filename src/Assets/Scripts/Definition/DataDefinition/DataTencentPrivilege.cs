/*
 * One privilege gift row: initWithXml reads its id, type and target, then splits the reward string
 * into RewardItems. The state field starts as Normal and is set from outside, and canGet reads it.
 */
using System.Collections.Generic;
using System.Security;

// QQ-hall privilege gifts: register, daily and the grow-up gifts by level (TencentPrivilegeType).
public class DataTencentPrivilege
{
    public enum State
    {
        Normal,
        CanRcv,
        Already
    }

    public State state = State.Normal;
    public List<RewardItem> RwdItems = new List<RewardItem>();

    /// <summary>
    /// True only in the CanRcv state; Normal and Already both give false.
    /// </summary>
    public bool canGet
    {
        get { return state == State.CanRcv; }
    }

    public int tencentPrivilegeId { get; set; }

    public int tencentPrivilegeType { get; set; }

    // the level a grow-up gift asks for
    public int tencentPrivilegeTarget { get; set; }

    public string tencentPrivilegeUiReward { get; set; }

    public void initWithXml(SecurityElement child)
    {
        tencentPrivilegeId = int.Parse(child.Attribute("tencent_privilege_id"));
        tencentPrivilegeType = int.Parse(child.Attribute("tencent_privilege_type"));
        tencentPrivilegeTarget = int.Parse(child.Attribute("tencent_privilege_target"));
        tencentPrivilegeUiReward = child.Attribute("tencent_privilege_ui_reward");
        // The reward attribute must be present because Split is called on it directly. RwdItems is
        // not cleared, so "a,b" adds two RewardItems on each call.
        foreach (string reward in tencentPrivilegeUiReward.Split(','))
        {
            RwdItems.Add(new RewardItem(reward));
        }
    }
}
