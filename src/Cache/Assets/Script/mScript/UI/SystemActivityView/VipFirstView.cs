/*
 * Shows a VIP purchase panel with two discounted packages. Awake wires the close button and
 * requests VIP info of kind 1. When OnUpdata is called with 1 or 2, showItem fills one package's
 * reward grid, price texts and buy button from the package held in SystemActivityManager at that
 * moment. Filling kind 1 starts a coroutine that requests kind 2, so the packages are filled one
 * after the other. The background image is downloaded each time the view renders.
 */
using Message;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class VipFirstView : UIScriptBase
{
    public Image bgImg;

    public SingleUIResponse buyBtn1;
    public SingleUIResponse buyBtn2;

    public ItemsGrid rwdItemsWithTitle1;
    public ItemsGrid rwdItemsWithTitle2;

    public Text originPrice1; //原价
    public Text price1; //打折价
    public Text originPrice2;
    public Text price2;

    public SingleUIResponse CloseBtn;

    SystemActivityManager mgr
    {
        get { return SystemActivityManager.getInstance(); }
    }

    /// <summary>
    /// Type 1 fills the widgets suffixed 2 and type 2 fills those suffixed 1; any other value does
    /// nothing. Both branches read mgr.curVipInfo at call time, so it must already hold the package
    /// for the matching request.
    /// </summary>
    void showItem(int type)
    {
        if (type == 1)
        {
            DataPackage data = mgr.curVipInfo.GetPackage();
            rwdItemsWithTitle2.CreateRwds(BpUtil.GetRewardItem(data.uiReward).ToLocalBaseList(),true);

            originPrice2.text = ExtensionFunction.GetLanguage("VIP1_original_price").ReplaceSymbol();
            price2.text = string.Format(ExtensionFunction.GetLanguage("discount_price").ReplaceSymbol(), data.price);

            buyBtn2.ResetEvent(() =>
            {
                // The fourth argument is price times ten truncated to int, e.g. a price of 6 gives
                // 60.
                Message_Pay.SendRMBPayMsg(null, data.payProductCode, data.price, (int)(data.price * 10), 0, 0, string.Empty);
            }, EventTriggerType.PointerClick);

            // The kind 2 request is chained here, after the kind 1 package is displayed, so the
            // second package is only requested once the first has been shown.
            StartCoroutine(SendMonth());


        }
        else if (type == 2)
        {
            DataPackage data = mgr.curVipInfo.GetPackage();
            rwdItemsWithTitle1.CreateRwds(BpUtil.GetRewardItem(data.uiReward).ToLocalBaseList(), true);

            originPrice1.text = ExtensionFunction.GetLanguage("VIP2_original_price").ReplaceSymbol();
            price1.text = string.Format(ExtensionFunction.GetLanguage("discount_price").ReplaceSymbol(), data.price);

            buyBtn1.ResetEvent(() =>
            {
                Message_Pay.SendRMBPayMsg(null, data.payProductCode, data.price, (int)(data.price * 10), 0, 0, string.Empty);
            }, EventTriggerType.PointerClick);
        }
    }   

    void showBg()
    {
        // The image is made visible but fully transparent, and is faded in only when the download
        // callback fires. It is cached under the activity picture folder using the URL's file
        // name.
        bgImg.Visible(true);
        bgImg.SetFade(0);
        string url = "http://images.example/games/ltkp/vip1.jpg";
        WWWImageManager.getInstance().DownloadImg(bgImg, url, GlobalConstant.ACTIVITY_PIC_FOLDER + url.GetFileName(), () =>
        {
            bgImg.SetFade(1);
        });
    }


    protected override void Awake()
    {
        CloseBtn.AddEvent(() =>
        {
            LuaCavManager.PopCavNode(UIRootType.VipFirstView, null);
        }, EventTriggerType.PointerClick);
        // Requests kind 1 on open; the pricing follows discount rules, so the current state can
        // only be fetched by opening the view.
        Message_SystemActivity.SendVipInfo(1); //按规则打折，只能点开界面获取当前状态
        base.Awake();

    }

    IEnumerator SendMonth()
    {
        // The short wait and end-of-frame yield put the kind 2 request in a later frame than the
        // kind 1 handling that started it.
        yield return new WaitForSeconds(0.01f);
        yield return new WaitForEndOfFrame();
        Message_SystemActivity.SendVipInfo(2);
    }

    protected override void ImplentOnRender()
    {
        // The back button is hidden while this view is shown and restored in CloseOnRender.
        GameManager.PopWin.CloseBackBtn();
        base.ImplentOnRender();
        showBg();

    }

    protected override void CloseOnRender()
    {
        GameManager.PopWin.ShowBackBtn();
        base.CloseOnRender();
    }

    protected override void OnUpdata(int param)
    {
        showItem(param);
    }
}
