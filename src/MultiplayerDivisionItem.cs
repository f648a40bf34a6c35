/*
 * Displays a division badge: its icon, its localised name coloured by UIMultiplayerManager, and a
 * row of stars built by SyncStarList from a pool that grows from starPrefab as needed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using AppCallGameEnum;

public class MultiplayerDivisionItem : MonoBehaviour {

    [SerializeField]
    public Image icon;
    [SerializeField]
    public Text m_name;
    [SerializeField]
    public OutlineBP outline;
    [SerializeField]
    public ShadowBP shadow;

    [SerializeField]
    public GameObject starPrefab;
    [SerializeField]
    public List<GameObject> starList;

    public void Show(DataGvgDanRanking data) {
        uGUIPlayTool.LoadTextruePrefab(data.gvgDanIcon, icon);
        m_name.text=ExtensionFunction.GetLanguage(data.danName);

        // Needs at least three colours: text, outline and shadow in that order.
        Color[] colors=SingletonBase<UIMultiplayerManager>.getInstance().GetNameColor(data);
        m_name.color = colors[0];
        outline.effectColor = colors[1];
        shadow.effectColor = colors[2];

        SyncStarList(data.curStar, data.danTotalStar);
    }

    public void SyncStarList(int nowLv, int MaxLv)
    {
        

        //隐藏
        for (int i = 0; i < starList.Count; i++)
        {
            starList[i].Visible(false);
        }

        // Every star up to MaxLv shows, with its first child visible only below nowLv; e.g. 2 of 5
        // gives five stars with the first two marked. Stars beyond MaxLv stay hidden and are kept
        // for later.
        for (int i = 0; i < MaxLv; i++)
        {
            if (i >= starList.Count)
            {
                var go = GameObject.Instantiate(starPrefab) as GameObject;
                go.transform.SetParent(starPrefab.transform.parent);
                go.transform.localScale = starPrefab.transform.localScale;
                go.transform.localEulerAngles = Vector3.zero;
                go.transform.localPosition = Vector3.zero;

                starList.Add(go);
            }
            //根据有没有星星，显示不同的图片
            starList[i].transform.GetChild(0).Visible(i < nowLv);
            //显示物体
            starList[i].Visible(true);
        }
    }
    
}
