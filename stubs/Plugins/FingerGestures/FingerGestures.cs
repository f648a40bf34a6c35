// Stand-in for FingerGestures: the global touch filter, the gesture types the game's OnTap handler takes, the tap
// recognizer and ScreenRaycaster.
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

// A tap that the global touch filter lets through goes to OnTap(TapGesture) on the recognizer's own object, with the
// object under the finger that its ScreenRaycaster finds.
public class TapRecognizer : MonoBehaviour
{
    void Update()
    {
        if (Input.touchCount == 0)
            return;
        if (FingerGestures.GlobalTouchFilter != null && !FingerGestures.GlobalTouchFilter(0, Vector2.zero))
            return;
        ScreenRaycaster raycaster = GetComponent<ScreenRaycaster>();
        SendMessage("OnTap", new TapGesture { Selection = raycaster ? raycaster.Raycast() : null }, SendMessageOptions.DontRequireReceiver);
    }
}

public class ScreenRaycaster : MonoBehaviour
{
    // The collider a ray from the touch hits: the engine stand-in's tap names it.
    public GameObject Raycast()
    {
        GameObject go = Input.touchedObject;
        return go != null && go.GetComponent<Collider>() != null ? go : null;
    }
}
