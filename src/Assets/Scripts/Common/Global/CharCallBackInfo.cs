/*
 * Bundles a UnityAction taking an int with a RabbitInfo value.
 */
using UnityEngine.Events;

public struct CharCallBackInfo
{
    public UnityAction<int> action;
    public RabbitInfo allInfo;
}
