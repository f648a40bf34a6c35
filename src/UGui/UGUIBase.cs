/*
 * Shared base for these UGUI scripts: a cached root RectTransform, localized text lookups through
 * ConfigDataModel with optional single-argument formatting, Visible mapped to the object's active
 * state, and a virtual RenderView that subclasses override.
 */
using UnityEngine;

/// <summary>
/// ugui的一些公共属性与接口封装
/// </summary>
public class UGUIBase : MonoBehaviour {

    /// <summary>
    /// 根节点RectTransform属性缓存
    /// </summary>
    protected RectTransform rectTrans;
    protected RectTransform mRectTrans
    {
        get
        {
            // If the transform is not a RectTransform the cache stays null and the cast is retried
            // on every access.
            if (rectTrans == null)
                rectTrans = transform as RectTransform;
            return rectTrans;
        }
    }

    protected virtual void Awake() { }

    protected string GetLangConstant(LanguageConstantType type)
    {
        return ConfigDataModel.getInstance().GetBpWord(type);
    }
    protected string GetLangConstant(LanguageConstantType type, object var)
    {
        // The localized text is a format string whose {0} receives var.
        return string.Format(ConfigDataModel.getInstance().GetBpWord(type), var);
    }
    protected string GetLangConstant(string id)
    {
        return ConfigDataModel.getInstance().GetBpWordById(id); ;
    }
    protected string GetLangConstant(string id, object var)
    {
        return string.Format(ConfigDataModel.getInstance().GetBpWordById(id), var);
    }

    public virtual bool Visible
    {
        get
        {
            return gameObject.activeSelf;
        }
        set
        {
            // SetActive is skipped when the state already matches, so no needless enable or
            // disable callbacks run.
            if (gameObject.activeSelf != value)
                gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// 各画布类渲染与关闭渲染的统一接口
    /// </summary>
    public virtual bool RenderView
    {
        get
        {
            // True only when active, with a RectTransform, and within about 0.32 units of its
            // anchor (squared distance under 0.1), so a canvas moved to the hidden position reads
            // as not rendered.
            return Visible && mRectTrans? mRectTrans.anchoredPosition.SqrMagnitude() < 0.1f : false;
        }
        set
        {
        }
    }

    public void ToggleLayer(bool vis)
    {
    }
}
