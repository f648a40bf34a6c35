/*
 * Top bar showing the player's currencies and stamina, with buttons into store pages and a back
 * button. OnUpdata pulls gold, diamond, badge and stamina from GameManager._Player when one
 * exists, and it runs on render and whenever ShowTopBar is called. The remaining public methods
 * let other screens show or hide the bar, its back button and its effects, or replace the back
 * button's handler.
 */
using UnityEngine;


public class TopBarView : UIScriptBase
{
    public GameObject topBarGo;

    public SingleUIResponse btnBack;

    public SingleUIResponse btnActionPoint;
    public SingleUIResponse btnGold;
    public SingleUIResponse btnDiamond;
    public SingleUIResponse btnBadge;

    public GameObject effectActionPoint;
    public GameObject effectGold;
    public GameObject effectDiamond;
    public GameObject effectBadge;

    public UnityEngine.UI.Text lbApCountDown;
    public UnityEngine.UI.Text lbActionPoint;
    public UnityEngine.UI.Text lbGold;
    public UnityEngine.UI.Text lbDiamond;
    public UnityEngine.UI.Text lbBadge;

    private void Start()
    {
        // Handlers are attached in Start, which Unity runs before the object's first Update rather
        // than at creation.
        btnBack.AddEvent(OnBtnBackClick, UIEventType.Click);
        btnActionPoint.AddEvent(OnBtnActionPointClick, UIEventType.Click);
        btnGold.AddEvent(OnBtnGoldClick, UIEventType.Click);
        btnDiamond.AddEvent(OnBtnDiamondClick, UIEventType.Click);
        btnBadge.AddEvent(OnBtnBadgeClick, UIEventType.Click);
    }

    protected override void ImplentOnRender()
    {
        OnUpdata(0);
        base.ImplentOnRender();
    }

    protected override void OnUpdata(int param)
    {
        PlayerManager player = GameManager._Player;
        // With no player yet, the labels keep whatever they showed before.
        if (player != null)
        {
            lbGold.text = player.GetGold().ToString();
            lbDiamond.text = player.GetDiamond().ToString();
            lbBadge.text = player.GetBadge().ToString();

            //体力
            ShowActionPointTime(player.GetStamina());
        }
        base.OnUpdata(0);
    }

    //显示体力时间
    public void ShowActionPointTime(StaminaInfo apInfo)
    {
        // Skipped while the bar's own object is inactive, leaving the labels unchanged.
        if (!this.gameObject.activeSelf) return;

        lbActionPoint.text = apInfo.NowPoint.ToString();

        // The countdown shows only while stamina is below its cap; for example, 80 of 100 shows
        // the recovery text and 100 of 100 hides it.
        if (apInfo.NowPoint < apInfo.MaxPoint)
        {
            lbApCountDown.gameObject.SetActive(true);
            lbApCountDown.text = apInfo.RecoverTransforStr;
        }
        else
        {
            lbApCountDown.gameObject.SetActive(false);
        }
    }

    //设置返回按钮响应方法
    public void SetBtnBackAction(UnityEngine.Events.UnityAction action)
    {
        // Replaces the back button's click handler; ResetBtnBackAction puts the default handler
        // back.
        btnBack.ResetEvent(action);
    }
    //设置为默认返回按钮响应方法
    public void ResetBtnBackAction()
    {
        SetBtnBackAction(OnBtnBackClick);
    }
    //显示返回按钮
    public void ShowBtnBack()
    {
        btnBack.gameObject.SetActive(true);
    }
    //隐藏返回按钮
    public void HideBtnBack()
    {
        btnBack.gameObject.SetActive(false);
    }
    //显示上空
    public void ShowTopBar()
    {
        this.gameObject.SetActive(true);
        topBarGo.SetActive(true);
        ShowBtnBack();
        // Refreshes the values because they may have changed while the bar was hidden.
        OnUpdata(0);
    }
    //隐藏上空
    public void HideTopBar()
    {
    }
    //真正的隐藏上空
    public void HideTopBarReal()
    {
        // Deactivating the whole object also stops ShowActionPointTime from updating labels until
        // ShowTopBar runs again.
        this.gameObject.SetActive(false);
    }
    //隐藏上空，不包括返回按钮
    public void HideTopBarExcludeBack()
    {
        topBarGo.SetActive(false);
    }
    //只显示返回按钮
    public void ShowTopBarBackOnly()
    {
        topBarGo.SetActive(false);
        btnBack.gameObject.SetActive(true);
    }
    //隐藏上空特效
    public void HideTopBarEffect()
    {
        effectActionPoint.gameObject.SetActive(false);
        effectGold.gameObject.SetActive(false);
        effectDiamond.gameObject.SetActive(false);
        effectBadge.gameObject.SetActive(false);
    }
    //显示上空特效
    public void ShowTopBarEffect()
    {
        effectActionPoint.gameObject.SetActive(true);
        effectGold.gameObject.SetActive(true);
        effectDiamond.gameObject.SetActive(true);
        effectBadge.gameObject.SetActive(true);
    }



    private void OnBtnBackClick()
    {
        LuaCavManager.PopCavNode(1);
    }

    private void OnBtnActionPointClick()
    {
        // When IsQuaveLorAppReview is true, the stamina and gold buttons both lead to the same
        // page as the diamond button instead of their own.
        if (GameManager.IsQuaveLorAppReview())
        {
            GameManager.getInstance().currentStorePageType = StorePageType.Diamond;
            GameHomeland.Ghl.OnStoreEnter(3);
        }
        else
        {
            GameManager.getInstance().currentStorePageType = StorePageType.Stamina;
            GameHomeland.Ghl.OnStoreEnter(1);
        }
    }

    private void OnBtnGoldClick()
    {
        if (GameManager.IsQuaveLorAppReview())
        {
            GameManager.getInstance().currentStorePageType = StorePageType.Diamond;
            GameHomeland.Ghl.OnStoreEnter(3);
        }
        else
        {
            GameManager.getInstance().currentStorePageType = StorePageType.Gold;
            GameHomeland.Ghl.OnStoreEnter(2);
        }
    }

    private void OnBtnDiamondClick()
    {
        // Each store button sets currentStorePageType before calling OnStoreEnter with the number
        // paired with that page type in these handlers.
        GameManager.getInstance().currentStorePageType = StorePageType.Diamond;
        GameHomeland.Ghl.OnStoreEnter(3);
    }

    private void OnBtnBadgeClick()
    {
        GameManager.getInstance().currentStorePageType = StorePageType.Badge;
        GameHomeland.Ghl.OnStoreEnter(5);
    }
}
