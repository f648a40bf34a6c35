/*
 * Base for full UI canvases built from an array of UIScriptModule parts. Callers hand it a
 * business parameter and a UI parameter, which CloseOnRender clears. RenderView either activates
 * the object (when inactive) or, when already active, moves it on or off screen and runs
 * ImplentOnRender or CloseOnRender. ImplentOnRender stretches the rect to fill its parent once per
 * init and starts the pop fade controller, and CloseOnRender hides every module or plays the pop
 * close animation. Updates, messages and widget lookups are routed either to this object or to its
 * modules.
 */
using UnityEngine;
using System;

public class UIScriptBase : UGUIBase {
    
    /// <summary>
    /// 窗口类型 1
    /// </summary>
    public WinType winType;
    private bool mInit;

    protected object para;

    protected object uiPara;

    public UIScriptModule[] scriptModuleGrp;

    public Action onUpdataEnd;

    public CanvasAnimatorType animatorType;

    public bool NoAni;
    /// <summary>
    /// Set only when animatorType is PopFade and the component exists on this object.
    /// </summary>
    private PopCanvasAniController popAniContrller;

    public void SetPara(object para)
    {
        this.para = para;
    }
    public object GetPara() { return para; }
    public void SetUIPara(object uiPara)
    {
        this.uiPara = uiPara;

    }
    public object GetUIPara() { return uiPara; }

    /// <summary>
    /// With no modules the param goes to OnUpdata; otherwise only modules whose RenderView is true
    /// get OnUpdate(this), and param is not passed on.
    /// </summary>
    public void OnErgodicUpdata(int param)
    {
        if (scriptModuleGrp == null || scriptModuleGrp.Length == 0)
        {
            OnUpdata(param);
            return;
        }

        var count = scriptModuleGrp.Length;
        for (int i = 0; i < count; ++i)
        {
            var scriptModule = scriptModuleGrp[i];
            if (scriptModule.RenderView)
            {
                scriptModule.OnUpdate(this);
            }
        }
    }

    protected override void Awake()
    {
        // Looked up before base.Awake and ImplentOnRender so the opening animation can already run
        // during Awake.
        if (CanvasAnimatorType.PopFade == animatorType)
        {
            popAniContrller = GetComponent<PopCanvasAniController>();
        }
        base.Awake();
        ImplentOnRender();
    }

    protected virtual void OnEnable() { }
    protected virtual void OnDisable() { }

    protected virtual void ImplentOnRender()
    {
        // The stretch to full parent size runs once until RenderView or RenderViewInRace clears
        // mInit while the object is inactive.
        if (!mInit)
        {
            mInit = true;
            mRectTrans.localPosition = Vector3.zero;
            mRectTrans.anchorMax = Vector2.one;
            mRectTrans.anchorMin = Vector2.zero;
            mRectTrans.offsetMax = mRectTrans.offsetMin = Vector2.zero;
        }

        if (null != popAniContrller)
        {
            popAniContrller.OpenCanvas();
        }
    }

    protected virtual void OnUpdata(int param = 0) { }

    public virtual bool RenderViewInRace
    {
        set
        {
            // While inactive only activation changes and mInit is cleared; ImplentOnRender and
            // CloseOnRender are not called on this path.
            if (!Visible)
            {
                mInit = false;
                Visible = value;
            }
            else
            {
                // Unlike RenderView, this moves the canvas off or on screen for every window type.
                mRectTrans.anchoredPosition = value ? Vector2.zero : GlobalConstant.AnchoredHidenPosition;

                if (value) ImplentOnRender();
                else CloseOnRender();
            }
        }
    }

    public override bool RenderView
    {
        get { return base.RenderView; }
        set
        {
            if (!Visible)
            {
                mInit = false;
                Visible = value;
            }
            else
            {
                // Pop windows with animation keep their position so the pop controller decides how
                // they appear and disappear.
                if(winType != WinType.Pop || NoAni)
                    mRectTrans.anchoredPosition = value ? Vector2.zero : GlobalConstant.AnchoredHidenPosition;

                if (value) ImplentOnRender();
                else CloseOnRender();
            }
        }
    }

    protected virtual void CloseOnRender()
    {
        // Non-pop windows hide each module by moving it off screen; pop windows leave modules
        // alone and play the close animation instead.
        if (winType != WinType.Pop)
        {//为了保证如果关闭了页面
            if (scriptModuleGrp != null)
            {
                for (int i = 0; i < scriptModuleGrp.Length; ++i)
                    scriptModuleGrp[i].RenderView = false;
            }
        }
        else
        {
            if(null != popAniContrller)
            {
                popAniContrller.CloseCanvas();
            }
        }


        // The business parameter is dropped on every close, so it must be set again before the
        // next open.
        para = null;
    }

    /// <summary>
    /// 模块切换原子逻辑
    /// </summary>
    /// <param name="moduleType"></param>
    public virtual void OnModuleToggle(int moduleType,bool needOpen = false)
    {
        // moduleType is an index into scriptModuleGrp and must be in range; every other module is
        // moved off screen, and the chosen one is initialized again through OnImplent.
        for (int i = 0; i < scriptModuleGrp.Length; ++i)
            scriptModuleGrp[i].RenderView = i == moduleType;
        scriptModuleGrp[moduleType].OnImplent(this);

        if(needOpen)
            scriptModuleGrp[moduleType].Visible = true;
    }


    public void BroadCastNote(string method)
    {
        // Uses Unity's default options, which require a receiver somewhere under this object;
        // module broadcasts do not require one.
        BroadcastMessage(method);

        if (scriptModuleGrp != null)
        {
            foreach (var module in scriptModuleGrp)
                module.BroadcastMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }
    public void BroadCastNote(string method, object arg)
    {
        BroadcastMessage(method, arg);

        if (scriptModuleGrp == null) return;

        // Unlike the overload without an argument, modules that are not currently rendered are
        // skipped.
        foreach (var module in scriptModuleGrp)
        {
            if (module.RenderView)
                module.BroadcastMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    public void FindWidget(int moduleIndex, string widgetName)
    {
        // Index -1 or no modules searches this object's children by name and sends whatever is
        // found; otherwise the module resolves the name from its collected widgets.
        if (moduleIndex == -1 || scriptModuleGrp == null)
        {
            var tmpTrans = transform.FindChild(widgetName);
            GuideEventSender.SendGuideWidgetSettleEvt(tmpTrans);
        }
        else
            scriptModuleGrp[moduleIndex].FindWidget(widgetName);
    }
}
