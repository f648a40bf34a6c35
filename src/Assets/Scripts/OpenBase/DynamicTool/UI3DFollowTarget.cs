/*
 * Keeps a 3D model placed over a target seen through a 2D camera. Each frame the 2D camera turns
 * the target's world position into a viewport point. The 3D camera turns that point back into
 * world space at depth zViewpointAxis, and offset is then added in local space. Set2D, Set3D and
 * SetTarget arm the update; FollowOnOff shows or hides the model and arms or disarms it with it.
 */
using UnityEngine;

public class UI3DFollowTarget : MonoBehaviour {

    public Vector3 offset;
    public Transform model;
    public float zViewpointAxis;
    public Transform target;

    public Camera cmr2d;
    public Camera cmr3d;

    /// <summary>
    /// Update does nothing until a setter or FollowOnOff(true) arms it; Init assigns references but
    /// does not arm.
    /// </summary>
    bool trigger = false;
	// Use this for initialization
    void Awake()
    {
        if(model == null)
        {
            model = this.transform;
        }
    }

    public void Set3D(Camera cmr3d)
    {
        this.cmr3d = cmr3d;
        this.trigger = true;
    }

    public void Set2D(Camera cmr2d)
    {
        this.cmr2d = cmr2d;
        this.trigger = true;
    }

    public void SetTarget(Transform target)
    {
        this.trigger = true;
        this.target = target;
    }

    public void FollowOnOff(bool on)
    {
        if (model)
        {
            model.gameObject.SetActive(on);
            trigger = on;
        }
        else
        {
            trigger = false;
        }
    }
    public void Init(Camera cmr2d, Camera cmr3d, Transform model)
    {
        this.cmr2d = cmr2d;
        this.cmr3d = cmr3d;
        this.model = model;
        // Falls back to this object's own transform only when no target was assigned.
        if (!target)
        {
            target = this.transform;
        }
    }
	
	void Update () 
    {
        // All five must be present; the 3D camera is then switched on if it was off.
        if (!trigger || !cmr2d || !cmr3d || !target || !model)
            return;
        if (!cmr3d.enabled)
        {
            cmr3d.enabled = true;
        }
        Vector3 vt = cmr2d.WorldToViewportPoint(target.position);

        // Viewport x and y keep the on-screen placement, and z is the distance in front of the 3D
        // camera. For example, a target at the 2D screen centre with zViewpointAxis 10 lands 10
        // units ahead of the 3D camera's centre.
        Vector3 targetPos = cmr3d.ViewportToWorldPoint(new Vector3(vt.x, vt.y, zViewpointAxis));

        model.position = targetPos;
        // Offset is added after the world placement, in the space of the model's parent.
        var localPos = model.localPosition;
        model.localPosition = localPos + offset;
        
	}
}
