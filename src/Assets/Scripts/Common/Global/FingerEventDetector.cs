using UnityEngine;

/// <summary>
/// None is 0, so an unset hover phase leaves the finger unaffected.
/// </summary>
public enum FingerHoverPhase
{
    None,   // Hover does not affect this Finger
    Enter,  // Finger entered the collider of a GameObject
    Exit    // Finger exited the collider of a GameObject
}
