/*
 * Shows the state of an owned VIP package: its title, remaining days, a claim button or an
 * already-claimed marker, today's and next rewards, and the package avatar and background. The buy
 * buttons start a payment through BuyVip, and the claim button sends a gain request with the
 * package id. Super VIP packages hide the days counter and the top buy button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ActivityVipAlreadyPanel : ActivityPanelBase
{
    public UnityEngine.UI.Text title;
    public Text leftDays;
    public SingleUIResponse buyBtn;

    public SingleUIResponse gainBtn;
    public GameObject alreadyGainBtn;
    public Text noItemText;
    public SingleUIResponse bottomBuyBtn;

    public ItemsGrid currentItems;
    public ItemsGrid nextItems;

    public ActivityPackagePanel packagPanel;

    public void Refresh(ActivityVipInfo info)
    {
        ActivityVipInfo cacheInfo = info;
        Open();
        DataPackage dp = info.GetPackage();
        title.text = ExtensionFunction.GetLanguage(dp.title);

        ExtensionFunction.Visible(leftDays, dp.packageUIType != PackageUIType.SuperVip);
        ExtensionFunction.Visible(buyBtn, dp.packageUIType != PackageUIType.SuperVip);

        leftDays.text = string.Format(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("activity_tip4")), info.leftDays);

        noItemText.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("welfare_vip_2"));
        buyBtn.ResetEvent(delegate { BuyVip(cacheInfo); }, EventTriggerType.PointerClick);
        bottomBuyBtn.ResetEvent(delegate { BuyVip(cacheInfo); }, EventTriggerType.PointerClick);

        // Exactly one of the claim button and the already-claimed marker shows, and CanGain picks
        // which.
        ExtensionFunction.Visible(gainBtn, info.CanGain());
        ExtensionFunction.Visible(alreadyGainBtn, !info.CanGain());
        gainBtn.ResetEvent(delegate { Message_SystemActivity.SendVipGain(cacheInfo.id); }, EventTriggerType.PointerClick);
        // Both grids get the same reward list, so the next-day preview matches today's rewards.
        List<RewardLocalBase> rwds = ExtensionFunction.ToLocalBaseList(BpUtil.GetRewardItem(dp.uiReward));
        currentItems.CreateRwds(rwds, true);
        nextItems.CreateRwds(rwds, true);

        // With more than one day left, for example leftDays 3, the next rewards show. At 1 or
        // fewer, the bottom buy button and the no-item text show instead.
        bool isLast = info.leftDays > 1;
        ExtensionFunction.Visible(nextItems, isLast);
        ExtensionFunction.Visible(bottomBuyBtn, !isLast);
        ExtensionFunction.Visible(noItemText, !isLast);

        packagPanel.ShowAvAction(dp);
        packagPanel.ShowBgImg(dp.bg_image_url);
    }

    void BuyVip(ActivityVipInfo info)
    {
        // Sets the manager's popOthWin flag before the payment message goes out.
        SystemActivityManager.getInstance().popOthWin = true;
        Message_Pay.SendRMBPayMsg(null, info.productCode, info.GetPackage().price, info.diamond, 0, 0, string.Empty);
    }
}
