/*
 * Holds one daily reward row read from an XML element: an integer reward id and gain act, and the
 * gain time as an unparsed string. DeepClone copies all three into a new instance.
 */
using UnityEngine;
using System.Security;

public class DataDailyReward
{
    public DataDailyReward()
    {

    }

    public int rewardId { get; set; }

    public string gainTime { get; set; }

    public int gainAct { get; set; }

    public void initWithXml(SecurityElement child)
    {
        rewardId = int.Parse(child.Attribute("reward_id"));
        gainTime = child.Attribute("gain_time");
        gainAct = int.Parse(child.Attribute("gain_act"));
    }

    public static DataDailyReward DeepClone(DataDailyReward srcData)
    {
        return new DataDailyReward
        {
            rewardId = srcData.rewardId,
            gainTime = srcData.gainTime,
            gainAct = srcData.gainAct,
        };
    }
}
