/*
 * Static helpers for uGUI screens, grouped into several jobs. Some clone and re-parent prefabs and
 * keep pools of list items matched to a data count. Those pools reuse existing children by index,
 * add clones when short and hide the surplus rather than destroying it, so list order must stay
 * stable between calls. Other helpers load prefabs and sprites through GameAssetManager, where
 * paths are built as "folder/name" and Load2DPrefab maps each UIRootType to one prefab. The rest
 * format times and localized text, and switch active or enabled state only when it actually
 * changes. Deriving from MonoBehaviour lets the static methods call Instantiate unqualified.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class uGUIPlayTool : MonoBehaviour
{
    public void Test(string a)
    {
        Debug.LogError(a);
    }

    #region Create

    /// <summary>
    /// 克隆单个预设组件
    /// </summary>
    /// <param name="template"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static GameObject CloneSingleObject(Object template, Transform parent = null)
    {
        // The template must be a GameObject, because the as-cast gives null for any other Object
        // type and the transform access below then has nothing to work on.
        var go = Instantiate(template) as GameObject;
        if (parent != null)
        {
            // SetParent keeps the world pose here, so local scale and rotation are reset
            // afterwards while position keeps its world value. AddChild is the variant that also
            // zeroes position.
            go.transform.SetParent(parent);
            go.transform.localScale = Vector3.one;
            go.transform.localEulerAngles = Vector3.zero;
        }

        return go;
    }

    public static GameObject CloneSingleObject(Object template, Vector3 position, Vector3 eulerRocate,
        Transform parent = null)
    {
        // This overload spawns at a world position with a rotation built from Euler angles. After
        // re-parenting only local scale is reset, so the given world pose survives.
        var go = Instantiate(template, position, Quaternion.Euler(eulerRocate)) as GameObject;
        if (parent != null)
        {
            go.transform.SetParent(parent);
            go.transform.localScale = Vector3.one;
        }

        return go;
    }

    /// <summary>
    /// 创建子对象 
    /// 会重置位置、缩放和旋转
    /// </summary>
    public static GameObject AddChild(Object template, Transform parent)
    {
        // CloneSingleObject already handles parent, scale and rotation, so only local position is
        // left to zero. The bool test uses Unity's object truthiness.
        var go = CloneSingleObject(template, parent);
        if (go)
        {
            go.transform.localPosition = Vector3.zero;
        }

        return go;
    }
    
    /// <summary>
    /// 在某父集中的一层子集中查找
    /// </summary>
    /// <param name="name"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static GameObject FindInChildren(string name, Transform parent, bool isFirstLayer)
    {
        // Search is depth-first in child order, and the parent itself is never checked. With
        // isFirstLayer false, each child's name is compared before its subtree is searched, and
        // the first hit wins. Example: for children A (which holds a child X) followed by X,
        // searching "X" returns A's child, because A's subtree is walked before sibling X is
        // reached.
        for (int i = 0; i < parent.childCount; i++)
        {
            var cTrans = parent.GetChild(i);
            if (cTrans.name == name)
            {
                return cTrans.gameObject;
            }
            else if(!isFirstLayer)
            {
                GameObject tmp = FindInChildren(name, cTrans, false);
                if (tmp) return tmp;
            }
        }
        return null;
    }

    #endregion

    #region Logic Count

    public static string CalcAttributeLerp(AttributeReveal now, AttributeReveal next)
    {
        float progress = next.originValue - now.originValue;
        // A zero or negative gain yields null rather than a "+0" string, so callers can hide the
        // label on null.
        if (progress <= 0) return null;
        if (now.isPercent)
        {
            // Example: now 10 and next 15 with isPercent gives "+5%"; the same values without
            // isPercent give "+5".
            return string.Format("+{0}%", next.originValue - now.originValue);
        }
        else
        {
            return string.Format("+{0}", next.originValue - now.originValue);
        }
    }

    /// <summary>
    /// 在物体池中提取已启用物体的Unity组件
    /// 主要用于没有继承 ItemScrBase 的组件
    /// </summary>
    /// <param name="golist"></param>
    /// <param name="list"></param>
    /// <typeparam name="T"></typeparam>
    public static void SyncComponentList<T>(List<GameObject> golist, List<T> list) where T : Component
    {
        if (list == null) list = new List<T>();
        // Only golist entries past list.Count are examined. This assumes list already holds
        // components for the first list.Count objects, in the same order.
        int sLth = list.Count;
        int dLth = golist.Count - sLth;
        if (dLth > 0)
        {
            for (int i = 0; i < dLth; i++)
            {
                // Scanning stops at the first inactive object, so active objects after a gap are
                // not picked up. Example: list holds 2 and golist holds 5 with index 3 inactive;
                // only index 2's component is added.
                if (!golist[sLth + i].activeSelf)
                {
                    break;
                }
                else
                {
                    // Whatever GetComponent returns is added, including null when the object lacks
                    // T.
                    var t = golist[sLth + i].GetComponent<T>();
                    list.Add(t);
                }
            }
        }
    }

    /// <summary>
    /// 根据数量，在物体池中提取对象组件
    /// 1. 启用与数量相等的物体池GameObject
    /// 2. 不足时动态加载
    /// 主要用于动态列表中格式固定的子GameObject
    /// </summary>
    /// <param name="origin">预设的模板组件</param>
    /// <param name="temp">动态加载的模板GameObject</param>
    /// <param name="parent"></param>
    /// <param name="realLth">长度</param>
    public static void SyncDynamicScrList(List<GameObject> origin, GameObject temp, Transform parent, int realLth)
    {
        // The pool only ever grows to realLth and is never shrunk. Example: with 3 pooled and
        // realLth 5, two clones are added and all five are shown. With realLth 2, nothing is
        // cloned and indices 2 onward are deactivated by the toggle below.
        var sLth = origin.Count;
        var dLth = realLth - sLth;
        if (dLth > 0)
        {
            for (int i = 0; i < dLth; i++)
            {
                var go = CloneSingleObject(temp, parent);
                // A null parent keeps the clone under parent. The call moves it to the last
                // sibling, zeroes local position and sets scale to one, without stretching the
                // rect.
                SetRectParentFrame(go.transform, null, false);
                // The name uses the pool index offset by 1000; for example, pool index 3 gets
                // "child1003".
                go.name = "child" + (1000 + sLth + i);
                origin.Add(go);
            }
        }

        // Indices 0 to realLth-1 are activated and every later entry is deactivated.
        ToggleUnityComponent(origin, 0, realLth);
    }

    /// <summary>
    /// 动态加载GameObject 使用Visible隐藏和赋值数据
    /// 返回List<TItem>
    /// </summary>
    /// <param name="origin"></param>
    /// <param name="temp"></param>
    /// <param name="realLth"></param>
    /// <typeparam name="TItem"></typeparam>
    public static void SyncDynamicItemList<TItem>(List<TItem> origin, GameObject temp, int realLth) where TItem : Component
    {
        for (var i = 0; i < realLth; i++)
        {
            if (i < origin.Count)
            {
                // Existing entries are reused by index and only made visible here; data assignment
                // is left to the caller.
                origin[i].Visible(true);
            }
            else
            {
                // New items are cloned from temp and placed under temp's own parent with local
                // position, scale and rotation reset.
                var go = Instantiate(temp) as GameObject;
                if (go)
                {
                    go.transform.SetParent(temp.transform.parent);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    go.transform.localEulerAngles = Vector3.zero;
                    go.Visible(true);
                    var item = go.GetComponent<TItem>();
                    // The component is appended even when GetComponent returns null, so origin's
                    // indices stay aligned with the loop.
                    origin.Add(item);
                }
            }
        }

        // Surplus items are hidden, not removed, so a later call with a larger count reuses them.
        for (var i = realLth; i < origin.Count; i++)
        {
            origin[i].Visible(false);
        }
    }

    /// <summary>
    /// 根据List长度创建对应数量数据类
    /// 长度不足动态生成
    /// </summary>
    /// <typeparam name="TItem"></typeparam>
    /// <typeparam name="TInfo"></typeparam>
    /// <param name="items"></param>
    /// <param name="infos"></param>
    /// <param name="prefab"></param>
    /// <param name="parent"></param>
    /// <param name="restScale"></param>
    public static void SyncDynamicScrList<TItem, TInfo>(List<TItem> items, List<TInfo> infos, GameObject prefab, Transform parent = null, bool restScale = true, params object[] obj) where TItem : Component, IItems<TInfo>
    {
        // Each infos entry gets a slot at the same index, and Init receives the info, its index
        // and the extra obj arguments. A non-null slot is reused, while a missing or null slot
        // gets a fresh clone.
        for (var i = 0; i < infos.Count; i++)
        {
            if (i < items.Count && items[i] != null)
            {
                items[i].Visible(true);
                items[i].Init(infos[i], i, obj);
            }
            else
            {
                // When no parent is given, clones go next to the prefab under its own parent.
                var p = (parent == null) ? prefab.transform.parent : parent;
                GameObject go = Instantiate(prefab) as GameObject;
                go.transform.SetParent(p);
                go.transform.localPosition = Vector3.zero;
                // With restScale false, a clone copies the prefab's local scale instead of being
                // reset to one.
                go.transform.localScale = restScale ? Vector3.one : prefab.transform.localScale;
                go.transform.localEulerAngles = Vector3.zero;
                if (go != null)
                {
                    go.SetActive(true);
                    var item = go.GetComponent<TItem>();
                    item.Init(infos[i], i, obj);
                    // A null slot inside the list is overwritten in place rather than appended,
                    // which keeps items[i] paired with infos[i].
                    if (i < items.Count) items[i] = item; else items.Add(item);
                }
            }
        }

        // Items beyond the data count are hidden but kept for reuse.
        for (int i = infos.Count; i < items.Count; i++)
        {
            items[i].Visible(false);
        }
    }

    //宽高比小于1.77时 UI 节点重置锚点到中心
    public static void UIParentMultiRes(RectTransform target)
    {
        if (target == null) return;

        // 屏幕宽
        float screenWidth = Screen.width;
        // 屏幕高
        float screenHeight = Screen.height;
        // 宽高比
        float aspect = screenWidth / screenHeight;

        // 为了避免因为float精度问题导致比值计算得到的与配置值不相等的问题，替换为int计算
        int newAspect = (int) (aspect * 100f);
        // Truncating to two decimals makes the comparison below stable. Example: 1920x1080 gives
        // 1.7777, which becomes 177 and then 1.77; that is not below 1.77, so the layout is left
        // alone. By contrast, 2048x1536 gives 1.33 and is recentred.
        aspect = newAspect * 1f / 100;

        float tagAspect = 1.77f;
        if (aspect < tagAspect)
        {
            // Pivot and both anchors go to the parent's centre. Offsets of zero and the design
            // size then give a rect of exactly the design size, and a zero anchoredPosition
            // centres it on the parent.
            target.pivot = Vector3.one * 0.5f;
            target.anchorMax = Vector3.one * 0.5f;
            target.anchorMin = Vector3.one * 0.5f;
            target.offsetMax = new Vector2(GlobalConstant.DESIGN_WIDTH, GlobalConstant.DESIGN_HEIGHT);
            target.offsetMin = Vector2.zero;
            target.anchoredPosition = Vector3.zero;
        }
    }

    #endregion

    #region Common Tool

    /// <summary>
    /// 秒 转 文本 ==  X 天  Y 小时 
    /// </summary>
    /// <returns></returns>
    public static string GetTimeString(int sec, int bound = 2)
    {
        // Zero seconds gives an empty string rather than a zero-valued unit.
        if (sec == 0) return string.Empty;

        //DHMS
        string timeStr = string.Empty;
        // bound counts units examined, including ones that are zero and not printed. Example:
        // 90061 seconds with bound 2 gives "1D1H", while 3661 seconds with bound 2 gives only
        // "1H", because the empty day slot used one unit and minutes are cut off. A bound of 0,
        // below 0, or above 3 never matches, so all units are printed.
        int boundCount = 0;

        int day = sec / (60 * 60 * 24);
        if (day > 0) timeStr = day.ToString() + "D";
        if (++boundCount == bound) return timeStr;
        sec = sec % (60 * 60 * 24);

        int hour = sec / (60 * 60);
        if (hour > 0) timeStr = timeStr + hour.ToString() + "H";
        if (++boundCount == bound) return timeStr;
        sec = sec % (60 * 60);

        int min = sec / 60;
        if (min > 0) timeStr = timeStr + min.ToString() + "M";
        if (++boundCount == bound) return timeStr;
        sec = sec % 60;

        if (sec > 0) timeStr = timeStr + sec.ToString() + "S";
        return timeStr;
    }

    public static string TimeSpanToString(TimeSpan span)
    {
        // Hours are total hours and are not wrapped or padded. Example: 1 day, 2 hours, 3 minutes
        // and 4 seconds gives "26:03:04".
        return (int)(span.TotalHours) + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
    }

    /// <summary>
    /// Days, hours and minutes are each appended through a localized template with a {0} slot, and
    /// only when non-zero. Seconds are ignored, so any span under one minute returns an empty
    /// string.
    /// </summary>
    public static string TimeSpanToStringAuto(TimeSpan span)
    {
        string ret = string.Empty;
        if (span.Days > 0)
        {
            ret += string.Format(ExtensionFunction.GetLanguage("trophy_title_25"), span.Days);
        }

        if (span.Hours > 0)
        {
            ret += string.Format(ExtensionFunction.GetLanguage("trophy_title_26"), span.Hours);
        }

        if (span.Minutes > 0)
        {
            ret += string.Format(ExtensionFunction.GetLanguage("trophy_title_27"), span.Minutes);
        }
        return ret;
    }
    
    /// <summary>
    /// 获取指定精度的Float值   例：1.234f->pointCount=2->1.23f  pointCount=1->1.2f
    /// </summary>
    /// <returns></returns>
    public static float GetFloatPrecision(float target, int pointCount)
    {
        float scale = Mathf.Pow(10f, pointCount);
        // Mathf.RoundToInt rounds halves to the even integer. Example: 1.25 with pointCount 1
        // scales to 12.5, rounds to 12, and returns 1.2. The scaled value must fit in an int.
        return Mathf.RoundToInt(target * scale) / scale;
    }

    #endregion

    #region Toggle Visible

    public static void ToggleUnityComponent(List<GameObject> goList, int startIndex, int length)
    {
        // Entries in the half-open range [startIndex, startIndex+length) are shown and every other
        // entry is hidden. Example: start 1 and length 2 over five objects shows indices 1 and 2.
        var tL = startIndex + length;
        for (var i = 0; i < goList.Count; i++)
        {
            ToggleVisible(goList[i], i >= startIndex && i < tL);
        }
    }

    public static void ToggleUnityComponent(GameObject[] goList, int index)
    {
        // Exactly one entry is shown. An index outside the array hides them all.
        for (var i = 0; i < goList.Length; i++)
        {
            ToggleVisible(goList[i], i == index);
        }
    }

    public static void ToggleUnityComponent(GameObject[] goList, int startIndex, int length)
    {
        // This uses the same half-open range rule as the List overload.
        var tL = startIndex + length;
        for (var i = 0; i < goList.Length; i++)
        {
            ToggleVisible(goList[i], i >= startIndex && i < tL);
        }
    }

    public static void ToggleUnityComponent(Component[] monos, int index)
    {
        // Shows only the Component whose index matches, by toggling its GameObject.
        for (var i = 0; i < monos.Length; i++)
        {
            ToggleVisible(monos[i], i == index);
        }
    }

    public static void ToggleUnityComponent(Component[] monos, int startIndex, int length)
    {
        var tL = startIndex + length;
        for (var i = 0; i < monos.Length; i++)
        {
            ToggleVisible(monos[i], i >= startIndex && i < tL);
        }
    }

    /// <summary>
    /// Returns false only on the Windows and macOS web player platforms, and true everywhere else.
    /// </summary>
    public static bool fileAccess
    {
        get
        {
            if (Application.platform == RuntimePlatform.WindowsWebPlayer ||
                Application.platform == RuntimePlatform.OSXWebPlayer)
                return false;
            return true;
        }
    }

    #endregion

    #region Resourse Load

    public static GameObject Load2DPrefab(UIRootType rType, string affix, bool hidenBorn)
    {
        Object tmp = null;
        // Every UIRootType passed in needs a case here, because tmp otherwise stays null for the
        // Instantiate below. Some types share a prefab: Core uses the same prefab as NitroNew, and
        // Rabbit the same as RabbitNew. The QQ entries look in an extra "/QQGame" subfolder under
        // affix.
        switch (rType)
        {
            case UIRootType.VipFirstView:
                tmp = LoadPrefab(affix, "Cav_VipFirstView");
                break;
            case UIRootType.RabbitNew:
                tmp = LoadPrefab(affix, "Cav_RabbitNew");
                break;
            case UIRootType.NitroNew:
                tmp = LoadPrefab(affix, "Cav_NitroNew");
                break;
            case UIRootType.PopWin:
                tmp = LoadPrefab(affix, "Pop_upWin");
                break;
            case UIRootType.Core:
                tmp = LoadPrefab(affix, "Cav_NitroNew");
                break;
            case UIRootType.Rabbit:
                tmp = LoadPrefab(affix, "Cav_RabbitNew");
                break;
            case UIRootType.Backgroud:
                tmp = LoadPrefab(affix, "Cav_Background");
                break;
            case UIRootType.LoginView:
                tmp = LoadPrefab(affix, "Cav_Login");
                break;
            case UIRootType.Level:
                tmp = LoadPrefab(affix, "Cav_Level");
                break;
            case UIRootType.LevelDetail:
                tmp = LoadPrefab(affix, "Cav_LevelDetail");
                break;
            case UIRootType.Equip:
                tmp = LoadPrefab(affix, "Cav_Equip");
                break;
            case UIRootType.PopEquip:
                tmp = LoadPrefab(affix, "Cav_PopEquip");
                break;
            case UIRootType.RewardPop:
                tmp = LoadPrefab(affix, "Cav_PopReward");
                break;
            case UIRootType.LevelAid:
                tmp = LoadPrefab(affix, "Cav_LevelAid");
                break;
            case UIRootType.AidWin:
                tmp = LoadPrefab(affix, "AidWin");
                break;
            case UIRootType.SrvMsg:
                tmp = LoadPrefab(affix, "Cav_SrvMessage");
                break;
            case UIRootType.Rank:
                tmp = LoadPrefab(affix, "Cav_RankNew");
                break;
            case UIRootType.Quest:
                tmp = LoadPrefab(affix, "Cav_Quest");
                break;
            case UIRootType.QuestInRace:
                tmp = LoadPrefab(affix, "Cav_QuestInRace");
                break;
            case UIRootType.TipMessage:
                tmp = LoadPrefab(affix, "Cav_TipMessage");
                break;
            case UIRootType.Endless:
                tmp = LoadPrefab(affix, "Cav_Endless");
                break;
            case UIRootType.Ladder:
                tmp = LoadPrefab(affix, "Cav_Ladder");
                break;
            case UIRootType.Pvp:
                tmp = LoadPrefab(affix, "Cav_Pvp");
                break;
            case UIRootType.RaceResult:
                tmp = LoadPrefab(affix, "Cav_RaceResultBuffer");
                break;
            case UIRootType.CheckIn:
                tmp = LoadPrefab(affix, "Cav_CheckIn");
                break;
            case UIRootType.Store:
                tmp = LoadPrefab(affix, "Cav_Store");
                break;
            case UIRootType.Config:
                tmp = LoadPrefab(affix, "Cav_Config");
                break;
            case UIRootType.RookieGuide:
                tmp = LoadPrefab(affix, "Cav_RookieGuide");
                break;
            case UIRootType.RabbitAid:
                tmp = LoadPrefab(affix, "Cav_RabbitAid");
                break;
            case UIRootType.PopFriend:
                tmp = LoadPrefab(affix, "Cav_FriendNew");
                break;
            case UIRootType.PopMail:
                tmp = LoadPrefab(affix, "Cav_MailNew");
                break;
            case UIRootType.DynamicMessage:
                tmp = LoadPrefab(affix, "DynamicWin");
                break;
            case UIRootType.PopGuide:
                tmp = LoadPrefab(affix, "Cav_PopGuide");
                break;
            case UIRootType.PopEnergy:
                tmp = LoadPrefab(affix, "Cav_PopcEnergy");
                break;
            case UIRootType.PopCore:
                tmp = LoadPrefab(affix, "Cav_PopCore");
                break;
            case UIRootType.PopActivity:
                tmp = LoadPrefab(affix, "Cav_SystemActivity");
                break;
            case UIRootType.Traval:
                tmp = LoadPrefab(affix, "Cav_Traval");
                break;
            case UIRootType.PopLevel:
                tmp = LoadPrefab(affix, "Cav_PopLevel");
                break;
            case UIRootType.Lottery:
                tmp = LoadPrefab(affix, "Cav_Lottery");
                break;
            case UIRootType.Vip:
                tmp = LoadPrefab(affix, "Cav_VipShip");
                break;
            case UIRootType.PopSweep:
                tmp = LoadPrefab(affix, "Cav_PopSweep");
                break;
            case UIRootType.PlayerDetail:
                tmp = LoadPrefab(affix, "Cav_PlayerDetail");
                break;
            case UIRootType.PopInvite:
                tmp = LoadPrefab(affix, "Cav_InviteFrd");
                break;
            case UIRootType.PopRule:
                tmp = LoadPrefab(affix, "Cav_PopRule");
                break;
            case UIRootType.PopMailDetail:
                tmp = LoadPrefab(affix, "Cav_MailDetail");
                break;
            case UIRootType.TipMessageRace:
                tmp = LoadPrefab(affix, "Cav_TipMessageRace");
                break;
            case UIRootType.PopLotteryRwd:
                tmp = LoadPrefab(affix, "Cav_LotteryRwd");
                break;
            case UIRootType.PopInvtCode:
                tmp = LoadPrefab(affix, "Cav_PopInvt");
                break;
            case UIRootType.QqGift:
                tmp = LoadPrefab(affix, "Cav_QQGameGift");
                break;
            case UIRootType.Mall:
                tmp = LoadPrefab(affix, "Cav_Mall");
                break;
            case UIRootType.CoreTree:
                tmp = LoadPrefab(affix, "Cav_CoreTree");
                break;
            case UIRootType.CreatePlayer:
                tmp = LoadPrefab(affix, "Cav_CreatePlayer");
                break;
            case UIRootType.FirstRecharge:
                tmp = LoadPrefab(affix, "Cav_FirstRecharge");
                break;
            case UIRootType.TreasureMain:
                tmp = LoadPrefab(affix, "Cav_TreasureMain");
                break;
            case UIRootType.TreasureReady:
                tmp = LoadPrefab(affix, "Cav_TreasureReady");
                break;
            case UIRootType.PopTreasureReward:
                tmp = LoadPrefab(affix, "Cav_PopTreasureReward");
                break;
            case UIRootType.PieceMain:
                tmp = LoadPrefab(affix, "Cav_PieceMain");
                break;
            case UIRootType.QQCheckIn:
                tmp = LoadPrefab(affix + "/QQGame", "Cav_PopQQCheckIn");
                break;
            case UIRootType.CakeReady:
                tmp = LoadPrefab(affix, "Cav_Cake");
                break;
            case UIRootType.QQSetKey:
                tmp = LoadPrefab(affix + "/QQGame", "Cav_SetKeys");
                break;
            case UIRootType.QQChangeKey:
                tmp = LoadPrefab(affix + "/QQGame", "Cav_ChangeKey");
                break;
            case UIRootType.QQGift:
                tmp = LoadPrefab(affix + "/QQGame", "Cav_PopQQGift");
                break;
            case UIRootType.RecommendPackage:
                tmp = LoadPrefab(affix, "Cav_RecommendBuy");
                break;
            case UIRootType.MultiplayerMain:
                tmp = LoadPrefab(affix, "Cav_MultiplayerMain");
                break;
            case UIRootType.MultiplayerStage:
                tmp = LoadPrefab(affix, "Cav_MultiplayerStage");
                break;
            case UIRootType.MultiplayerSecond:
                tmp = LoadPrefab(affix, "Cav_MultiplayerSecond");
                break;
            case UIRootType.MultiplayerRankUp:
                tmp = LoadPrefab(affix, "Cav_MultiplayerRankUp");
                break;
            case UIRootType.CoreBlackTec:
                tmp = LoadPrefab(affix, "Cav_CoreBlackTec");
                break;
            case UIRootType.BestWish:
                tmp = LoadPrefab(affix, "Cav_RabbitBestWish");
                break;
            case UIRootType.RabbitUpgrade:
                tmp = LoadPrefab(affix, "Cav_RabbitUpgrade");
                break;
            case UIRootType.CustomerService:
                tmp = LoadPrefab(affix, "Cav_CustomerService");
                break;
        }

        // hidenBorn spawns the screen at GlobalConstant.AnchoredHidenPosition with identity
        // rotation. Otherwise the prefab's own pose is used.
        GameObject iPrefab = hidenBorn
            ? Instantiate(tmp, GlobalConstant.AnchoredHidenPosition, Quaternion.identity) as GameObject
            : Instantiate(tmp) as GameObject;
        // Copying the asset name drops the "(Clone)" suffix Unity adds, so the instance carries
        // the prefab's name.
        iPrefab.name = tmp.name;
        return iPrefab;
    }

    public static GameObject LoadFestivalPrefab(string prefabName, Transform parent)
    {
        string path = "iArts/Effect/Festival/" + prefabName;
        // The festival-specific variant "name_<festivalId>" is tried first, and "name_0" is the
        // fallback. Null is returned only when both fail.
        Object tmp = GameAssetManager.getInstance().LoadPrefab(path + "_" + GameManager.festivalId, true);
        if (tmp == null)
        {
            tmp = GameAssetManager.getInstance().LoadPrefab(path + "_0", true);
        }

        if (tmp != null)
        {
            GameObject ret = Instantiate(tmp) as GameObject;
            // Assigning transform.parent keeps the world pose, which is why position, scale and
            // rotation are reset to local identity right after.
            ret.transform.parent = parent;
            ret.transform.localPosition = Vector3.zero;
            ret.transform.localScale = Vector3.one;
            ret.transform.localRotation = Quaternion.identity;
            return ret;
        }
        return null;
    }

    public static void LoadFestivalSprite(string prefabName, Image imageComponent)
    {
        // A festivalId of 0 loads nothing and leaves the image as it is.
        if (GameManager.festivalId == 0)
        {
            return;
        }
        string path = "Festival/" + prefabName + "_" + GameManager.festivalId;
        // LoadTextruePrefab adds the "Sprite/" prefix, so the asset read is
        // "Sprite/Festival/<name>_<festivalId>". Passing true also enables the image.
        LoadTextruePrefab(path, imageComponent, true);
    }

    /// <summary>
    /// 加载预设并克隆 自动设置父物体
    /// </summary>
    public static GameObject LoadPrefab(string path, string name, Transform parent)
    {
        // Resolves "path/name" through the two-argument overload. Returns null when nothing loads
        // and creates no instance in that case.
        Object tmp = LoadPrefab(path, name);
        if (tmp)
        {
            GameObject ret = Instantiate(tmp) as GameObject;
            ret.transform.parent = parent;
            ret.transform.localPosition = Vector3.zero;
            ret.transform.localScale = Vector3.one;
            ret.transform.localRotation = Quaternion.identity;
            return ret;
        }
        return null;
    }

    /// <summary>
    /// 加载预设
    /// </summary>
    /// <param name="affix"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Object LoadPrefab(string affix, string name)
    {
        // The path is joined with a single "/", so affix should not end with one.
        return GameAssetManager.getInstance().LoadPrefab(affix + "/" + name, true);
    }

    public static void LoadTextruePrefab(string path, Image targetImage, bool needEnable = true)
    {
        // An empty path returns at once and touches neither the image nor its enabled state.
        if (string.IsNullOrEmpty(path))
        return;

        if (needEnable)
        {
            // The path "shield" disables the image, and any other path enables it, when needEnable
            // is set.
            ToggleEnable(targetImage, path != "shield");
        }
        if (path == "shield") return;
        // The load is skipped when the current sprite's name already equals path.
        if (targetImage.sprite != null && targetImage.sprite.name == path) return;
        // Sprites are stored as prefabs under "Sprite/". When the load fails, the previous sprite
        // is kept.
        var tmp = LoadTextrueSprite("Sprite/" + path);
        if (tmp != null)
        {
            targetImage.sprite = tmp;
        }
    }

    public static void LoadResPrefab(int type, Image targetImage)
    {
        // The int is cast to ResType and the enum member's name becomes the file name. A value
        // with no member turns into its digits.
        ResType resType = (ResType)type;
        var tmp = LoadTextrueSprite("Sprite/" + resType.ToString());
        if (tmp != null)
        {
            targetImage.sprite = tmp;
        }
    }

    public static Sprite LoadTextrueSprite(string path)
    {
        GameObject tmp = GameAssetManager.getInstance().LoadPrefab(path, true) as GameObject;
        if (tmp != null)
        {
            // The loaded prefab must carry a SpriteRenderer, whose sprite is returned.
            return tmp.GetComponent<SpriteRenderer>().sprite;
        }
        return null;
    }

    /// <summary>
    /// 以2进制的方式加载本地Sprite
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static Sprite LoadBytesSprite(string fileName, int width = 128, int height = 128)
    {
        TextAsset bytesF = GameAssetManager.getInstance().LoadPrefab("BigImg/" + fileName, true) as TextAsset;
        // The width and height only size the initial texture. LoadImage decodes the PNG or JPG
        // bytes and resizes the texture to the image's real size.
        Texture2D tex2d = new Texture2D(width, height, TextureFormat.ARGB32, false);
        tex2d.LoadImage(bytesF.bytes);
        // The sprite covers the whole decoded texture with its pivot at the centre.
        Sprite invtIconSp = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0.5f, 0.5f));
        return invtIconSp;
    }

    #endregion

    #region UGUI

    public static void SetRectParentFrame(Transform target, Transform parent, bool fullRect = true)
    {
        // A null parent keeps the current parent.
        if (parent)
        {
            target.SetParent(parent);
        }
        // Making it the last sibling draws it above its siblings in uGUI.
        target.SetAsLastSibling();
        target.localPosition = Vector3.zero;
        target.localScale = Vector3.one;
        if (fullRect)
        {
            // With fullRect, the target must have a RectTransform. Anchors 0 to 1 and zero offsets
            // stretch it to fill the parent.
            var rect = target.GetComponent<RectTransform>();
            rect.anchorMax = Vector2.one;
            rect.anchorMin = Vector2.zero;
            rect.offsetMin = rect.offsetMax = Vector2.zero;
        }
    }

    public static void SetUIPrefabParentFrame(Transform target, Transform parent)
    {
        if (parent)
        {
            target.SetParent(parent);
        }
        // Unlike SetRectParentFrame, local position and anchors are left untouched; only sibling
        // order and scale change.
        target.SetAsLastSibling();
        target.localScale = Vector3.one;
    }

    #endregion

    #region Tool

    /// <summary>
    /// 在自身及父级中查找组件
    /// </summary>
    /// <param name="go"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;

        // The object itself is checked first, then each ancestor upward. Null is returned if none
        // has T.
        var comp = go.GetComponent<T>();
        if (comp == null)
        {
            Transform t = go.transform.parent;
            while (t != null && comp == null)
            {
                comp = t.gameObject.GetComponent<T>();
                t = t.parent;
            }
        }
        return comp;
    }

    public static void ModifyStructListLength<T>(List<T> list, int targetLength) where T : struct
    {
        if (list == null) return;

        var cLth = list.Count;
        // Growing pads with default(T) values, and shrinking removes from the end. Example: a
        // count of 5 with targetLength 2 removes the last three.
        if (targetLength > cLth)
        {
            for (int i = cLth; i < targetLength; i++)
            {
                list.Add(new T());
            }
        }
        else
        {
            for (int i = cLth - targetLength; i > 0; i--)
            {
                list.RemoveAt(list.Count - 1);
            }
        }
    }

    public static void ModifyStructListLength<T>(LinkedList<T> list, int targetLength) where T : struct
    {
        if (list == null) return;

        var cLth = list.Count;

        // This follows the same rule as the List overload, using AddLast and RemoveLast.
        if (targetLength > cLth)
        {
            for (int i = cLth; i < targetLength; i++)
            {
                list.AddLast(new T());
            }
        }
        else
        {
            for (int i = cLth - targetLength; i > 0; i--)
            {
                list.RemoveLast();
            }
        }
    }

    public static bool VectorContain(float val, Vector2 range)
    {
        // Both ends are inclusive, with x as the minimum and y as the maximum. If x is greater
        // than y, no value matches.
        return val >= range.x && val <= range.y;
    }

    public static void ToggleVisible(MonoBehaviour mono, bool vis)
    {
        ToggleVisible(mono.gameObject, vis);
    }

    public static void SetTextWidget(LanguageConstantType lang, Text[] args)
    {
        // The word is looked up once and written to every Text in args.
        string key = SingletonBase<ConfigDataModel>.getInstance().GetBpWord(lang);
        foreach (var arg in args)
        {
            arg.text = key;
        }
    }

    public static void ToggleVisible(Component com, bool vis)
    {
        ToggleVisible(com.gameObject, vis);
    }

    public static void ToggleVisible(GameObject go, bool vis)
    {
        // SetActive is called only when the state actually changes.
        if (go.activeSelf == vis) return;
        go.SetActive(vis);
    }

    public static void ToggleEnable(MonoBehaviour mono, bool vis)
    {
        // enabled is assigned only when it differs from vis.
        if (mono.enabled == vis) return;
        mono.enabled = vis;
    }

    /// <summary>
    /// 格式化多语言
    /// </summary>       
    public static string FormatLang(LanguageConstantType type, object var)
    {
        // The localized word acts as a format template whose {0} receives var.
        return string.Format(SingletonBase<ConfigDataModel>.getInstance().GetBpWord(type), var);
    }

    public static string FormatLang(LanguageConstantType type)
    {
        return SingletonBase<ConfigDataModel>.getInstance().GetBpWord(type);
    }

    /// <summary>
    /// 根据指定的色值为内容添加富文本属性
    /// </summary>
    /// <param name="colorHex"></param>
    /// <param name="content"></param>
    /// <returns></returns>
    public static string RichTextColor(string colorHex, string content)
    {
        // colorHex is given without '#'. Example: "ff0000" and "hi" give
        // "<color=#ff0000>hi</color>".
        return string.Format(@"<color=#{0}>{1}</color>", colorHex, content);
    }
    
    public static void ListRemoveNull<T>(List<T> list)
    {
        if (list == null || list.Count < 1) return;
        // Because T is unconstrained, == null is a plain reference test, so destroyed Unity
        // objects that are not actually null stay in the list. Remove drops the first null in the
        // list rather than the one at i. Everything past i is already non-null, though, so the
        // loop still ends with no nulls.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i] == null)
            {
                list.Remove(list[i]);
            }
        }
    }

    public static Sprite GetSprite(WWW w)
    {
        // A null WWW yields a new empty Sprite instead of null.
        if (w == null) return new Sprite();

        // The sprite spans the full downloaded texture with its pivot at the centre.
        return Sprite.Create(w.texture,
            new Rect(0f, 0f, w.texture.width, w.texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// 竞速难度等级对应Sprite
    /// </summary>
    public static void GetRaceLevelGrideSpr(int gride, Image img)
    {
        // The grade number is appended to the sprite name and resolved under "Sprite/". Example:
        // grade 3 loads "Char_RaceGride_3".
        uGUIPlayTool.LoadTextruePrefab("Char_RaceGride_" + gride, img);
    }

    /// <summary>
    /// uGUI数值滚动
    /// </summary>
    /// <param name="text"></param>
    /// <param name="value"></param>
    public static void NumberTween(Text text, int value, int speed, bool highSpeed, UnityEngine.Events.UnityAction endAct = null)
    {
        // UITextNumber is reused if the Text already has one, or added on first use, and then
        // handed the target value.
        var uText = text.GetComponent<UITextNumber>();
        if (!uText)
        {
            uText = text.gameObject.AddComponent<UITextNumber>();
        }
        uText.AddNumber(value, speed, highSpeed, endAct);
    }
    public static void NumberTween(Text text, string prefix, int value, float duration, UnityEngine.Events.UnityAction endAct = null)
    {
        // The same reuse-or-add rule applies, but this overload drives the tween by prefix and
        // duration instead of speed.
        var uText = text.GetComponent<UITextNumber>();
        if (!uText)
        {
            uText = text.gameObject.AddComponent<UITextNumber>();
        }
        uText.AddNumber(prefix, value, duration, endAct);
    }

    #endregion
}
