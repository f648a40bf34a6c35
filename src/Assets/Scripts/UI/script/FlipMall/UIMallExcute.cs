/*
 * The mall screen. Clicking a tab clears the grid and asks the server for that tab's goods, and
 * the reply callback fills the grid with one cell per good. On opening, the screen resets to
 * Suggest and may take a {tab, position} parameter that picks the tab and, once the list arrives,
 * scrolls to that item's row. currMallType is shared by every path and is passed to each cell for
 * purchases. Clicking the background pops the Mall node and may then show first recharge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMallExcute : UIScriptBase
{
    public Text tittle;

    public UIMallTabItem[] mallTabs;

    public SingleUIResponse backBg;

    public GameObject tip;

    private MallGoodType currMallType;

    public GameObject template;
    public RectTransform gridTrans;

    /// <summary>
    /// for every element height
    /// </summary>
    [SerializeField]
    private float height = 300f;

    private List<UIMallGoodItem> mCompentList = new List<UIMallGoodItem>(32);

    private List<GameObject> mList = new List<GameObject>(32);

    /// <summary>
    /// On the first render the requested tab is shown directly instead of going through OnTabClick.
    /// </summary>
    private bool firstOpen = true;

    public void OnTabClick(MallGoodType gdType)
    {
        // Clicking the current tab does nothing, so it does not send a new query.
        if (currMallType == gdType)
            return;

        currMallType = gdType;
        for (int i = 0; i < mallTabs.Length; ++i)
            mallTabs[i].ToggleStatus(i == (int)gdType);

        ShowMallPage(gdType);
    }

    protected override void Awake()
    {
        backBg.AddEvent(delegate
        {
            LuaCavManager.PopCavNode(UIRootType.Mall, delegate
            {
                // First recharge opens only when the close-mall flag is set and the player has not
                // yet made a first recharge.
                if (GameManager._Player.flagInfo.CheckFlag(PlayerFlagInfo.PlayerFlagType.CloseMallShowFR)
                    && !GameManager._Player.flagInfo.isFirstRecharge)
                {
                    GameHomeland.Ghl.OnFirstRecharge();
                }
            });
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);

        currMallType = MallGoodType.Suggest;
        for (int i = 0; i < mallTabs.Length; ++i)
            mallTabs[i].Initialize((MallGoodType)i, OnTabClick);

        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        UI3dModelManager.GetInstance().InactiveAllGlobalModel();
        // Reset before reading the parameter. A Suggest request then matches the current type, and
        // on later opens any other tab goes through OnTabClick.
        currMallType = MallGoodType.Suggest;

        base.ImplentOnRender();

        object param = GetPara();
        if (param != null)
        {
            object[] paramArr = param as object[];
            MallGoodType openType = (MallGoodType)((int)paramArr[0]);
            if (firstOpen || openType == currMallType)
            {
                currMallType = openType;
                ShowMallPage(openType);
            }
            else
            {
                OnTabClick(openType);
            }
        }
        else
        {
            ShowMallPage(currMallType);
        }

        for (int i = 0; i < mallTabs.Length; ++i)
        {
            mallTabs[i].ToggleStatus(i == (int)currMallType);
        }

        firstOpen = false;
        BpBridge.getInstance().ShowReviewTip();
    }

    protected override void CloseOnRender()
    {
        MainScene.getInstance().EnterHomeScene4PlayerDetailView();
        base.CloseOnRender();
    }

    protected override void OnUpdata(int param)
    {
        // A refresh queries the current tab again and rebuilds the list.
        Message_Mall.SendMallTabQuery((int)currMallType, ShowMallPage);
    }
    
    private void ShowMallPage(MallGoodType gdType)
    {
        if (gdType == MallGoodType.Suggest)
        {
            tip.Visible(false);
        }
        else
        {
            tip.Visible(true);
        }

        // Shrinks the grid to zero items so old goods disappear while the query is in flight.
        uGUIPlayTool.SyncDynamicScrList(mList, template, gridTrans, 0);
        Message_Mall.SendMallTabQuery((int)gdType, ShowMallPage);
    }

    private void ShowMallPage(List<MallServerInfo> goodList)
    {
        int goodCnt = goodList.Count;
        uGUIPlayTool.SyncDynamicScrList(mList, template, gridTrans, goodCnt);
        uGUIPlayTool.SyncComponentList(mList, mCompentList);

        for (int i = 0; i < goodCnt; ++i)
        {
            mCompentList[i].SetContent(goodList[i], currMallType);
        }

        object param = GetPara();
        if (param != null)
        {
            object[] paramArr = param as object[];
            // The parameter is cleared so the scroll happens once per opening; later refreshes
            // leave the position alone.
            SetPara(null);
            int hash = (int)paramArr[1];
            // Three items per row. For example, position 7 gives ceil(7/3) = 3, so (3-1)*300 =
            // 600. Positions 1 to 3 give 0.
            double yPos = (Math.Ceiling(hash / 3.0f) - 1) * height;
            
            StartCoroutine(WaitForFrame((float)yPos));
        }
    }

    private IEnumerator WaitForFrame(float yPos)
    {
        // Waits for the rebuilt grid's layout before moving it.
        yield return new WaitForSeconds(0.1f);

        yield return new WaitForEndOfFrame();

        Vector2 tmpPos = gridTrans.anchoredPosition;
        // Only y changes; x keeps its current value.
        gridTrans.anchoredPosition = new Vector3(tmpPos.x, yPos);
    }

}
