/*
 * The main-screen background holds two child panels. When it renders, it shows the animation panel
 * while a rookie guide is active and the main panel otherwise. Its public methods mostly forward
 * to whichever panel owns the element.
 */
using UnityEngine;

public class BackgroundView : UIScriptBase
{
    [SerializeField] private BgAniPanel bgAniPanel;
    [SerializeField] private BgMainPanel bgMainPanel;

    /// <summary>
    /// The member order sets the module index passed to OnModuleToggle: AniPanel is 0 and Main is
    /// 1.
    /// </summary>
    private enum PanelType
    {
        AniPanel,
        Main
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        bool isRookieGuide = RookieGuideManager.Instance.HasGuide();
        // Touch is enabled only when no guide is running. During a guide the flag is left
        // unchanged.
        if (!isRookieGuide)
        {
            GameManager.touchValid = true;
        }

        ChangePanel(isRookieGuide ? PanelType.AniPanel : PanelType.Main);
        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        // The GSD window is cancelled and the home boss animation closed before the base close
        // runs.
        BpBridge.getInstance().GSDCancelWindow();
        CloseHomeBoss();
        base.CloseOnRender();
    }
    
    protected override void OnUpdata(int param = 0)
    {
        base.OnUpdata(param);
    }

    private void ChangePanel(PanelType type)
    {
        OnModuleToggle((int) type, false);
        if (type == PanelType.Main)
        {
            MainScene.getInstance().ChangeToCenter();
        }
        else
        {
            LuaCavManager.TopBar.HideTopBarExcludeBack();
        }
    }

    /// <summary>
    /// 显示背景免费钻石图标
    /// </summary>
    public void CheckFreeDiamond()
    {
        bgMainPanel.CheckFreeDiamond();
    }

    /// <summary>
    /// 检查免费体力
    /// </summary>
    public void CheckFreeAp()
    {
        bgMainPanel.CheckFreeAp();
    }

    public void HideBigDiamond()
    {
        bgMainPanel.HideBigDiamond();
    }

    public void HideFreeAp()
    {
        bgMainPanel.HideFreeAp();
    }

    public void UpdatePlayerName()
    {
        bgMainPanel.UpdatePlayerName();
    }

    public void UpdatePlayerIcon()
    {
        bgMainPanel.UpdatePlayerIcon();
    }

    public void ShowNewForum()
    {
        bgMainPanel.ShowNewForum();
    }

    public void BgRedPointRefresh()
    {
        // Only this method and ShowHomeBtnAnim check bgMainPanel before use; the other forwarders
        // assume it is assigned.
        if(bgMainPanel)
        {
            bgMainPanel.RefreshBgRedPoint();
        }
    }

    public void ShowHomeBtnAnim(bool flag)
    {
        if (bgMainPanel)
        {
            bgMainPanel.ShowHomeBtnAnim(flag);
        }
    }

    public void ShowGuideBtn()
    {
        bgAniPanel.ShowGuideBtn();
    }

    public void ChangeName()
    {
        // Renaming reuses the create-player screen: its node is pushed first, then its dialog and
        // guide-loop actions are started.
        LuaCavManager.PushCavNode(UIRootType.CreatePlayer);
        UICreatePlayer.getInstance().ShowDialogAction(1000, string.Empty, 2);
        UICreatePlayer.getInstance().ShowGuideLoopAction("RandomAction2", 2.0f);
    }
    
    public void CloseHomeBoss()
    {
        bgMainPanel.CloseHomeBossAni();
    }
}
