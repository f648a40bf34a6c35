/*
 * Drives the privilege gift panel with three tabs: registration, grow-up and daily. ChangePanel
 * hides both layers, shows the one for the chosen tab, fills it from config data and remembers the
 * tab in curType, so rendering and updates redraw the same tab. The shared reward button looks up
 * the current tab's data at click time and sends its id.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class QQGiftView : UIScriptBase
{
    public GameObject oneLayer;
    public GameObject growUpLayer;

    public Text oneLayerContent;
    public ItemsGrid GrowItemsGrid;
    public ItemsGrid OneRwdGrid;

    public SingleUIResponse rwdBtn;
    public GameObject alreadyBtn;

    public List<UIToggleSelect> toggles = new List<UIToggleSelect>();

    private TencentPrivilegeType curType;
    protected override void Awake()
    {
        // toggles must hold at least three entries, bound in registration, grow-up, daily order.
        toggles[0].ResetClickEvent(() => { ChangePanel(TencentPrivilegeType.Regis); });
        toggles[1].ResetClickEvent(() => { ChangePanel(TencentPrivilegeType.GrowUp); });
        toggles[2].ResetClickEvent(() => { ChangePanel(TencentPrivilegeType.Daily); });

        rwdBtn.AddEvent(() => {
            DataTencentPrivilege tmpData = SingletonBase<ConfigDataModel>.getInstance().GetTencentPrivilegeOneData(curType);
            // Nothing is sent when the current tab has no single-entry data.
            if (tmpData != null)
            {
                Message_QQGift.SendGetGift(tmpData.tencentPrivilegeId);
            }
        }, UIEventType.Click);
        
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        // Reopening shows the tab that was active last time, since curType persists across
        // renders.
        ChangePanel(curType);
        
        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        base.CloseOnRender();
    }

    protected override void OnUpdata(int param)
    {
        ChangePanel(curType);
        base.OnUpdata(0);
    }

    void ChangePanel(TencentPrivilegeType type)
    {
        DataTencentPrivilege nowData = SingletonBase<ConfigDataModel>.getInstance().GetTencentPrivilegeOneData(type);
        growUpLayer.Visible(false);
        oneLayer.Visible(false);
        switch (type)
        {
            case TencentPrivilegeType.Regis:
                this.oneLayer.Visible();
                this.oneLayerContent.text = "qq_privilege_8".GetLanguage();
                // canGet chooses between the claim button and the already-claimed marker.
                SetBtnState(nowData.canGet);
                DataTencentPrivilege data_regis = SingletonBase<ConfigDataModel>.getInstance().GetTencentPrivilegeOneData(TencentPrivilegeType.Regis);
                OneRwdGrid.CreateRwds(data_regis.RwdItems.ToLocalBaseList());
                break;
            case TencentPrivilegeType.GrowUp:
                this.growUpLayer.Visible();
                RefreshGrowUpItem();
                break;
            case TencentPrivilegeType.Daily:
                oneLayer.Visible();
                oneLayerContent.text = "qq_privilege_10".GetLanguage();
                SetBtnState(nowData.canGet);
                DataTencentPrivilege data_daily = SingletonBase<ConfigDataModel>.getInstance().GetTencentPrivilegeOneData(TencentPrivilegeType.Daily);
                OneRwdGrid.CreateRwds(data_daily.RwdItems.ToLocalBaseList());
                break;
            default:
                break;
        }
        curType = type;
    }

    void RefreshGrowUpItem()
    {
        List<DataTencentPrivilege> growUpList = SingletonBase<ConfigDataModel>.getInstance().GetTencentPrivilegeGrowUpList();
        // Only the list length is passed to the grid, so each grid item must fetch its own entry
        // by index, as QQGiftGrowItem.Init(int) does from this same list.
        GrowItemsGrid.NoInfoCreate(growUpList.Count, true);
    }

    void SetBtnState(bool b)
    {
        rwdBtn.Visible(b);
        alreadyBtn.Visible(!b);
    }
}
