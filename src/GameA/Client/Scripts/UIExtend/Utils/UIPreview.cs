/*
 * Lets a press-and-preview button sit inside a ScrollRect: drag events are forwarded to the scroll
 * view, and a press that moves farther than validDragDistance counts as a drag, which suppresses
 * the click and pointer-up handlers. Preview enter and exit actions run on pointer down and on
 * pointer up or drag end.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UEventFire;
using UnityEngine.SceneManagement;

public class UIPreview : SingleUIResponse, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	public ScrollRect scrollRect;
	private UnityAction actEnter;
	private UnityAction actExist;
	public float validDragDistance = 25f;
	private bool validDrag;

	void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
	{
		if (scrollRect)
		{
			scrollRect.OnBeginDrag(eventData);
		}
	}

	void IEndDragHandler.OnEndDrag(PointerEventData eventData)
	{
		BpUtil.DoAction (actExist);
		if (scrollRect)
		{
			scrollRect.OnEndDrag(eventData);
		}
		validDrag = false;
	}

	void IDragHandler.OnDrag(PointerEventData eventData)
	{
		if (scrollRect)
		{
			// Example: pressed at (0,0) and now at (20,20), the distance is about 28.3, which
			// exceeds the default 25, so the press stays a drag until OnEndDrag resets it. A drag
			// is detected only when scrollRect is set.
			if (Vector2.Distance(eventData.position, eventData.pressPosition) > validDragDistance)
			{
				validDrag = true;
			}
			scrollRect.OnDrag(eventData);
		}
	}

    /// <summary>
    /// Overridden so the base hold timer is not armed; delay is ignored, and the actions run on
    /// press and on release instead.
    /// </summary>
    public override void SetLongResponseEvt(float delay, UnityAction enterAction, UnityAction existAction)
    {
        SetPreviewEvent(delay, enterAction, existAction);
    }

    public void RemoveLongResponseEvt()
    {
        actEnter = null;
        actExist = null;
    }

    private void SetPreviewEvent(float delay, UnityAction enterAction, UnityAction existAction)
    {
        actEnter = enterAction;
        actExist = existAction;
    }

    public override void OnPointerClick(PointerEventData eventData)
	{
		if (!validDrag)
		{
			base.OnPointerClick(eventData);
		}
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		BpUtil.DoAction (actEnter);
		Excute(EventTriggerType.PointerDown);
        base.OnPointerDown(eventData);
	}

	public override void OnPointerUp(PointerEventData eventData)
	{		
		if (!validDrag)
		{
            Excute(EventTriggerType.PointerUp);
			BpUtil.DoAction (actExist);
		}
	}
}
