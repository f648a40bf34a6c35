/*
 * One achievement task row: initWithXml parses the numbers, turns task_group into a SpawnBase, and
 * builds rewardLocal from the reward string.
 */
using System.Security;

public class DataTask
{
    // id: achievement group, para: layer within the group
    public SpawnBase groupArgs;
    public RewardLocalBase rewardLocal;

    public int taskId { get; set; }

    public int taskType { get; set; }

    public string taskName { get; set; }

    public string taskIcon { get; set; }

    public string ConditionLang { get; set; }

    public int maxValue { get; set; }

    public string taskUiReward { get; set; }

    public void initWithXml(SecurityElement child)
    {
        taskId = int.Parse(child.Attribute("task_id"));
        taskType = int.Parse(child.Attribute("task_type"));
        // The group id and layer both come from the single task_group attribute.
        groupArgs = new SpawnBase(child.Attribute("task_group"));
        taskName = child.Attribute("task_name");
        taskIcon = child.Attribute("task_icon");
        ConditionLang = child.Attribute("condition_lang");
        maxValue = int.Parse(child.Attribute("max_value"));
        taskUiReward = child.Attribute("task_ui_reward");
        // This must run after taskUiReward is read, because rewardLocal is built from that string
        // through ResourceManager.
        rewardLocal = ResourceManager.PackRewardBasePara(ResourceManager.GetRewardFormatItemSimple(taskUiReward));
    }
}
