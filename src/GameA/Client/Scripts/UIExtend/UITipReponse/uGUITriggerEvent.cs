/*
 * Makes sure this object has an EventTrigger in Awake and lets callers register one callback for
 * one trigger type.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class uGUITriggerEvent : MonoBehaviour
{
    private EventTrigger mTrigger;

    void Awake()
    {
        mTrigger = GetComponent<EventTrigger>();
        if (mTrigger == null)
        {
            mTrigger = gameObject.AddComponent<EventTrigger>();
        }
    }

    public void AddClickResponseEvt(UnityAction<BaseEventData> callBack, EventTriggerType actionType)
    {
        // Assigning a new list discards all earlier entries, so each call leaves exactly one;
        // mTrigger is set in Awake, which must run before this.
        mTrigger.delegates = new List<EventTrigger.Entry>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = actionType;
        entry.callback.AddListener(callBack);
        mTrigger.delegates.Add(entry);
    }

    private void Add(BaseEventData baseData)
    {
    }
}
