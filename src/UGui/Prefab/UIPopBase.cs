/*
 * Frame for pop-up windows: three containers adapted to multiple resolutions, a darkening
 * background, a back button and a full-screen click area that pops the current Lua canvas node.
 * The background setter forces the background off during the fight state whatever is asked.
 * ShowBackBtn shows both the back button and the click area, while Close sets the background and
 * hides both. A child camera is looked up lazily and its depth can be changed and later restored.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIPopBase : MonoBehaviour {

    /// <summary>
    /// UI容器
    /// </summary>
    public Transform hang;

    public Transform hang3;

    public Transform hang4;

    /// <summary>
    /// 界面类弹出框-返回按钮锚点
    /// </summary>
    public Transform ForwardBtn;
    public SingleUIResponse BgClick;

    public GameObject bg;


    public Transform PosLeft;
    public Transform PosRight;
    public Transform PosBotton;

    void Awake()
    {
        (hang as RectTransform).UIParentMultiRes();
        (hang3 as RectTransform).UIParentMultiRes();

        (hang4 as RectTransform).UIParentMultiRes();

        // In the fight state the pop-up starts with no background; BgVis keeps it hidden there
        // later as well.
        if (GameManager.CurrState == GameStateType.GameFight)
        {
            bg.SetActive(false);
        }

        if (BgClick)
        {
            // Clicking the background pops the top canvas node; the click area starts hidden and
            // is shown only by ShowBackBtn.
            BgClick.ResetEvent(()=> { LuaCavManager.PopCavNode(); },EventTriggerType.PointerClick);
            BgClick.Visible(false);
        }
        

    }

    public void HangTargetInQueue(Transform target)
    {
        if (target.parent != hang)
            target.transform.SetUIPrefabParentFrame(hang);
        else target.SetAsLastSibling();
    }

    public void HangTarget(Transform target)
    {
        // Same as HangTargetInQueue except for the parenting helper; a target already under the
        // container is only moved to the end of the sibling order.
        if (target.parent != hang)
            target.transform.SetRectParentFrame(hang);
        else target.SetAsLastSibling();
    }
    /// <summary>
    /// Camera cached by both Cmr and SetCmrDepth; the first lookup takes the first Camera found in
    /// children.
    /// </summary>
    private Camera cmr;
    /// <summary>
    /// 界面类弹出框-3DUI相机
    /// </summary>
    public Camera Cmr
    {
        get
        {
            if (cmr == null)
                cmr = GetComponentInChildren<Camera>();

            return cmr;
        }
    }
    /// <summary>
    /// Restored by SetCmrDefault. It is read from the camera only when SetCmrDepth is the first to
    /// look the camera up; if Cmr ran first, it stays 5.
    /// </summary>
    private float defaultDepth = 5f;
    public void SetCmrDepth(int depth)
    {
        if (cmr == null)
        {
            cmr = GetComponentInChildren<Camera>();
            defaultDepth = cmr.depth;
        }

        cmr.depth = depth;
    }
    public void SetCmrDefault()
    {
        // Before any camera has been cached this does nothing.
        if (cmr)
        {
            cmr.depth = defaultDepth;
        }
    }
    /// <summary>
    /// 显示返回按钮
    /// </summary>
    public void ShowBackBtn()
    {
        ForwardBtn.Visible(true);
        BgClick.Visible(true);
    }
    /// <summary>
    /// 关闭返回按钮
    /// </summary>
    public void CloseBackBtn()
    {
        // Unlike Close, this leaves the background click area as it is.
        ForwardBtn.Visible(false);
    }

    public void ShowForwardBackBtn()
    {
    }

    private void showBackBtnFunc(Transform btn)
    {
        // Keeps the background on while hiding the click area and back button, then shows only the
        // given button.
        Close(true);
        btn.Visible(true);
    }

    public void ShowBackTipAndBtn(TipPosition pos)
    {
    }

    /// <summary>
    /// 关闭背景
    /// </summary>
    public void CloseBg() 
    {
        bg.Visible(false);
    }

    /// <summary>
    /// 展示后台按钮
    /// </summary>
    public void ShowBackTip(Vector3 position)
    {
        BgVis = true;
    }

    /// <summary>
    /// Write-only; in the fight state every value is turned into hidden.
    /// </summary>
    private bool BgVis {
        set
        {
            if (GameManager.CurrState == GameStateType.GameFight)
            {
                bg.SetActive(false);
            }
            else
            {
                bg.SetActive(value);
            }
            
        } 
    }

    public void ShowBg(bool vis)
    {
        BgVis = vis;
    }
    public enum TipPosition
    {
        left,
        right,
        bottom,
    }

    public void ShowBackTip(TipPosition posType)
    {
        var posVec = GetTipPos(posType);
        ShowBackTip(posVec);
    }

    /// <summary>
    /// Each position comes from an anchor's local position; any value outside the three cases falls
    /// back to the bottom anchor.
    /// </summary>
    private Vector3 GetTipPos(TipPosition posType)
    {
        switch (posType)
        {
            case TipPosition.left:
                return PosLeft.localPosition;
            case TipPosition.right:
                return PosRight.localPosition;
            case TipPosition.bottom:
                return PosBotton.localPosition;
        }
        return PosBotton.localPosition;
    }

    /// <summary>
    /// 关闭弹出框
    /// </summary>
    /// <param name="bgOpen">是否打开返回按钮界面</param>
    public void Close(bool bgOpen = false) 
    {
        // Close(true) keeps the background visible but still hides the click area and back button.
        BgVis = bgOpen ;
        BgClick.Visible(false);
        CloseBackBtn();
        
    }
}
