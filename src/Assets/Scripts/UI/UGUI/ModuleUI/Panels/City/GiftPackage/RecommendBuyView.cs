/*
 * Shows a recommended gift package popup in one of two layouts and logs that it appeared. On
 * render the parameter is either a package id looked up in the config data or a DataPackage
 * itself. ShowPanel then picks the small layout, which Init fills and which gets a buy button, or
 * the big ActivityPackagePanel, whose 3D avatar a coroutine shows once the view is rendering. The
 * waitRender handle is shared by render, close and the big layout, and each of them stops any
 * running wait before going on, so only one avatar wait runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RecommendBuyView : UIScriptBase {
    [Header("商品折扣绑定")]
    public Image buyType;
    public GameObject rmb;
    public Text buyCost;
    public GameObject discountParent;
    public Text discount;

    [Header("背景点击按钮")]
    public SingleUIResponse black;

    #region 界面结构绑定
    public ActivityPackagePanel bigPanel;
    public GameObject smallPanel;
    #endregion

    public Text title;
    public Text content;

    public ItemsGrid rwdGrid;

    public SingleUIResponse buyBtn;
    public SingleUIResponse backBtn;
    private Coroutine waitRender;
    /// <summary>
    /// True until the first big-layout show after this component is created; only that first show
    /// waits an extra 0.35 seconds before the avatar appears.
    /// </summary>
    private bool firstInit = true;

    protected override void Awake() {
        // The dimmed background and the back button both close the popup by popping the
        // RecommendPackage node; both handlers are set before base.Awake runs.
        black.ResetEvent(
            delegate
            {
                LuaCavManager.PopCavNode(UIRootType.RecommendPackage);
            }, EventTriggerType.PointerClick
        );

        backBtn.ResetEvent(
           delegate
           {
               LuaCavManager.PopCavNode(UIRootType.RecommendPackage);
           }, EventTriggerType.PointerClick
       );

        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        var p = GetPara();

        // With no parameter the popup keeps whatever it showed before and logs nothing.
        if (null == p)
        {
            return;
        }

        ExtensionFunction.StopCor(waitRender, this);

        GameManager.PopWin.CloseBackBtn();

        base.ImplentOnRender();

        DataPackage pack;

        // An int parameter is a package id resolved through ConfigDataModel; any other parameter
        // is taken as a DataPackage.
        if (p is int)
        {
            pack = SingletonBase<ConfigDataModel>.getInstance().GetPackage((int)p);
        }
        else
        {
            pack = GetPara() as DataPackage;
        }

        ShowPanel(pack);


        // The logged event name starts with a prefix chosen by game state: a fixed match prefix in
        // a fight, the current root name plus an underscore in the homeland, and nothing
        // otherwise. The package's localized title follows, and the package id is sent as the
        // value.
        string prefix = string.Empty;

        if (GameManager.CurrState == GameStateType.GameFight)
        {
            prefix = "比赛内_";
        }
        else if (GameManager.CurrState == GameStateType.Game_Homeland)
        {
            prefix = SingletonBase<GameManager>.getInstance().GetRootName(LuaCavManager.CurrType) + "_";
        }

        BpBridge.getInstance().DlogCustomEvent(prefix + "弹出礼包_" + pack.title.GetLanguage(), pack.packageId.ToString(), string.Empty, string.Empty);
    }

    protected override void CloseOnRender()
    {
        // Tears down what the big layout uses: the pending avatar wait, the pop-up avatar, the
        // pop-up UI 3D camera and the race 3D camera object.
        ExtensionFunction.StopCor(waitRender, this);
        UI3dModelManager.GetInstance().InactivePopUpRbtAv();
        GameManager.HomelandWin.CloseUI3DCamera(UICamera3DType.PopUI);
        bigPanel.raceCmr3d.Visible(false);

        base.CloseOnRender();
    }

    public void ShowPanel(DataPackage data)
    {
        if (data.packageUIType == PackageUIType.Small)
        {
            ShowSmallPanel(data);
        }
        else
        {
            ShowBigPanel(data);
        }     
    }

    public void ShowBigPanel(DataPackage data)
    {
        bigPanel.Visible(true);
        smallPanel.Visible(false);

        bigPanel.RefreshPanel(data);

        ExtensionFunction.StopCor(waitRender, this);
        waitRender = StartCoroutine(WaitRenderShowAv(data));
    }

    public void ShowSmallPanel(DataPackage data)
    {
        smallPanel.Visible(true);
        bigPanel.Visible(false);

        Init(data);
        // The small layout shows no avatar, so the pop-up UI 3D camera is closed here.
        GameManager.HomelandWin.CloseUI3DCamera(UICamera3DType.PopUI);

        // Rebinds the buy click to the package being shown now.
        buyBtn.ResetEvent(
            delegate
            {
                SingletonBase<SystemActivityManager>.getInstance().BuyPakcage(data);
            }, EventTriggerType.PointerClick
        );
    }

    protected override void OnUpdata(int param = 0)
    {
        base.OnUpdata(param);
    }

    IEnumerator WaitRenderShowAv(DataPackage data)
    {
        // Polls every 0.01 seconds until RenderView is true, then waits for the end of that frame
        // before asking the big panel to show the avatar for this package.
        while(true)
        {
            if (RenderView)
            {
                if (firstInit)
                {
                    firstInit = false;
                    yield return new WaitForSeconds(0.35f);
                }

                yield return new WaitForEndOfFrame();
                bigPanel.ShowAvAction(data);

                break;
            }

            yield return new WaitForSeconds(0.01f);
        }
    }

    public void Init(DataPackage dt)
    {
        title.text = ExtensionFunction.ReplaceSymbol(dt.title.GetLanguage());
        content.text = ExtensionFunction.ReplaceSymbol(dt.describe.GetLanguage());

        // A discount of 0 hides the discount badge, though its text is still set.
        discountParent.Visible(dt.discount != 0);
        discount.text = dt.discount.ToString();

        var itemsDt = new List<RewardItem>();
        float itemRmb = 0;

        PackageType packageType = (PackageType)dt.packageType;

        // For an Item package the price is per item: a unit price of 6 with a needed count of 3
        // gives 18, and the rewards are a single entry for that item and count. Other types list
        // the configured UI rewards and use the price as it is.
        if (packageType == PackageType.Item)
        {
            int num = ResourceManager.GetItemNeedNum(dt.itemId, dt.ItemNeedNum);
            itemsDt.Add( new RewardItem(5, dt.itemId, num));
            itemRmb = dt.price * num;
        }
        else
        {
            itemsDt = BpUtil.GetRewardItem(dt.uiReward);
            itemRmb = dt.price;
        }

        rwdGrid.CreateRwds(itemsDt.ToLocalBaseList(), true);

        // RMB prices always show two decimals, so 18 becomes "18.00". Other currencies load their
        // icon into buyType and drop trailing zeros, so 18 shows "18" and 2.5 shows "2.5".
        if (dt.GetResType() == ResType.RMB)
        {
            buyType.Visible(false);
            rmb.Visible(true);
            buyCost.text = itemRmb.ToString("0.00");
        }
        else
        {
            buyType.Visible(true);
            rmb.Visible(false);
            uGUIPlayTool.LoadResPrefab((int)dt.GetResType(), buyType);
            buyCost.text = itemRmb.ToString("0.##");
        }
    }
}
