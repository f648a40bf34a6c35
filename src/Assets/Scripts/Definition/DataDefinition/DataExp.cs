/*
 * Holds one experience row read from an XML element: the level, its level type and the exp value,
 * all parsed as integers. DeepClone copies the three into a new instance.
 */
using UnityEngine;
using System;
using System.Security;

public class DataExp
{
    public DataExp()
    {

    }
    public int level{ get; set; }

    public int levelType { get; set; }

    public int exp { get; set; }

    public void initWithXml(SecurityElement child)
    {
        level = int.Parse(child.Attribute("level"));
        levelType = int.Parse(child.Attribute("level_type"));
        exp  = int.Parse(child.Attribute("exp"));
    }

    public static DataExp DeepClone(DataExp srcData)
    {
        return new DataExp
        {
            level = srcData.level,
            levelType = srcData.levelType,
            exp = srcData.exp,
        };
    }
}
