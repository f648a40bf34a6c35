/*
 * One mall cell. SetContent fills badges, limits, icon, names and the bottom button from a
 * MallServerInfo and keeps it together with the tab type. The button handlers later use those
 * saved values to check funds and send a purchase request for that tab and shop id. Holding the
 * icons shows an item preview anchored at this cell, and letting go closes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMallGoodItem : UIScriptItem {
    public GameObject activeBg;
    public GameObject inactiveGBg;
    
    public Text itemName;
    public Text itemName2;

    /// <summary>
    /// One object per button state, indexed by the MallBtnStatusType value. SetBottomButton shows
    /// the one that matches.
    /// </summary>
    public GameObject[] btnStatusGoGrp = new GameObject[3];
    public Text btnInactiveTxt;
    
    /// <summary>
    /// for discount
    /// </summary>
    public Text btnDiscountTxt1;
    public Text btnDiscountTxt2;
    public Image btnDiscountIcon;
    public SingleUIResponse btnDiscount;

    /// <summary>
    /// for normal component
    /// </summary>
    public Image btnNormalIcon;
    public Text btnNormalTxt;
    public SingleUIResponse btnNormal;

    /// <summary>
    /// discount component
    /// </summary>
    public GameObject discountGo;
    public Text discountTxt;

    /// <summary>
    /// limited component
    /// </summary>
    public GameObject limitGo;
    public Text tipLimitWord;
    public Text tipLimitTxt;

    /// <summary>
    /// time limit component
    /// </summary>
    public GameObject timeLimitGo;
    public Text timeLimitTxt;

    /// <summary>
    /// main icon
    /// </summary>
    public uGUICommonIcon iconCmp;
    public SingleUIResponse iconBtn;
    public SingleUIResponse iconBtn2;

    public GameObject hotGo;

    /// <summary>
    /// Set by SetContent and read by the click handlers, so SetContent must run before a purchase
    /// click.
    /// </summary>
    private MallServerInfo mServerInfo;
    private MallGoodType mGoodType;

    public GameObject blueVipPrice;

    private void Awake()
    {
        btnNormal.ResetEvent(OnNormalBtnClick);
        btnDiscount.ResetEvent(OnDiscountBtnClick);
        
        // Hidden by default. Only the QQ client turns it on, in SetContent.
        blueVipPrice.Visible(false);
    }
    
    public void SetContent(MallServerInfo serverInfo,MallGoodType goodType)
    {
        SetBottomButton(serverInfo);

        hotGo.Visible(serverInfo.tipType == MallGoodTipType.Hot);
        
        bool showLimit = serverInfo.limitType != MallGoodLimitType.None;
        limitGo.Visible(showLimit);
        if(showLimit)
        {
            if (serverInfo.limitType == MallGoodLimitType.DaylyLimit)
            {
                tipLimitWord.text = GetLangConstant("tip_mall_day_limit");
            }
            else if (serverInfo.limitType == MallGoodLimitType.OwnLimit)
            {
                tipLimitWord.text = GetLangConstant("tip_mall_own_limit");
            }
            else
            {
                tipLimitWord.text = GetLangConstant("tip_mall_limit");
            }
            // Shows left over right, for example "2/5".
            tipLimitTxt.text = string.Format("{0}/{1}", serverInfo.leftLmtNum, serverInfo.rightLmtNum);
        }

        DataShop mallData = serverInfo.mallData;
        iconCmp.ShowIcon(mallData.itemBase);
        // Long-response events with a 0.01 s threshold: the first action shows the preview, the
        // second closes it.
        iconBtn.SetLongResponseEvt(0.01f, () =>
        {
            ShowInfoPreview(mallData);
        }, () =>
        {
            CloseInfoTip();
        });
        iconBtn2.SetLongResponseEvt(0.01f, () =>
        {
            ShowInfoPreview(mallData);
        }, () =>
        {
            CloseInfoTip();
        });

        // The countdown shows only for short-duration offers that have not timed out. Days round
        // up, so 1.2 days shows as 2.
        timeLimitGo.Visible(!serverInfo.longDuration && !ExtensionFunction.CheckTimeOut(serverInfo.discountEndTime));
        TimeSpan span = serverInfo.discountEndTime - DateTime.Now;
        if(!serverInfo.longDuration)
            timeLimitTxt.text = GetLangConstant("tip_mall_last", Math.Ceiling(span.TotalDays));
        
        itemName.text = GetLangConstant(mallData.shopName);
        itemName2.text = GetLangConstant(mallData.shopName);
        // Exactly one of the two backgrounds shows, depending on whether the item is inactive.
        activeBg.Visible(serverInfo.GetItemState() != MallItemStatusType.Inactive);
        inactiveGBg.Visible(serverInfo.GetItemState() == MallItemStatusType.Inactive);

        mServerInfo = serverInfo;
        mGoodType = goodType;

        if (GameManager.publisher == Publisher.QQClient)
        {
            blueVipPrice.Visible(QQBP.getInstance().QQUserInfo.is_blue_vip);
        }
    }

    private void SetBottomButton(MallServerInfo serverInfo)
    {
        MallBtnStatusType btnEnumType = serverInfo.GetBtnType();
        uGUIPlayTool.ToggleUnityComponent(btnStatusGoGrp, (int)btnEnumType);
        
        DataShop mallData = serverInfo.mallData;
        // Maps the price item's id to a resource type, used for the currency icon and for the
        // funds check.
        int resType = ResourceManager.GetResTypeId(mallData.priceItem.id);
        
        // Normal and Discount return early; any other state falls through to the inactive label.
        if (btnEnumType == MallBtnStatusType.Noraml)
        {
            discountGo.Visible(false);
            uGUIPlayTool.LoadResPrefab(resType, btnNormalIcon);
            btnNormalTxt.text = mallData.priceItem.para.ToString();
            return;
        }else if (btnEnumType == MallBtnStatusType.Discount)
        {
            discountGo.Visible(true);
            // The discount factor is scaled by 10 for display: 0.8 shows as "8".
            discountTxt.text = "" + serverInfo.discount * 10f;
            uGUIPlayTool.LoadResPrefab(resType, btnDiscountIcon);
            btnDiscountTxt1.text = mallData.priceItem.para.ToString();
            // The discounted layout shows both the config price and the server's price.
            btnDiscountTxt2.text = serverInfo.price.para.ToString();
            return;
        }
        discountGo.Visible(false);
        // Items with an own limit read "already have"; every other inactive item reads "already
        // bought".
        btnInactiveTxt.text = GetLangConstant(serverInfo.limitType == MallGoodLimitType.OwnLimit ? "tip_mall_already_have" : "tip_mall_already_buy");
    }

    private void OnDiscountBtnClick()
    {
        DataShop mallData = mServerInfo.mallData;
        int resType = ResourceManager.GetResTypeId(mallData.priceItem.id);
        // The required amount is the discount times the config price, rounded up: 0.75 × 150 =
        // 112.5 gives 113. Nothing is sent if funds are short.
        if (!ResourceManager.HaveEnoughRes(resType, (Mathf.CeilToInt(mServerInfo.discount * mallData.priceItem.para))))
            return;
        
        Message_Mall.SendMallItemPurchase((int)mGoodType, mallData.shopId);
    }

    private void OnNormalBtnClick()
    {
        DataShop mallData = mServerInfo.mallData;
        int resType = ResourceManager.GetResTypeId(mallData.priceItem.id);
        // The normal button checks the full config price.
        if (!ResourceManager.HaveEnoughRes(resType, mallData.priceItem.para))
            return;

        Message_Mall.SendMallItemPurchase((int)mGoodType, mallData.shopId);
    }

    private void ShowInfoPreview(DataShop mallInfo)
    {
        // This cell's transform is the popup anchor.
        GameManager.DynamicWin.ShowPopInfoModule(mallInfo.itemBase,transform);
    }

    private void CloseInfoTip()
    {
        GameManager.DynamicWin.CloseInfoPopModule();
    }
}
