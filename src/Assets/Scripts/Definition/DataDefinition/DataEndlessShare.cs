/*
 * Reads one share row from an XML element: an integer distance and percentage, and a text id taken
 * from the language attribute.
 */
using UnityEngine;
using System.Security;
using System;

public class DataEndlessShare
{
	public int Distance;
	public int ExccedPer;
	public string TagTextId;
	
	public DataEndlessShare()
    {
       
	}

    public void initWithXml(SecurityElement child)
    {
		Distance = int.Parse(child.Attribute("rabbit_mile"));
		ExccedPer = int.Parse(child.Attribute("rabbit_share_percent"));
		TagTextId = child.Attribute("language");

    }
}
