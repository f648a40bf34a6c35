/*
 * Shows one grow-up privilege reward. Init(int) picks the entry at its grid index from the config
 * grow-up list, stores it, shows the background for its state, formats the target level into the
 * title and fills the reward grid. The button then requests that entry's gift by id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class QQGiftGrowItem:UIItemsBase
{
    public Text chapterText;
    public Image levelIcon;
    public GameObject alreadyBg;
    public GameObject rewardBg;
    public GameObject normalBg;
    public ItemsGrid rewardsGrid;
    public SingleUIResponse rwdBtn;
    private  DataTencentPrivilege tmpData;
    void Awake()
    {
        // tmpData is read at click time, so the request uses whichever entry Init stored last.
        rwdBtn.AddEvent(() => { Message_QQGift.SendGetGift(tmpData.tencentPrivilegeId); }, UIEventType.Click);
    }

    public override void Init(int index)
    {
        List<DataTencentPrivilege> growUpList = SingletonBase<ConfigDataModel>.getInstance().GetTencentPrivilegeGrowUpList();
        Init(growUpList[index]);
        base.Init(index);
    }

    public void Init(DataTencentPrivilege data)
    {
        tmpData = data;
        ChangeState(data.state);

        int needLv = data.tencentPrivilegeTarget;
        chapterText.text = string.Format("qq_privilege_11".GetLanguage(),needLv);
        rewardsGrid.CreateRwds(data.RwdItems.ToLocalBaseList());
    }

    public void ChangeState(DataTencentPrivilege.State state)
    {
        // All three backgrounds are hidden first so exactly one is visible afterwards; any state
        // other than Already or CanRcv shows normalBg.
        alreadyBg.Visible(false);
        rewardBg.Visible(false);
        normalBg.Visible(false);
        if (state == DataTencentPrivilege.State.Already)
        {
            alreadyBg.Visible();
        }
        else if (state == DataTencentPrivilege.State.CanRcv)
        {
            rewardBg.Visible();
        }
        else
        {
            normalBg.Visible();
        }
    }
}
