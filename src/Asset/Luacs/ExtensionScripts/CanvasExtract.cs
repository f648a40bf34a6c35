using UnityEngine;

/// <summary>
/// Wraps a window's Canvas and its UIScriptBase so callers can show, update and message the window
/// through one object.
/// </summary>
public class CanvasExtract
{
    public Canvas cav;// cava
    public UIScriptBase csharpScript;// 显示脚本
    public WinComponentType cmpType;// 类型 c# or lua
    public WinType winType;// 界面全屏类型
    public UIRootType rootType;// 界面所在根物体类型

    /// <summary>
    /// 获得变换引用
    /// </summary>
    public Transform Trans { get { return cav.transform; } }

    /// <summary>
    /// 是否为空
    /// </summary>
    public bool IsNull { get { return csharpScript == null; } }

    /// <summary>
    /// 是否显示界面
    /// </summary>
    /// <param name="isShow"></param>
    /// <param name="para"></param>
    public void ToggleCanvas(bool isShow, object para)
    {
        this.ToggleCanvas(isShow, para, null);
    }

    /// <summary>
    /// 传入附加数据
    /// </summary>
    /// <param name="isShow"></param>
    /// <param name="para"></param>
    /// <param name="uiPara"></param>
    public void ToggleCanvas(bool isShow, object para, object uiPara)
    {
        // For Lua windows this does nothing. Only the C# branch forwards the parameters and the
        // visibility.
        if (cmpType == WinComponentType.Lua)
        {
        }
        else
        {
            // A null para keeps whatever para the script already holds. uiPara is always passed
            // on, so null replaces any earlier value.
            if (para != null)
            {
                this.csharpScript.SetPara(para);
            }
            this.csharpScript.SetUIPara(uiPara);
            // Assigned after both parameters, so anything that reacts to this setter already sees
            // the new values.
            this.csharpScript.RenderView = isShow;
        }
    }

    /// <summary>
    /// 传入界面是否显示
    /// </summary>
    /// <param name="isShow"></param>
    public void ToggleCanvas(bool isShow)
    {
        this.ToggleCanvas(isShow, null, null);
    }

    /// <summary>
    /// 剥离响应结构广播指令
    /// </summary>
    /// <param name="method"></param>
    public void BroadCastNote(string method)
    {
        // Notes reach only C# windows that are currently rendered. Hidden windows and Lua windows
        // drop them.
        if (cmpType == WinComponentType.CSharp && this.csharpScript.RenderView)
        {
            csharpScript.BroadCastNote(method);
        }
    }

    /// <summary>
    /// 剥离响应结构广播指令
    /// </summary>
    /// <param name="method"></param>
    public void BroadCastNote(string method, object arg)
    {
        if (cmpType == WinComponentType.CSharp && this.csharpScript.RenderView)
        {
            csharpScript.BroadCastNote(method, arg);
        }
    }
    /// <summary>
    /// 更新当前界面
    /// </summary>
    /// <param name="param">附加参数0</param>
    public void UpdateCanvas(int param)
    {
        this.csharpScript.OnErgodicUpdata(param);
    }


    /// <summary>
    /// 创建组件
    /// </summary>
    /// <param name="go"></param>
    /// <param name="rType"></param>
    /// <returns></returns>
    public static CanvasExtract Create(GameObject go, UIRootType rType)
    {
        CanvasExtract e = new CanvasExtract();

        e.cav = go.GetComponent<Canvas>();
        // Create expects a UIScriptBase on go. Without one, reading winType below throws.
        e.csharpScript = go.GetComponent<UIScriptBase>();
        e.rootType = rType;
        e.winType = e.csharpScript.winType;
        // Always CSharp, so instances built here never take the Lua branch of ToggleCanvas.
        e.cmpType = WinComponentType.CSharp;

        return e;
    }

    
    /// <summary>
    /// 搜索组件中的某个UI控件
    /// </summary>
    public void FindCanvasWidget(string panelPath, string widgetPath)
    {
        // panelPath must hold an integer. int.Parse throws FormatException on any other text.
        this.csharpScript.FindWidget(int.Parse(panelPath), widgetPath);
    }
}
