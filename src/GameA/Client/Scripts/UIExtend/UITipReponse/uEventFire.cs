/*
 * Wraps UnityEvents in entries tagged with an EventTriggerType, so a list of EventOutLine can be
 * searched by type and invoked without arguments. Each GameArgEvent keeps one runtime listener,
 * and the generic form also stores the argument it passes. EventTriggerListener forwards pointer,
 * selection and drag-start callbacks to per-kind delegates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UEventFire
{
    public class GameArgEvent : UnityEvent, EventOutLine
    {
        /// <summary>
        /// 事件类型
        /// </summary>
        private EventTriggerType tType;


        /// <summary>
        /// Returns the trigger type, hiding object.GetType for calls made on this class.
        /// </summary>
        public EventTriggerType GetType()
        {
            return tType;
        }

        
        public void _AddListener(UnityAction uAction, EventTriggerType type)
        {
            tType = type;
            // Clearing first keeps a single runtime listener, so registering again replaces the
            // earlier one instead of adding to it.
            RemoveAllListeners();
            AddListener(uAction);
        }


        public void Invoke()
        {
            base.Invoke();
        }
    }

    /// <summary>
    /// Works like GameArgEvent but binds the argument at registration, so the parameterless Invoke
    /// can pass it.
    /// </summary>
    public class GameArgEvent<T> : UnityEvent<T>, EventOutLine
    {
        //参数
        private T iPara;
        //事件类型
        private EventTriggerType tType;


        public EventTriggerType GetType()
        {
            return tType;
        }

        
        public void _AddListener(UnityAction<T> uAction, T para, EventTriggerType type)
        {
            // Every later Invoke passes this stored value; registering again overwrites it.
            iPara = para;
            tType = type;
            RemoveAllListeners();
            AddListener(uAction);
        }
        
        public void Invoke()
        {
            base.Invoke(iPara);
        }
    }
}

/// <summary>
/// Receives EventSystem callbacks and calls the matching delegate with this GameObject; a delegate
/// that is null is skipped.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, ISelectHandler, IUpdateSelectedHandler, IDragHandler ,IBeginDragHandler,IEndDragHandler {
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick,onDown, onEnter, onExit, onUp, onSelect, onUpdateSelect,onBeginDrag;

    static public EventTriggerListener Get(GameObject go)
    {
        // Reuses any component already on go, so repeated calls share one listener and its
        // delegates.
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null) onDown(gameObject);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null) onEnter(gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null) onExit(gameObject);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null) onUp(gameObject);
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (onSelect != null) onSelect(gameObject);
    }

    public void OnUpdateSelected(BaseEventData eventData)
    {
        if (onUpdateSelect != null) onUpdateSelect(gameObject);
    }

       public void OnBeginDrag(PointerEventData eventData)
       {
        if (onBeginDrag != null) onBeginDrag(gameObject);
       }
     
       public void OnEndDrag(PointerEventData eventData)
       {
       }
     
       public void OnDrag(PointerEventData data)
       {
       }
}
