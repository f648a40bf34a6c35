/*
 * Holds one patch's record and converts it between two forms. initWithXml reads patch and piece
 * attributes from a SecurityElement tree. InitWithStr and ToString use a compact string shaped
 * like "patchId,versionCode*pieceId,pieceVersion#...". CheckPPVersionIsNew looks pieces up in
 * pieceDict, which only InitWithStr fills, so on a record loaded from XML alone every piece counts
 * as new.
 */
using UnityEngine;
using System.Security;
using System.Collections.Generic;
using System;

/// <summary>
/// 每次成功执行一次补丁操作，将此补丁信息更新一次，并写入PlayerPrefs
/// </summary>
public class PatchInfo
{
    public int patchId { get; set; } //补丁id
    public int versionCode { get; set; } //版本信息
    public string versionName { get; set; }

    public int clean { get; set; } //是否需要重新克隆干净包

    public int needSpace { get; set; } //需要空间大小
    public List<PatchPieceInfo> pieceList = new List<PatchPieceInfo>();//子包对应信息
    public Dictionary<int, PatchPieceInfo> pieceDict = new Dictionary<int, PatchPieceInfo>();//子包对应信息

    public List<PatchPieceInfo> zipPieceList = new List<PatchPieceInfo>();//压缩包多个文件子包对应信息

    /// <summary>
    /// 根据xml解析出补丁信息
    /// </summary>
    public void initWithXml(SecurityElement se)
    {
        patchId = int.Parse(se.Attribute("p_id"));
        versionCode = int.Parse(se.Attribute("vc"));
        versionName = se.Attribute("ver");
        needSpace = int.Parse(se.Attribute("need_space"));
        clean = int.Parse(se.Attribute("clean"));
        pieceList.Clear();
        //子包
        if (se.Children != null)
        {
            // Each child element becomes one piece; pieceList was cleared above, so a second call
            // does not append to the old pieces.
            for (int k = 0, l = se.Children.Count; k < l; k++)
            {
                SecurityElement child = se.Children[k] as SecurityElement;
                PatchPieceInfo ppi = new PatchPieceInfo();
                ppi.initWithXml(child);
                pieceList.Add(ppi);
            }
        }
    }

    /// <summary>
    /// 根据字符串解析出补丁信息
    /// </summary>
    public void InitWithStr(string s)
    {
        // Example: "3,12*5,2#7,1#" gives patchId 3 and versionCode 12, plus piece 5 at version 2
        // and piece 7 at version 1; the empty entry after the trailing '#' is skipped. Input with
        // no '*' throws IndexOutOfRangeException when str1[1] is read.
        string[] str1 = s.Split('*');
        var str2 = str1[0].Split(',');
        patchId = int.Parse(str2[0]);
        versionCode = int.Parse(str2[1]);
        versionName = string.Empty;
        pieceList.Clear();
        pieceDict.Clear();
        if (!string.IsNullOrEmpty(str1[1]))
        {
            string[] pieceStrList = str1[1].Split('#');
            for (int i = 0, j = pieceStrList.Length; i < j; i++)
            {
                string pieceStr = pieceStrList[i];
                if (!string.IsNullOrEmpty(pieceStr))
                {
                    PatchPieceInfo ppi = new PatchPieceInfo();
                    ppi.initWithStr(pieceStr);
                    pieceList.Add(ppi);
                    // A repeated piece id makes Dictionary.Add throw ArgumentException.
                    pieceDict.Add(ppi.patchPieceId, ppi);
                }
            }
        }
    }

    /// <summary>
    /// 判断是否成功执行过此补丁子项且版本没有变化
    /// </summary>
    public bool CheckPPVersionIsNew(PatchPieceInfo pp)
    {
        // A piece is new when its id is unrecorded or its versionCode is higher than the recorded
        // one. For example, recorded 2 and incoming 3 give true, while incoming 2 gives false.
        if (pieceDict.ContainsKey(pp.patchPieceId))
        {
            if (pp.versionCode > pieceDict[pp.patchPieceId].versionCode)
            {
                return true;
            }
            return false;
        }
        return true;
    }

    public string ToString()
    {
        // Writes the shape InitWithStr reads, with a '#' after each piece; versionName, needSpace
        // and clean are not written.
        string str = patchId + "," + versionCode + "*";
        for (int i = 0, j = pieceList.Count; i < j; i++)
        {
            PatchPieceInfo ppi = pieceList[i];
            str += ppi.ToString() + "#";
        }
        return str;
    }
}
