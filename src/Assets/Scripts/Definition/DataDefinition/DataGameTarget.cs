/*
 * Holds one game target definition read from an XML element. initWithXml parses eleven attributes
 * as integers and keeps the name, description, icon and UI reward as strings, without splitting or
 * validating them. DeepClone copies all fifteen properties into a new instance.
 */
using UnityEngine;
using System;
using System.Security;

public class DataGameTarget
{
    public DataGameTarget()
    {

    }

    public int targetId { get; set; }

    public string targetName { get; set; }

    public string targetDesc { get; set; }

    public string targetIcon { get; set; }

    public int targetType { get; set; }

    public int targetMode { get; set; }

    public int unlockLev { get; set; }

    public int characterId { get; set; }

    public int coreId { get; set; }

    public int finishType { get; set; }

    public int valueX { get; set; }

    public int valueY { get; set; }

    public int targetReward { get; set; }

    public string targetUiReward { get; set; }

    public int gainExp { get; set; }

    public void initWithXml(SecurityElement child)
    {
        // SecurityElement.Attribute returns null for a missing attribute, and int.Parse throws on
        // null or non-numeric text, so one bad integer stops the load and leaves the later
        // properties unset.
        targetId = int.Parse(child.Attribute("target_id"));
        targetName = child.Attribute("target_name");
        targetDesc = child.Attribute("target_desc");
        targetIcon = child.Attribute("target_icon");
        targetType = int.Parse(child.Attribute("target_type"));
        targetMode = int.Parse(child.Attribute("target_mode"));
        unlockLev = int.Parse(child.Attribute("unlock_lev"));
        characterId = int.Parse(child.Attribute("character_id"));
        coreId = int.Parse(child.Attribute("core_id"));
        finishType = int.Parse(child.Attribute("finish_type"));
        valueX = int.Parse(child.Attribute("value_x"));
        valueY = int.Parse(child.Attribute("value_y"));
        targetReward = int.Parse(child.Attribute("target_reward"));
        // targetUiReward stays a raw reward string; unlike the chapter and rank rewards, no
        // RewardLocalCollection is built here.
        targetUiReward = child.Attribute("target_ui_reward");
        gainExp = int.Parse(child.Attribute("gain_exp"));
    }

    /// <summary>
    /// Every property is a value type or a string, so the copy shares no mutable state with its
    /// source.
    /// </summary>
    public static DataGameTarget DeepClone(DataGameTarget srcData)
    {
        return new DataGameTarget
        {
            targetId = srcData.targetId,
            targetName = srcData.targetName,
            targetDesc = srcData.targetDesc,
            targetIcon = srcData.targetIcon,
            targetType = srcData.targetType,
            targetMode = srcData.targetMode,
            unlockLev = srcData.unlockLev,
            characterId = srcData.characterId,
            coreId = srcData.coreId,
            finishType = srcData.finishType,
            valueX = srcData.valueX,
            valueY = srcData.valueY,
            targetReward = srcData.targetReward,
            targetUiReward = srcData.targetUiReward,
            gainExp = srcData.gainExp,
        };
    }
}
