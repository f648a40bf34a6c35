/*
 * Holds one buff definition read from an XML element. initWithXml fills every property from the
 * snake_case attribute of the same name, parsing integers with int.Parse and fractional values
 * with float.Parse under the invariant culture. DeepClone copies all fourteen properties into a
 * new instance. Every property is a value type or a string, so the clone shares no mutable state
 * with its source.
 */
using UnityEngine;
using System;
using System.Security;
using System.Globalization;

public class DataBuff
{
    public DataBuff()
    {
        
    }

    public int buffId { get; set; }

    public string name { get; set; }

    public int descLang { get; set; }

    public int icon { get; set; }

    public int buffType { get; set; }

    public int buffCalType { get; set; }

    public int buffContinueType { get; set; }

    public float buffValue { get; set; }

    public float buffDurationTime { get; set; }

    public int buffGapTime { get; set; }

    public float buffMaxValue { get; set; }

    public int buffCount { get; set; }

    public int buffTriggerState { get; set; }

    public string buffOriginPath { get; set; }

    public void initWithXml(SecurityElement child)
    {
        // SecurityElement.Attribute returns null for a missing attribute, and int.Parse throws on
        // null or non-numeric text, so one bad value stops the load and leaves the later
        // properties unset.
        buffId = int.Parse(child.Attribute("buff_id"));
        name = child.Attribute("name");
        descLang = int.Parse(child.Attribute("desc_lang"));
        icon = int.Parse(child.Attribute("icon"));
        buffType = int.Parse(child.Attribute("buff_type"));
        buffCalType = int.Parse(child.Attribute("buff_cal_type"));
        buffContinueType = int.Parse(child.Attribute("buff_continue_type"));
        // The invariant culture makes a value such as 0.5 parse the same on every device, whatever
        // decimal separator the locale uses.
        buffValue = float.Parse(child.Attribute("buff_value"), CultureInfo.InvariantCulture);
        buffDurationTime = float.Parse(child.Attribute("buff_duration_time"), CultureInfo.InvariantCulture);
        buffGapTime = int.Parse(child.Attribute("buff_gap_time"));
        buffMaxValue = float.Parse(child.Attribute("buff_max_value"), CultureInfo.InvariantCulture);
        buffCount = int.Parse(child.Attribute("buff_count"));
        buffTriggerState = int.Parse(child.Attribute("buff_trigger_state"));
        buffOriginPath = child.Attribute("buff_origin_path");
    }

    public static DataBuff DeepClone(DataBuff srcData)
    {
        return new DataBuff
        {
            buffId = srcData.buffId,
            name = srcData.name,
            descLang = srcData.descLang,
            icon = srcData.icon,
            buffType = srcData.buffType,
            buffCalType = srcData.buffCalType,
            buffContinueType = srcData.buffContinueType,
            buffValue = srcData.buffValue,
            buffDurationTime = srcData.buffDurationTime,
            buffGapTime = srcData.buffGapTime,
            buffMaxValue = srcData.buffMaxValue,
            buffCount = srcData.buffCount,
            buffTriggerState = srcData.buffTriggerState,
            buffOriginPath = srcData.buffOriginPath,
        };
    }
}
