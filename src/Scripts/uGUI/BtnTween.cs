/*
 * Gives a button a press nudge. Pointer down kills running tweens, restores any leftover offset,
 * records the current position and moves it 3 right and 2 down over 0.1 s. Pointer up kills the
 * tween and snaps it back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class BtnTween : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    
    //是否世界坐标
    public bool worldPos;

    private Vector3 originPos;
    private bool needRest;//结束的时候需要复原
    
     void Start() {
        MarkOriginPos();
    }

    public void OnPointerDown(PointerEventData eventData) {
        transform.DOKill();
        // Handles a second press without a release by restoring first, so the recorded origin is
        // never the nudged position.
        if (needRest) {
            Rest();
        }
        MarkOriginPos();
        transform.DOBlendableLocalMoveBy(new Vector2(3, -2), .1f);
        needRest = true;
    }

    public void OnPointerUp(PointerEventData eventData) {
        transform.DOKill();
        Rest();
    }

    void MarkOriginPos() {
        // worldPos decides whether the origin is kept and restored in world or local space.
        if (worldPos) {
            originPos = transform.position;
        } else {
             originPos = transform.localPosition;
        }
    }

    void Rest() {
        if (worldPos) {
            transform.position = originPos;
        } else {
            transform.localPosition = originPos;
        }
        needRest = false;
    }
}
