// Stand-in for FingerGestures: the global touch filter, the gesture types the game's OnTap handler takes, and ScreenRaycaster.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);

    public static GlobalTouchFilterDelegate GlobalTouchFilter;
}

public abstract class Gesture
{
    // The object the gesture hit (found by a ScreenRaycaster).
    public GameObject Selection { get; set; }
}

public abstract class DiscreteGesture : Gesture
{
}

public class TapGesture : DiscreteGesture
{
}

public class ScreenRaycaster : MonoBehaviour
{
}
