/*
 * Holds one character level row read from an XML element: a character id and level with integer
 * speed, acceleration and nitro values. DeepClone copies all five integers into a new instance.
 */
using UnityEngine;
using System;
using System.Security;

public class DataCharLevel
{
    public DataCharLevel()
    {

    }

    public int charId { get; set; }

    public int charLv { get; set; }

    public int maxSpeed { get; set; }

    public int accelerate { get; set; }

    public int maxNitro { get; set; }

    public void initWithXml(SecurityElement child)
    {
        // Every attribute goes through int.Parse, so a missing or non-numeric value throws.
        charId = int.Parse(child.Attribute("char_id"));
        charLv = int.Parse(child.Attribute("char_lv"));
        maxSpeed = int.Parse(child.Attribute("max_speed"));
        accelerate = int.Parse(child.Attribute("accelerate"));
        maxNitro = int.Parse(child.Attribute("max_nitro"));
    }

    public static DataCharLevel DeepClone(DataCharLevel srcData)
    {
        return new DataCharLevel
        {
            charId = srcData.charId,
            charLv = srcData.charLv,
            maxSpeed = srcData.maxSpeed,
            accelerate = srcData.accelerate,
            maxNitro = srcData.maxNitro,
        };
    }
}
