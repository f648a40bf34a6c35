/*
 * Holds one condition row read from an XML element: an integer id and the condition as an unparsed
 * string. DeepClone copies both into a new instance.
 */
using UnityEngine;
using System;
using System.Security;

public class DataCondition
{
    public DataCondition()
    {

    }

    public int conditionId { get; set; }

    public string condition { get; set; }

    public void initWithXml(SecurityElement child)
    {
        conditionId = int.Parse(child.Attribute("condition_id"));
        condition = child.Attribute("condition");
    }

    public static DataCondition DeepClone(DataCondition srcData)
    {
        return new DataCondition
        {
            conditionId = srcData.conditionId,
            condition = srcData.condition,
        };
    }
}
