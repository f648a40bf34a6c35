/*
 * Groups small extension helpers used across the UI. They cover list index checks, string
 * rewriting and localization lookup, null-tolerant show and hide, colour alpha and vector edits,
 * button and coroutine handling, and conversions from server times and reward lists. Some
 * overloads only forward to uGUIPlayTool or BpUtil so scripts can call them on a receiver.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using bp.protobuf;
using System;

public static class ExtensionFunction
{

    /// <summary>
    /// Returns true only for 0 to Count-1 and logs otherwise. With Count 3, index 3 gives false.
    /// </summary>
    public static bool ContianIndex<T>(this List<T> list, int index)
    {
        bool ok = index >= 0 && index < list.Count;
        if (!ok)
            Debug.Log("List : Index is out of range! Index:" + index);
        return ok;
    }

	/// <summary>
	/// 换行
	/// </summary>
	/// <param name="str"></param>
	/// <returns></returns>
    public static string ReplaceNewLine(this string str)
    {
        // Every '^' in the string becomes a newline.
        return str.Replace('^', '\n');
    }
    /// <summary>
    /// 换行和富文本符号替换
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string ReplaceSymbol(this string str)
    {
        // Newlines are replaced before the rich-text pass.
        return BpUtil.ReplaceRichText(str.ReplaceNewLine());
    }
    public static string RichtextFontSize(this string str,int size)
    {
        // For example "A" with size 24 gives "<size=24>A</size>".
        return "<size=" + size + ">" + str + "</size>";
    }


    public static string GetLanguage(this string langid)
    {
        return ConfigDataModel.getInstance().GetBpWordById(langid);
    }

    /// <summary>
    /// Returns the part after the last '/'. "a/b/c.png" gives "c.png", a string with no slash comes
    /// back whole, and a trailing slash gives an empty string.
    /// </summary>
    public static string GetFileName(this string url)
    {
        string[] strs = url.Split('/');
        string ans = string.Empty;
        if (strs.Length > 0)
        {
            ans = strs[strs.Length - 1];
        }
        return ans;
    }

    /// <summary>
    /// Only 1 maps to true. Any value other than 0 or 1 is logged and returns false.
    /// </summary>
    public static bool ToBool(this byte b)
    {
        if (b != (byte)0 && b != (byte)1)
            Debug.Log("Byte to bool error : ");
        return b == 1 ? true : false;
    }

    /// <summary>
    /// 设置脚本是否显示，适用于绑定了MonoBehevior的对象
    /// </summary>
    /// <param name="mono"></param>
    /// <param name="b"></param>
    public static void Visible(this Component mono, bool b = true)
    {
        // A null or destroyed component is logged and ignored. SetActive is called only when the
        // state would change.
        if (!mono)
        {
            Debug.Log("Visible: mono is null!");
            return;
        }
        if (mono.gameObject.activeSelf != b)
            mono.gameObject.SetActive(b);
    }

    /// <summary>
    /// 设置物体是否显示，适用于没有绑定脚本的对象
    /// </summary>
    /// <param name="mono"></param>
    /// <param name="b"></param>
    public static void Visible(this GameObject go, bool b = true)
    {
        // Unlike the Component overload, a null GameObject returns without logging.
        if (!go)
        {
            return;
        }
        if (go.activeSelf != b)
            go.SetActive(b);
    }

    // The call forms of uGUIPlayTool's helpers that the scripts use on a receiver (x.Toggle…(…), this.Visible(child, b)).
    public static void Visible(this MonoBehaviour mono, Component com, bool b) { com.Visible(b); }
    public static void Visible(this MonoBehaviour mono, GameObject go, bool b) { go.Visible(b); }
    public static void ToggleVisible(this Component com, bool vis) { uGUIPlayTool.ToggleVisible(com, vis); }
    public static void ToggleVisible(this GameObject go, bool vis) { uGUIPlayTool.ToggleVisible(go, vis); }
    public static void ToggleVisible(this MonoBehaviour mono, Component com, bool vis) { uGUIPlayTool.ToggleVisible(com, vis); }
    public static void ToggleVisible(this MonoBehaviour mono, GameObject go, bool vis) { uGUIPlayTool.ToggleVisible(go, vis); }
    public static void ToggleUnityComponent(this Component[] monos, int startIndex, int length) { uGUIPlayTool.ToggleUnityComponent(monos, startIndex, length); }
    public static void ToggleUnityComponent(this GameObject[] goList, int startIndex, int length) { uGUIPlayTool.ToggleUnityComponent(goList, startIndex, length); }
    public static void ToggleUnityComponent(this MonoBehaviour mono, GameObject[] goList, int index) { uGUIPlayTool.ToggleUnityComponent(goList, index); }
    public static void LoadTextruePrefab(this MonoBehaviour mono, string path, Image targetImage) { uGUIPlayTool.LoadTextruePrefab(path, targetImage); }
    public static string GetLanguage(this MonoBehaviour mono, string langid) { return langid.GetLanguage(); }
    public static void SyncDynamicScrList(this List<GameObject> origin, GameObject temp, Transform parent, int realLth) { uGUIPlayTool.SyncDynamicScrList(origin, temp, parent, realLth); }


    /// <summary>
    /// Keeps r, g and b and replaces only alpha.
    /// </summary>
    public static Color SetFade(this Color color, float value)
    {
        Color c = color;
        return new Color(c.r, c.g, c.b, value);
    }

    public static void SetFade(this Image img, float value)
    {
        if(img != null)
            img.color = img.color.SetFade(value);
    }

    public static Vector3 SetXZero(this Vector3 vec)
    {
        return new Vector3(0, vec.y, vec.z);
    }
    public static Vector3 SetYAxis(this Vector3 vec,float yAxis)
    {
        return new Vector3(vec.x, yAxis, vec.z);
    }

    /// <summary>
    /// Returns the larger of the two, so 0.5 with min 1 gives 1.
    /// </summary>
    public static float MinValue1(this float value, float min)
    {
        return value > min ? value : min;
    }

    public static void SetParent(this Component go ,Component parent)
    {
        go.transform.parent = parent.transform;
    }

	/// <summary>
	/// 第一次绑定事件，事件绑定函数
	/// </summary>
	/// <param name="btn"></param>
	/// <param name="act"></param>
    public static void AddEvent(this Button btn, UnityAction act)
    {
        // Clearing first leaves act as the only click listener, so calling this again replaces the
        // handler instead of stacking it.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(act);
    }

    /// <summary>
	/// 执行刷新方法，做Panel储存判断
	/// </summary>
	/// <param name="mono"></param>
	/// <param name="act"></param>
	/// <returns></returns>
    public static bool DoAction(this MonoBehaviour mono,UnityAction act)
    {
        return BpUtil.DoAction(act);      
    }

    /// <summary>
    /// Does nothing when the coroutine is null or the owner is null or destroyed.
    /// </summary>
    public static void StopCor(this Coroutine cor, MonoBehaviour sc)
    {
        if (cor != null && sc)
            sc.StopCoroutine(cor);
    }

	[Obsolete]
    public static void choseOne(this UIToggleSelect[] toggleArr, int index = 0, bool doAct = false)
    {
        for (int i = 0; i < toggleArr.Length; i++)
        {
            toggleArr[i].HandClick(i == index ? true : false, doAct);
        }
    }
	/// <summary>
	/// Only the item at index is set to true. The other items are left in their current state.
	/// </summary>
	public static void choseOne(this UIToggleItem[] toggleArr, int index = 0, bool doAct = false)
	{
		for (int i = 0; i < toggleArr.Length; i++)
		{
			if (i == index)
				toggleArr[i].SetState(true);
		}
	}

    /// <summary>
    /// 判断剩余时间是否为0
    /// </summary>
    /// <param name="endTime"></param>
    /// <returns></returns>

    public static bool CheckTimeOut(this DateTime endTime)
    {
        // True once endTime is now or already past.
        return (endTime - DateTime.Now).TotalMilliseconds <= 0;
    }

    /// <summary>
    /// 通过服务器记录的剩余时间将剩余时间转变为本系统时间
    /// </summary>
    /// <param name="remain"></param>
    /// <returns></returns>
    public static bool ServerRemind(this Int64 remain, out DateTime endTime)
    {
        // endTime is set even for a negative remain, which lands in the past, but the return value
        // is then false.
        endTime = DateTime.Now.AddMilliseconds(remain);
        return remain >= 0;
    }

    /// <summary>
    /// Adds the milliseconds to the Unix epoch start, after converting that start to local time.
    /// </summary>
    public static DateTime ToDateTime(this Int64 timeStamp)
    {
        DateTime dtDateTime = DateTime.MinValue;
        dtDateTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).
            AddMilliseconds(timeStamp);
        return dtDateTime;
    }

    public static List<RewardLocalBase> ToLocalBaseList(this List<RewardItem> items)
    {
        List<RewardLocalBase> ans = new List<RewardLocalBase>();
        // A null list yields an empty result, not an exception.
        for (int i = 0; items != null && i < items.Count; i++)
        {
            ans.Add(ResourceManager.PackRewardBasePara(items[i]));
        }
        return ans;
    }

	/// <summary>
	/// The enum value minus one, so a value of 1 maps to index 0.
	/// </summary>
	public static int ToIndex(this MailListType type)
	{
		return (int)type - 1;
	}
}
