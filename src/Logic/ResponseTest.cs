/*
 * In Awake, SetMsg replaces the click handler on the assigned response; both handler methods are
 * empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ResponseTest : MonoBehaviour
{
    public SingleUIResponse response;

    void Awake()
    {
        response.ResetEvent(SetMsg, EventTriggerType.PointerClick);
    }

    void SetMsg()
    {

    }

    void DisposeMsg(Notification notify)
    {

    }
}
