// Game class missing from the first commit: the home screen's main panel (BackgroundView's module for a player past
// the rookie guide): the player's icon and name, the free diamond and free stamina ad buttons, the forum mark, the
// flying home boss and the home buttons with their red points.
using UnityEngine;

public class BgMainPanel : UIScriptModule
{
    public UIPlayerIconItem playerIcon;
    public GameObject bigDiamond;               // GameHomeland.OnHomeFreeDiamondEnter, ad type 1
    public GameObject freeAp;                   // GameHomeland.OnHomeFreeApEnter, ad type 4
    public GameObject newForum;
    public GameObject homeBossAni;
    public SystemOpenEventType[] redPointSystems;
    public GameObject[] redPoints;              // one per entry of redPointSystems
    public SingleUIResponse btnRank;            // GameHomeland.OnRankEnter
    public SingleUIResponse btnMall;            // GameHomeland.OnMallEnter
    public SingleUIResponse btnFirstRecharge;   // GameHomeland.OnFirstRecharge

    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);
        btnRank.ResetEvent(GameHomeland.Ghl.OnRankEnter);
        btnMall.ResetEvent(GameHomeland.Ghl.OnMallEnter);
        btnFirstRecharge.ResetEvent(GameHomeland.Ghl.OnFirstRecharge);
        UpdatePlayerName();
        UpdatePlayerIcon();
        CheckFreeDiamond();
        CheckFreeAp();
        RefreshBgRedPoint();
    }

    public void UpdatePlayerName()
    {
        playerIcon.UpdatePlayerName();
    }

    public void UpdatePlayerIcon()
    {
        playerIcon.UpdatePlayerIcon();
    }

    public void CheckFreeDiamond()
    {
        bigDiamond.Visible(BpBridge.getInstance().isAdReady(1));
    }

    public void CheckFreeAp()
    {
        freeAp.Visible(BpBridge.getInstance().isAdReady(4));
    }

    public void HideBigDiamond()
    {
        bigDiamond.Visible(false);
    }

    public void HideFreeAp()
    {
        freeAp.Visible(false);
    }

    public void ShowNewForum()
    {
        newForum.Visible(true);
    }

    public void CloseHomeBossAni()
    {
        homeBossAni.Visible(false);
    }

    public void RefreshBgRedPoint()
    {
        for (int i = 0; i < redPoints.Length && i < redPointSystems.Length; i++)
            redPoints[i].Visible(NewStatusManager.GetMainIconNewStatus((int)redPointSystems[i]));
    }

    // The home buttons come back when the home camera returns to the centre; with the animation when it was away.
    public void ShowHomeBtnAnim(bool flag)
    {
        if (flag)
            ShowButtonEffect(0f);
        else
            SetButtonToNormal();
    }
}
