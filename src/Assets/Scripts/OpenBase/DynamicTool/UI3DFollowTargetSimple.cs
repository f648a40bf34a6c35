/*
 * Each frame puts this transform at the target's position plus offset, and does nothing while no
 * target is set; SetTarget is private.
 */
using UnityEngine;

public class UI3DFollowTargetSimple :MonoBehaviour 
{
    public Vector3 offset;
    Transform target;
    void SetTarget(Transform target)
    {
        this.target = target;
    }

    void Update()
    {
        if(target)
            transform.position = target.position + offset;
    }
}
