/*
 * Module of a UIScriptBase canvas. On each OnImplent or OnUpdate it rescans its whole child tree,
 * recording tagged guide widgets by name and effect buttons in sortingOrder order. RenderView only
 * moves the module on or off screen. FindWidget reports a recorded widget to the guide system, and
 * the effect methods send idle, normal or staggered effect messages to the recorded buttons that
 * are active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 渲染模块，需要配合UIScriptBase处理渲染
/// </summary>
public class UIScriptModule : UGUIBase
{
    //记录需要渲染按钮的列表
    private List<WidgetEffectDesire> effectBtnList = new List<WidgetEffectDesire>();
    protected bool mInit;
    protected Dictionary<string, Transform> widgetWithTagDict;

    public virtual void OnUpdate(UIScriptBase script) { OnImplent(script); }
    /// <summary>
    /// 初始化行为
    /// </summary>
    protected virtual void Initialize(UIScriptBase script)
    {
        // Both collections are rebuilt on every call, so each update rescans the full hierarchy.
        widgetWithTagDict = new Dictionary<string, Transform>();
        effectBtnList.Clear();
        // Guide-tagged widgets are recorded only while the rookie guide is running; effect and
        // mixBtn buttons are always collected.
        CollectTagDictInChilden(transform, false, RookieGuideManager.Instance.IsInGuideState, true);

        //对收集的需要渲染的button数组按sortingOrder排序
        effectBtnList.Sort((WidgetEffectDesire font, WidgetEffectDesire behind) =>
        {
            // Ascending order, so lower sortingOrder buttons receive the staggered effect first.
            return font.sortingOrder - behind.sortingOrder;
        });
    }
    public override bool RenderView
    {
        get { return base.RenderView; }
        set
        {
            // Activation is never changed here; without a RectTransform the local position is
            // reset to zero for both values.
            if (mRectTrans)
                mRectTrans.anchoredPosition = value ? Vector2.zero : GlobalConstant.AnchoredHidenPosition;
            else
                transform.localPosition = Vector3.zero;
        }
    }

    protected void CollectTagDictInChilden(Transform parent, bool firstLayer, bool includeGuide, bool includeEffect)
    {
        for (int i = 0; i < parent.childCount; ++i)
        {
            var child = parent.GetChild(i);

            // Child names are keys, so a later widget with a duplicate name replaces the earlier
            // one.
            if (includeGuide && child.tag == "Guide")
                widgetWithTagDict[child.name] = child;

            if (includeEffect && child.tag == "effectBtn")
                effectBtnList.Add(child.GetComponent<WidgetEffectDesire>());

            // mixBtn widgets go into both collections regardless of the include flags.
            if (child.tag == "mixBtn")
            {
                widgetWithTagDict[child.name] = child;
                effectBtnList.Add(child.GetComponent<WidgetEffectDesire>());
            }

            if (!firstLayer)
                CollectTagDictInChilden(child, firstLayer, includeGuide, includeEffect);
        }
    }
    public virtual void FindWidget(string path)
    {
        // The path must have been collected by a previous Initialize, or the dictionary indexer
        // throws.
        GuideEventSender.SendGuideWidgetSettleEvt(widgetWithTagDict[path]);
    }

    protected virtual void OnEnable() { }
    protected virtual void OnDisable() { }

    #region Effect
    public void ShowButtonEffect(float delay)
    {
        StartCoroutine(YiledButtonEffect(delay));
    }

    public void CloseButtonToIdle() 
    {
        for (int i = 0; i < effectBtnList.Count; ++i)
        {
            if (effectBtnList[i].gameObject.activeSelf)
                effectBtnList[i].SendMessage("SetToIdle", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void SetButtonToNormal()
    {
        for (int i = 0; i < effectBtnList.Count; ++i)
        {
            if (effectBtnList[i].gameObject.activeSelf)
                effectBtnList[i].SendMessage("SetToNormal", SendMessageOptions.DontRequireReceiver);
        }
    }

    IEnumerator YiledButtonEffect(float delay)
    {
        // Example: three active buttons receive delays 0, 0.15 and 0.3 after the initial wait;
        // inactive buttons are skipped and do not advance the delay.
        yield return new WaitForSeconds(delay);
        var animatorDelay = 0f;
        for (int i = 0; i < effectBtnList.Count; ++i)
        {
            if (effectBtnList[i].gameObject.activeSelf)
            {
                effectBtnList[i].SendMessage("SetToEffect", animatorDelay, SendMessageOptions.DontRequireReceiver);
                animatorDelay += 0.15f;
            }
        }
    }
    #endregion

    public virtual void OnImplent(UIScriptBase script)
    {
        Initialize(script);
    }
}
