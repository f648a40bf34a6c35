/*
 * Shows a blue VIP buy or renew button only for the QQ client publisher; for other publishers it
 * hides itself in Awake. On each enable it loads the buy or the renew image, depending on whether
 * the current QQ user is a blue VIP.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlueVipBuy : MonoBehaviour
{
    public SingleUIResponse buyVipBtn;              //购买蓝钻
    public Image buyVipImg;
    public GameObject description;                 //描述

    void Awake()
    {
        if(GameManager.publisher == Publisher.QQClient)
        {
            // The image and description stay hidden until OnEnable has loaded the matching
            // texture.
            ExtensionFunction.Visible(buyVipImg, false);
            ExtensionFunction.Visible(description, false);
            buyVipBtn.AddEvent(QQBP.QQBlueVip, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        }
        else
        {
            ExtensionFunction.Visible(this, false);
        }
    }

    void OnEnable()
    {
        if (GameManager.publisher == Publisher.QQClient)
        {
            bool isVip = QQBP.getInstance().QQUserInfo.is_blue_vip ? true : false;
            string url = "QQGame/";
            // Gives QQGame/renewBlueVip for a blue VIP user and QQGame/buyBlueVip otherwise.
            url += isVip == true ? "renewBlueVip" : "buyBlueVip";
            uGUIPlayTool.LoadTextruePrefab(url, buyVipImg, true);
            ExtensionFunction.Visible(buyVipImg, true);
            ExtensionFunction.Visible(description, true);
        }
    }
}
