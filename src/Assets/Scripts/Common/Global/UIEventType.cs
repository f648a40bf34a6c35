using UnityEngine.EventSystems;

// Event kinds passed to SingleUIResponse.AddEvent.
public static class UIEventType
{
    public const EventTriggerType Click = EventTriggerType.PointerClick;
}
