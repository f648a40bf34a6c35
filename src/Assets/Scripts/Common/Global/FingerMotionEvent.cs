using UnityEngine;

/// <summary>
/// None is 0, so an unset motion phase leaves the finger unaffected.
/// </summary>
public enum FingerMotionPhase
{
    None,     // Finger motion does not affect this Finger
    Started,  // Finger motion starts (finger is candidate)            
    Updated,  // Finger and Finger doesn't change (finger is candidate)
    Ended     // Finger motion ends  (no longer candidate)
}
