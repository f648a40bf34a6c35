// The extension forms of uGUIPlayTool's and BpUtil's UI helpers that the
// base windows, LoginScene and UICreatePlayer call (uGUIPlayTool is a MonoBehaviour, so it cannot hold them).
using UnityEngine;

public static class uGUIExtension
{
    /// <summary>
    /// Each method only forwards to the static helper, which holds the behaviour.
    /// </summary>
    public static void UIParentMultiRes(this RectTransform target)
    {
        uGUIPlayTool.UIParentMultiRes(target);
    }

    public static void SetRectParentFrame(this Transform target, Transform parent, bool fullRect = true)
    {
        uGUIPlayTool.SetRectParentFrame(target, parent, fullRect);
    }

    public static void SetUIPrefabParentFrame(this Transform target, Transform parent)
    {
        uGUIPlayTool.SetUIPrefabParentFrame(target, parent);
    }

    public static GameObject CloneSingleObject(this Object template, Transform parent = null)
    {
        return uGUIPlayTool.CloneSingleObject(template, parent);
    }

    public static Vector3 Point2dTo3d(this Transform point2d, Camera cmr2d, Camera cmr3d)
    {
        return BpUtil.Point2dTo3d(point2d, cmr2d, cmr3d);
    }

    public static void StopCor(this MonoBehaviour sc, Coroutine cor)
    {
        // The arguments go in the other order: the coroutine first, then its owner.
        cor.StopCor(sc);
    }
}
