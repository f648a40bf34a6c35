using UnityEngine;

/// <summary>
/// Default is 0, so an unset field of this type reads Default.
/// </summary>
public enum GestureResetMode
{
    Default,                // Cleared after EndOfLifeCycle
    NextFrame,              // Cleared after one frame
    EndOfTouchSequence      // Must be cleared manually by the user
}
