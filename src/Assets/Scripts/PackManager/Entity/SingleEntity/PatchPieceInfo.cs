/*
 * Record of one patch piece. It is filled either from an XML element carrying URL, size, MD5 and
 * an optional zip file count, or from the "id,version" pair that ToString writes and PatchInfo
 * stores. Both paths reset opResult to NONE.
 */
using UnityEngine;
using System.Security;

/// <summary>
/// 每次成功执行一次补丁子操作（下载、移动、多层差量合并），将此补丁子操作信息更新一次，并写入PlayerPrefs
/// </summary>
public class PatchPieceInfo
{
    public int patchPieceId { get; set; } //补丁子项id
    public string patchPieceUrl { get; set; } //补丁子项完整路径
    public string fileName { get; set; } //补丁子项文件名
    public int versionCode { get; set; } //补丁子项版本信息
    public long fileSize { get; set; } //补丁子项文件大小（判断下载是否完成，以及历史文件是否需要清理）
    public string md5 { get; set; } //补丁子项MD5校验（判断下载是否完成）
    public int zipFileCount; //压缩包多个文件

    public PatchPieceOPResult opResult { get; set; } //针对此补丁子项的操作类型

    /// <summary>
    /// 根据xml解析器撞骗补丁子项信息
    /// </summary>
    public void initWithXml(SecurityElement child)
    {
        patchPieceId = int.Parse(child.Attribute("pp_id"));
        patchPieceUrl = child.Attribute("pp_url");
        versionCode = int.Parse(child.Attribute("vc"));
        fileSize = long.Parse(child.Attribute("size"));  //Int类型保存长度有限
        md5 = child.Attribute("md5");
        string zipFileCountStr = child.Attribute("zip_file_count"); //压缩包多个文件
        if (string.IsNullOrEmpty(zipFileCountStr))
        {
            zipFileCount = 0; //不是压缩包多个文件
        }
        else
        {
            zipFileCount = int.Parse(zipFileCountStr);
        }
        // The file name is the text after the last '/', so "a/b/c.zip" gives "c.zip". A URL with
        // no '/' is kept whole, because LastIndexOf returns -1.
        fileName = patchPieceUrl.Substring(patchPieceUrl.LastIndexOf('/') + 1);
        opResult = PatchPieceOPResult.NONE;
    }

    public void initWithStr(string s)
    {
        // A null or empty string leaves the id and version as they were; only opResult is reset.
        if (!string.IsNullOrEmpty(s))
        {
            string[] str = s.Split(',');
            patchPieceId = int.Parse(str[0]);
            versionCode = int.Parse(str[1]);
        }
        opResult = PatchPieceOPResult.NONE;
    }

    public string ToString()
    {
        return patchPieceId + "," + versionCode;
    }
}
