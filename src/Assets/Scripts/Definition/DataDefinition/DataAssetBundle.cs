/*
 * Holds one asset bundle record read from an XML element: initWithXml copies the id, name,
 * description, version and download URL attributes into properties, and parses the id and version
 * as integers.
 */
using UnityEngine;
using System;
using System.Security;

public class DataAssetBundle
{
    public DataAssetBundle()
    {

    }

    public int assetId { get; set; }

    public string assetName { get; set; }

    public string assetDesc { get; set; }

    public int assetVersion { get; set; }

    public string downloadUrl { get; set; }

    public void initWithXml(SecurityElement child)
    {
        assetId = int.Parse(child.Attribute("asset_id"));
        assetName = child.Attribute("asset_name");
        assetDesc = child.Attribute("asset_desc");
        assetVersion = int.Parse(child.Attribute("asset_version"));
        downloadUrl = child.Attribute("download_url");
    }
}
