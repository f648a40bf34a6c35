/*
 * Holds the personal-base UI container, a forward 3D camera, a 2D camera and two private UI 3D
 * cameras. Awake adapts the container to multiple resolutions and publishes this prefab's
 * background-return list to GameManager. HangTarget and HangTargetInQueue put a target under the
 * container, differing only in which parenting helper they use. OpenUI3DCamera and CloseUI3DCamera
 * map a UICamera3DType to one of the private cameras and toggle its visibility.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHomelandBase : MonoBehaviour {

    /// <summary>
    /// 个人据点UI容器
    /// </summary>
    public RectTransform hang;

    public Camera cmr3DForward;

    public Camera cmr2D;

    public List<Vector2> backToBgList = new List<Vector2>();

    [SerializeField]
    private Camera homeUI3dCmr;
    [SerializeField]
    private Camera popUI3dCmr;

    void Awake()
    {
        hang.UIParentMultiRes();
        // An empty list leaves GameManager.backToBgList as it was, so a prefab with no entries
        // does not clear another's setting.
        if(backToBgList.Count!=0)
        {
            GameManager.backToBgList = backToBgList;
        }
    }

    public void HangTarget(Transform target)
    {
        // A target already under the container is only moved to the last sibling, which draws it
        // above its siblings.
        if (target.parent != hang)
            target.transform.SetRectParentFrame(hang);
        else target.SetAsLastSibling();
    }

    public void HangTargetInQueue(Transform target)
    {
        if (target.parent != hang)
            target.transform.SetUIPrefabParentFrame(hang);
        else target.SetAsLastSibling();
    }

    /// <summary>
    /// Only HomeUI and PopUI map to a camera; any other value yields null, which Open and Close
    /// pass straight to Visible.
    /// </summary>
    private Camera GetUI3DCamera(UICamera3DType cmrType)
    {
        switch (cmrType)
        {
            case UICamera3DType.HomeUI:
                return homeUI3dCmr;
            case UICamera3DType.PopUI:
                return popUI3dCmr;
            default:
                return null;
        }
    }

    /// <summary>
    /// 监听一个3D相机的看到的东西
    /// </summary>
    public Camera OpenUI3DCamera(UICamera3DType cmrType)
    {
        Camera tmpCmr = GetUI3DCamera(cmrType);
        tmpCmr.Visible(true);
        return tmpCmr;
    }

    /// <summary>
    /// 关闭某一个UI3D相机
    /// </summary>
    public void CloseUI3DCamera(UICamera3DType cmrType)
    {
        Camera tmpCmr = GetUI3DCamera(cmrType);
        tmpCmr.Visible(false);
    }
}
