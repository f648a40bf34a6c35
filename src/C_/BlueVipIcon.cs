/*
 * Shows a player's blue VIP badge, hiding it for non-members. For members it loads the level icon,
 * with an "L" prefix for super members, plus an extra yearly icon when it applies. It then shifts
 * the attached name texts right to make room. Original name positions are cached per Text, so each
 * call restores them before shifting.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BlueVipIcon : MonoBehaviour
{
    //用背景蓝钻图标
    public Image blueIcon;
    //年费蓝钻图标
    public Image yearIcon;

    private bool _flag;

    private bool isNameTextInit;
    public Text[] playerNameArr;
    public float blueIconWidth;

    public Dictionary<Text, Vector3> playerNameOriginPos = new Dictionary<Text, Vector3>();

    private BlueVipBgContent bgContent;

    void Awake()
    {
        // SetContent sets _flag, so an icon whose content was already set before Awake ran is not
        // hidden here.
        if (!_flag)
        {
            this.Visible(false);
        }
    }

    public void SetContent(QQBlueVipInfo info)
    {
        _flag = true;
        if (info == null || !info.isBlueVip)
        {
            this.Visible(false);
            return;
        }
        this.Visible(true);
        if (!bgContent && blueIcon)
        {
            bgContent = blueIcon.gameObject.AddComponent<BlueVipBgContent>();
        }
        if (info.isYear)
        {
            uGUIPlayTool.LoadTextruePrefab("QQGame/BlueVipIcon/BlueVipYear", this.yearIcon);
        }
        this.yearIcon.Visible(info.isYear);
        uGUIPlayTool.LoadTextruePrefab("QQGame/BlueVipIcon/" + (info.isSuper ? "L" : string.Empty) + "BlueVip" + info.lv, this.blueIcon);
        AdapterNameText(info);
    }

    //设置昵称偏移量
    void AdapterNameText(QQBlueVipInfo info)
    {
        if (info == null || playerNameArr == null)
        {
            return;
        }
        foreach (Text trans in playerNameArr)
        {
            // Restoring the cached position first keeps the offsets from piling up over repeated
            // calls.
            if (playerNameOriginPos.ContainsKey(trans))
            {
                trans.transform.localPosition = playerNameOriginPos[trans];
            }
            else
            {
                playerNameOriginPos[trans] = trans.transform.localPosition;
            }
            MoveName(trans, info.isYear);
        }
        isNameTextInit = true;
    }

    void MoveName(Text trans,bool isYear)
    {
        if (!trans)
        {
            return;
        }
        Vector3 tmpPos = trans.transform.localPosition;
        // The offset is one icon width, or two when the yearly icon also shows; with blueIconWidth
        // 30, a yearly member's name moves 60 units right.
        trans.transform.localPosition = new Vector3(tmpPos.x + blueIconWidth + (isYear? blueIconWidth : 0),tmpPos.y,tmpPos.z);
    }

    void OnGUI()
    {
    }
}
