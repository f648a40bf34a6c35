/*
 * Base for pointer-feedback effects: on Awake it caches the RectTransform and ensures a
 * SingleUIResponse exists, adding one if missing, for subclasses to hook events into.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GraphicDesire : MonoBehaviour 
{
    protected RectTransform selfRect;
    protected SingleUIResponse single;
    public float duration = 0.1f;
    protected Vector3 loc;

    protected virtual void Awake()
    {
        selfRect = GetComponent<RectTransform>();
        single = GetComponent<SingleUIResponse>();

        if (null == single)
            single = gameObject.AddComponent<SingleUIResponse>();
    }
}
