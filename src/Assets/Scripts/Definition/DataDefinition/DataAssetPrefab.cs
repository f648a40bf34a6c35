/*
 * Holds one prefab record read from an XML element: the prefab name, its bundle name and its
 * dependencies, all kept as raw strings. DeepClone returns a new instance with the same three
 * values.
 */
using UnityEngine;
using System;
using System.Security;

public class DataAssetPrefab
{
    public DataAssetPrefab()
    {

    }

    public string prefabName { get; set; }

    public string abName { get; set; }

    public string dependencies { get; set; }

    public void initWithXml(SecurityElement child)
    {
        prefabName = child.Attribute("prefab_name");
        abName = child.Attribute("ab_name");
        dependencies = child.Attribute("dependencies");
    }

    public static DataAssetPrefab DeepClone(DataAssetPrefab srcData)
    {
        return new DataAssetPrefab
        {
            prefabName = srcData.prefabName,
            abName = srcData.abName,
            dependencies = srcData.dependencies,
        };
    }
}
