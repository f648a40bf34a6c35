/*
 * Drives the mail popup: four tabs switch MailManagerNew between the Apply, Gift, System and
 * Unlock lists, and the view redraws from the manager's current type. Rendering lays out the panel
 * for that type, rebuilds the list with one row per mail, marks the current tab and refreshes
 * counts and unread badges. OnUpdata either rebuilds or only refreshes visible rows, and closing
 * hides the back button, resets the manager and sends the read mail list.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// New邮件界面
/// 废弃原有邮件界面表格生成方式，使用新表格生成
/// </summary>
public class MailNewView : UIScriptBase
{
    [SerializeField]
    public UIToggleItem[] tabs;

    [SerializeField]
    public Text noMailText;

    [SerializeField]
    public GameObject mailCountIcon;
    [SerializeField]
    public Text mailCountNum;
    [SerializeField]
    public Text giftNumberInDay, giftNumber;
    [SerializeField]
    public Text systemMailTip;

    [SerializeField]
	public SingleUIResponse allIgnoreBtn,allAgreeBtn;
    [SerializeField]
    public Text allAgreeText;
    
    [SerializeField]
    public LoopItemsGrid items;

    [SerializeField]
	public SingleUIResponse black;
    
    // 当前显示的列表类型
    MailListType curType
    {
        get
        {
            return mg.GetCurrentType();
        }
    }

    // 邮件管理类
    MailManagerNew mg
    {
        get
        {
            return SingletonBase<MailManagerNew>.getInstance();
        }
    }


    protected override void Awake()
    {
        black.ResetEvent(() =>
        {
            LuaCavManager.PopCavNode(UIRootType.PopMail);
        });

        // Tab order 0 to 3 is Apply, Gift, System, Unlock; RefershNum's unread array uses the same
        // order, so tabs needs at least four entries here and at most four there.
        tabs[0].ResetEvent(() => { mg.ChangePanel(MailListType.Apply); });
        tabs[1].ResetEvent(() => { mg.ChangePanel(MailListType.Gift); });
        tabs[2].ResetEvent(() => { mg.ChangePanel(MailListType.System); });
        tabs[3].ResetEvent(() => { mg.ChangePanel(MailListType.Unlock); });

        tabs[0].SetBtnText(ExtensionFunction.GetLanguage("tip_new_friend"));
        tabs[1].SetBtnText(ExtensionFunction.GetLanguage("tip_friend_gift"));
        tabs[2].SetBtnText(ExtensionFunction.GetLanguage("tip_system_notice"));
        tabs[3].SetBtnText(ExtensionFunction.GetLanguage("tip_star_request"));


        allAgreeBtn.ResetEvent(() =>
        {
            mg.SendMailAll(MailOpType.AllAgree);
        });
        //忽略全部
        allIgnoreBtn.ResetEvent(() =>
        {
            mg.SendMailAll(MailOpType.AllIgnore);
        });

        noMailText.text = ExtensionFunction.GetLanguage("tip_NoMail");
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        ResetPanel();
        ExtensionFunction.choseOne(tabs, curType.ToIndex(), false);
        RefershNum();

        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        GameManager.PopWin.CloseBackBtn();
        mg.ResetInitState();
        mg.SendReadMailList();
        base.CloseOnRender();
    }

    protected override void OnUpdata(int param = 0)
    {
        // Param 1 redoes layout and list length; any other value only refreshes the rows already
        // shown.
        if (param == 1)
        {
            ResetPanel();
        }
        else
        {
            items.RefreshCurrent();
        }

        RefershNum();

        base.OnUpdata(param);
    }


    // 根据当前标签类型改变面板
    private void ChangePanel()
    {
        bool isgift = curType == MailListType.Gift;
        bool isSystem = curType == MailListType.System;

        if (isSystem)
        {
            allAgreeText.text = ExtensionFunction.GetLanguage("btn_all_get");
        }
        else
        {
            allAgreeText.text = ExtensionFunction.GetLanguage("btn_all_agree");
        }
        //礼物信息与邮件信息的布局位置一致使用同一个panel
        ExtensionFunction.Visible(mailCountIcon, !isgift);
        ExtensionFunction.Visible(giftNumberInDay, isgift);
        ExtensionFunction.Visible(giftNumber, isgift);
        ExtensionFunction.Visible(systemMailTip, isSystem);

        // On the System tab ignore-all is hidden and the remaining button uses the btn_all_get
        // label.
        ExtensionFunction.Visible(allIgnoreBtn, !isSystem);

        ExtensionFunction.Visible(noMailText, !mg.HasMail(curType));
    }
    // 刷新数字
    private void RefershNum()
    {
        giftNumber.text = "x" + mg.GetGainNumberInDay();
        mailCountNum.text = "x" + mg.GetMailCount(curType);
        //当前有未读邮件的类型
        int[] hasUnReadTypeNum = new int[]{
            mg.GetMailNoReadNum(MailListType.Apply),
            mg.GetMailNoReadNum(MailListType.Gift),
            mg.GetMailNoReadNum(MailListType.System),
            mg.GetMailNoReadNum(MailListType.Unlock),
        };

        for (int i = 0; i < tabs.Length; i++)
        {
            var res = tabs[i];
            // Each tab needs a bg child with an apply remind child; the badge shows when that
            // type's unread count is above zero, e.g. counts 0, 2, 0, 1 light the Gift and Unlock
            // tabs.
            Transform tag = res.transform.FindChild("bg").FindChild("apply remind");

            ExtensionFunction.Visible(tag,hasUnReadTypeNum[i] > 0);
        }
    }

    //重新布局
    private void ResetPanel()
    {
        ChangePanel();

        items.Create(mg.GetListCount(curType));
    }
}
