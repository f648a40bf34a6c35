using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Only change point by others just for enabling isOn by code or broadcast
/// </summary>
public class UIToggleGroupExtent : ToggleGroup
{
}
