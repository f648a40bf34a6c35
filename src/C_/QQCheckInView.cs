/*
 * Rebuilds the check-in panel each time it renders or receives an update. It asks the daily grid
 * for seven entries, fills three one-time reward rows, and picks between the claim and
 * already-claimed buttons for the current daily level. That level is QQBP's TmpQQCheckInVipLv,
 * which is used both for the lookup and as the argument of the claim message.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using UnityEngine.Events;

public class QQCheckInView : UIScriptBase
{
    public List<BlueVipDailyItem> oneceItems = new List<BlueVipDailyItem>();
    public ItemsGrid dailyGrid;
    public SingleUIResponse rewardCurrentBtn;
    public GameObject currentAlreadyBtn;
    public SingleUIResponse wwwBtn;
    
    protected override void Awake()
    {
        rewardCurrentBtn.AddEvent(() => { Message_QQCheckIn.PullRwd(QQBP.getInstance().TmpQQCheckInVipLv); }, UIEventType.Click);

        wwwBtn.AddEvent(() => Application.OpenURL("http://gamevip.qq.com/index.shtml?ADTAG=VIP.WEB.LTKP"), UIEventType.Click);

        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        Init();
        base.ImplentOnRender();
    }

    void Init()
    {
        dailyGrid.NoInfoCreate(7, true);

        DataVipTencentReward onece_luxe = SingletonBase<ConfigDataModel>.getInstance().GetTencentDataByType(DataVipTencentReward.TencentRwdType.Luxe);
        DataVipTencentReward onece_year = SingletonBase<ConfigDataModel>.getInstance().GetTencentDataByType(DataVipTencentReward.TencentRwdType.Annual);
        DataVipTencentReward ocece = SingletonBase<ConfigDataModel>.getInstance().GetTencentDataByType(DataVipTencentReward.TencentRwdType.Onece);

        // oneceItems needs at least three rows, filled in luxe, annual, one-time order.
        oneceItems[0].SetOneceContent(onece_luxe);
        oneceItems[1].SetOneceContent(onece_year);
        oneceItems[2].SetOneceContent(ocece);

        DataVipTencentReward daily = SingletonBase<ConfigDataModel>.getInstance().GetTencentDailyData(QQBP.getInstance().TmpQQCheckInVipLv);

        // Missing daily data counts as not claimable, so the already-claimed button shows instead.
        bool dailyCanGet = daily != null && daily.state != DataVipTencentReward.State.Already;
        rewardCurrentBtn.Visible(dailyCanGet);
        currentAlreadyBtn.Visible(!dailyCanGet);

    }

    protected override void CloseOnRender()
    {
        base.CloseOnRender();
    }

    /// <summary>
    /// Rebuilding on every update keeps the buttons and rows in step with the latest reward states.
    /// </summary>
    protected override void OnUpdata(int param)
    {
        Init();
        base.OnUpdata(0);
    }
}
