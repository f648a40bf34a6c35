/*
 * Keeps a helper camera and a container transform. HangCanvas and SetAidCmrDepth switch the camera
 * on before acting, and Clear switches it off. HangCanvas reparents a canvas under the container
 * unless the canvas transform is the container itself, which is instead moved to the end of its
 * sibling order.
 */
using UnityEngine;

public class UIAidBase : MonoBehaviour {

    public Transform hang ;

    public Camera aidCmr;

    public void SetAidCmrDepth(float depth)
    {
        if (!aidCmr.enabled)
            aidCmr.enabled = true;
        if (aidCmr.depth != depth)
            aidCmr.depth = depth;
    }

    void Awake()
    {
        (hang as RectTransform).UIParentMultiRes();
    }
    public void Clear()
    {
        if (aidCmr.enabled)
            aidCmr.enabled = false;
    }
    public void HangCanvas(Canvas cav)
    {
        if (!aidCmr.enabled)
            aidCmr.enabled = true;

        if (cav.transform != hang)
            cav.transform.SetUIPrefabParentFrame(hang);
        else
            cav.transform.SetAsLastSibling();
    }
}
