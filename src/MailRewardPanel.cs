/*
 * Shows one system mail in a popup, taking the mail from the popup parameter, marking it read and
 * filling title and body. Notice mails get a text body and a button that just closes; other mails
 * show reward icons and a button that sends the reward claim for this mail. While open the plain
 * back button is hidden, and closing shows it again.
 */
using UnityEngine;
using UnityEngine.UI;
using AppCallGameEnum;

public class MailRewardPanel : UIScriptBase {

    [SerializeField]
    public Text NoticeContentText, RwdContentText, TitleText, BtnText;
    
    [SerializeField]
    public SingleUIResponse acceptBtn,closeBtn;

    [SerializeField]
    public ItemsGrid items;

    protected override void CloseOnRender()
    {
        GameManager.PopWin.ShowBackBtn();
        base.CloseOnRender();
    }

    protected override void ImplentOnRender()
    {
        GameManager.PopWin.CloseBackBtn();

        closeBtn.ResetEvent (() => 
        {
            LuaCavManager.PopCavNode(UIRootType.PopMailDetail);
        });

        GameManager.PopWin.ShowForwardBackBtn();

        // The popup parameter must be a MailSystemInfo; otherwise info is null and Init fails on
        // its first line.
        MailSystemInfo info = GetPara() as MailSystemInfo;
        base.ImplentOnRender();
        Init(info);
    }

    // 初始化界面数据
    public void Init(MailSystemInfo info)
    {
        info.SetReadState();

        MailSystemInfo cache = info;

        TitleText.text = info.Title;
        string eventText = string.Empty;
        // Param holds format arguments for Content, e.g. Content "{0} gold" with Param ["50"]
        // gives "50 gold"; without params Content is used as is.
        if (info.Param.Length > 0)
        {
            eventText = string.Format(info.Content, info.Param);
        }
        else
        {
            eventText = info.Content;
        }

        //公告类型
        if (info.SystemMailType == SystemMailType.Notice)
        {
            BtnText.text = ExtensionFunction.GetLanguage("mission_tip_8");
            ExtensionFunction.Visible(NoticeContentText, true);
            ExtensionFunction.Visible(RwdContentText, false);
            NoticeContentText.text = eventText;
            acceptBtn.ResetEvent(() =>
            {
                LuaCavManager.PopCavNode(UIRootType.PopMailDetail);
            });
        }
        else
        {
            ExtensionFunction.Visible(NoticeContentText, false);
            ExtensionFunction.Visible(RwdContentText, true);

            items.CreateRwds(info.GetRewardList());
           
            BtnText.text = ExtensionFunction.GetLanguage("mission_tip_17");
            RwdContentText.text = eventText;

            acceptBtn.ResetEvent(() =>
            {
                Message_Mail.GainSystemMailReward(cache);
            });
        }
    }
}
