/*
 * Draws a single core icon for the core tree, with its frame, level label and an optional row of
 * star markers. SetIcon fills it from a core id plus explicit level and star values, while
 * SetContent takes a NitroCoreInfo and greys out an unowned core. Star markers are cloned from
 * StarPrefab when needed and reused on later calls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class CoreTreeIcon : MonoBehaviour 
{
    public Image CoreImg;
    public Image CoreFrame;
    public Image CoreBg;
    public Text Lv;
    public GameObject StarPrefab;
    List<GameObject> starList=new List<GameObject>();
    public void SetIcon(int avId,int lv=0,int star=0)
    {
        var info = NitroCoreInfoController.Instance.GetCoreInfo(avId);
        var coreIcon=info.BaseInfo.coreIcon;
        uGUIPlayTool.LoadTextruePrefab(coreIcon, CoreImg,true);
        // SetIcon always shows the lit frame. Ownership only decides whether the level label
        // appears, and the label's text comes from the lv argument, not from the info.
        SetBg(true);
        if (Lv)
        {
            Lv.Visible(info.IsHas);
            Lv.text = lv.ToString();
        }

        if (StarPrefab)
        {
            SyncStarList(star,info.MaxStarNum);
        }
    }

    public void SetContent(NitroCoreInfo info)    //点亮时调用
    {
        var coreIcon = info.BaseInfo.coreIcon;
        uGUIPlayTool.LoadTextruePrefab(coreIcon, CoreImg, true);
        SetBg(info.IsHas);

        // The gray material is fetched on every call and shared by all three images; a null
        // material gives an owned core the default UI rendering.
        var material = SingletonBase<GameAssetManager>.getInstance().LoadPrefab("iShader/UIGrayScale",true) as Material;
        CoreImg.material = info.IsHas ? null : material;
        CoreFrame.material = CoreImg.material;
        CoreBg.material = CoreImg.material;

        Lv.Visible(info.IsHas);
        Lv.text = info.NowLevel.ToString();
    }

    public void SetBg(bool isHas)   //底板是否点亮
    {
        var frame = isHas ? "Frame/Core/core_frame_lv" : "Frame/Core/core_frame";
        uGUIPlayTool.LoadTextruePrefab(frame, CoreFrame, true);
    }

    /// <summary>
    /// 同步五角星的个数
    /// </summary>
    /// <param name="nowLv"></param>
    /// <param name="MaxLv"></param>
    public void SyncStarList(int nowLv,int MaxLv)
    {
        // All cached stars are hidden first, so a smaller MaxLv leaves the extra ones hidden. Then
        // one star is shown per maximum, with clones made beside the prefab as needed. Child 0 is
        // shown only for the first nowLv stars: nowLv 2 with MaxLv 5 shows five stars with child 0
        // visible on two.
        for (int i = 0; i < starList.Count; i++)
        {
            starList[i].Visible(false);
        }
        for (int i = 0; i < MaxLv; i++)
        {
            if (i >= starList.Count)
            {
                var obj04 = Instantiate(StarPrefab) as GameObject;
                obj04.transform.SetParent(StarPrefab.transform.parent);
                obj04.transform.localScale = StarPrefab.transform.localScale;
                obj04.transform.localEulerAngles = Vector3.zero;
                obj04.transform.localPosition = Vector3.zero;
                starList.Add(obj04);
            }
            starList[i].transform.GetChild(0).Visible(i < nowLv);
            starList[i].Visible(true);
        }
    }

}
