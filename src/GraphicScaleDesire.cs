/*
 * Scales a UI element for pointer feedback relative to its scale captured in Awake: enter
 * multiplies it by hoveredRaido, down by pressedRadio, exit restores it and release goes to the
 * hovered scale. Each change is a linear tween lasting duration seconds on unscaled time.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GraphicScaleDesire : GraphicDesire {

    public Vector3 pressedRadio = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 hoveredRaido = Vector3.one;

    protected override void Awake()
    {
        base.Awake();
        loc = selfRect.localScale;

        single.AddEvent(OnPointDown, EventTriggerType.PointerDown);
        single.AddEvent(OnPointerEnter, EventTriggerType.PointerEnter);
        single.AddArgEvent<bool>(OnPointUp, true, EventTriggerType.PointerExit);
        single.AddArgEvent<bool>(OnPointUp ,false, EventTriggerType.PointerUp);
    }
    void OnEnable()
    {
        // Returns to the rest scale on every enable, so a press interrupted by disabling does not
        // stay enlarged.
        Tween tween = Set(loc);
        tween.OnComplete(OnCompleted);
    }

    void OnPointerEnter()
    {
        Tween tween = Set(Vector3.Scale(loc, hoveredRaido));
        tween.OnComplete(OnCompleted);
    }

    void OnPointDown()
    {
        Tween tween = Set(Vector3.Scale(loc, pressedRadio));
        tween.OnComplete(OnCompleted);
    }

    void OnPointUp(bool isExited)
    {
        // With the defaults, a press takes scale 1 to 1.1, and a release returns it to 1 because
        // hoveredRaido is one.
        Tween tween = Set(Vector3.Scale(isExited ? Vector3.one : hoveredRaido, loc));
        tween.OnComplete(OnCompleted);
    }

    Tween Set(Vector3 target)
    {
        Tween tween = selfRect.DOScale(target, duration);
        tween.SetUpdate(true);
        tween.SetEase(Ease.Linear);
        return tween;
    }

    void OnCompleted()
    {
    }
}
