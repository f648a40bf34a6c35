/*
 * GetType here hides object.GetType and gives the EventTriggerType instead.
 */
using UnityEngine.EventSystems;

/// <summary>
/// SingleUIResponse的事件：响应的事件类型与调用
/// </summary>
public interface EventOutLine
{
    EventTriggerType GetType();

    void Invoke();
}
